/*
 * Gives the airplane boss its attacks by spawning prefabs from Resources at the plane's position:
 * the default attack drops a time bomb, and the medium ultimate drops a carpet bomb that also
 * copies the plane's rotation.
 */
using UnityEngine;

public class AirplaneAttack : Attack {
	
	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}

    private void DropTimeBomb()
    {
        GameObject timeBomb = Instantiate(Resources.Load("Enemies/Bosses/Airplane/TimeBomb")) as GameObject;
        timeBomb.transform.position = transform.position;
    }

    private void CarpetBomb()
    {
        GameObject carpetBomb = Instantiate(Resources.Load("Enemies/Bosses/Airplane/CarpetBomb")) as GameObject;
        carpetBomb.transform.position = transform.position;
        carpetBomb.transform.rotation = transform.rotation;
    }

    public override bool DefaultAttack()
    {
        DropTimeBomb();
        return true;
    }

    public override bool UltimateAttackMedium()
    {
        CarpetBomb();
        return true;
    }

    /// <summary>
    /// The super ultimate spawns nothing and reports that it did not fire.
    /// </summary>
    public override bool UltimateAttackSuper()
    {
        return false;
    }
}
