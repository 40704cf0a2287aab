using UnityEngine;

/// <summary>
/// Base controller holding the Unit that moves and the Attack that fires; subclasses must set both
/// before Update uses them.
/// </summary>
public class Controller : MonoBehaviour {
    protected Unit _unit;
    protected Attack _attack;
    
    // Use this for initialization
    private void Start ()
    {
        
    }

    public void setUnit(Unit unit)
    {
        _unit = unit;
    }

    public void setAttack(Attack attack)
    {
        _attack = attack;
    }
	
	// Update is called once per frame
	private void Update ()
    {
	    
	}
}
