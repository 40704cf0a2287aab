/*
 * Gives the submarine boss its attacks from Resources prefabs. The default attack places a mine at
 * the boss's position, and the medium ultimate fires a torpedo with the boss's rotation. The super
 * ultimate spawns nothing and returns false.
 */
using UnityEngine;

public class SubmarineAttack : Attack {
	
	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}

    private void DropMines()
    {
        GameObject mine = Instantiate(Resources.Load("Bosses/Submarine/Mine")) as GameObject;
        mine.transform.position = transform.position;
    }

    private void FireTorpedo()
    {
        GameObject torpedo = Instantiate(Resources.Load("Bosses/Submarine/Torpedo")) as GameObject;
        torpedo.transform.position = transform.position;
        torpedo.transform.rotation = transform.rotation;
    }

    public override bool DefaultAttack()
    {
        DropMines();
        return true;
    }

    public override bool UltimateAttackMedium()
    {
        FireTorpedo();
        return true;
    }

    public override bool UltimateAttackSuper()
    {
        return false;
    }
}
