/*
 * Declares the hero state enum next to a MonoBehaviour whose frame methods are empty.
 */
using UnityEngine;

public enum HeroState { ACTIVE, IDLE, DEAD};

public class Main : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
