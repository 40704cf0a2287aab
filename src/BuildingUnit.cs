/*
 * A building that, once knocked out, sinks 0.02 every 0.1 s with a small x/z jitter until its y
 * reaches -2. It then waits 5 s, rises 0.1 every 0.1 s back to where it started, and heals fully.
 */
using UnityEngine;

public class BuildingUnit : Unit {

    private Vector3 _originalPosition;

    // Use this for initialization
    private void Start() {
        // The position is recorded before Init so that rebuilding has a target.
        _originalPosition = gameObject.transform.position;
        Init();
    }
	
	// Update is called once per frame
    private void Update() {

    }

    protected override void OnKnockOut() {
        InvokeRepeating("Destroying", 0.1f, 0.1f);
    }

    public void Destroying() {
        var quakeAmount = Random.value * 0.1f - 0.05f;
        var buildingPosition = gameObject.transform.position;
        buildingPosition.y -= 0.02f;
        buildingPosition.x += quakeAmount;
        // The same random offset goes to x and z, so the jitter runs diagonally.
        buildingPosition.z += quakeAmount;
        gameObject.transform.position = buildingPosition;
       
        // The threshold is absolute. A building at y 0 takes 100 steps, or 10 s, to sink, and 20
        // steps, or 2 s, to rise back.
        if(buildingPosition.y <= -2) {
            CancelInvoke("Destroying");
            InvokeRepeating("Rebuilding", 5f, 0.1f);
        }
    }

    public void Rebuilding() {
        var buildingPosition = gameObject.transform.position;
        // X and z are reset on each rise step, which undoes the jitter drift.
        buildingPosition.x = _originalPosition.x;
        buildingPosition.z = _originalPosition.z;

        buildingPosition.y += 0.1f;
        gameObject.transform.position = buildingPosition;
       
        if(buildingPosition.y >= _originalPosition.y) {
            CancelInvoke("Rebuilding");
            gameObject.transform.position = _originalPosition;
            fullHeal();
        }
    }
}
