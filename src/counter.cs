using UnityEngine;

public class counter : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Reads the static kill count every frame, so any writer to NewsCast.aliensKilled updates
		// the label.
		GetComponent<UnityEngine.UI.Text> ().text = "Aliens Killed: " + NewsCast.aliensKilled;
	}
}
