using UnityEngine;

/// <summary>
/// Chases the closest player until within 4 units, then attacks from range.
/// </summary>
public class RangeEnemy : Enemy
{
	// Use this for initialization
	private void Start ()
    {
        setUnit(gameObject.GetComponent<EnemyUnit>());
        // Uses whichever Attack component comes first on the object.
        setAttack(gameObject.GetComponent<Attack>());
    }
	
	// Update is called once per frame
	private void Update ()
    {
        GameObject closestPlayer = GetClosestPlayer();
        if (closestPlayer != null)
        {
            AttackBehaviour(closestPlayer);
        } else
        {
            // No players, do nothing...
        }
    }

    private void AttackBehaviour(GameObject player)
    {
        float dist = GetDistanceTo(player);
        if (dist > 4f)
            MoveToTarget(player);
        else
            AttackTarget(player);
    }
}
