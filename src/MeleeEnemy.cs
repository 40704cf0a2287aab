using UnityEngine;

/// <summary>
/// Chases the closest player and attacks once within one unit.
/// </summary>
public class MeleeEnemy : Enemy
{
    // Use this for initialization
    private void Start ()
    {
        setUnit(gameObject.GetComponent<EnemyUnit>());
        // Requires a MeleeAttack on the same object, or attacks will fail.
        setAttack(gameObject.GetComponent<MeleeAttack>()); 
	}
	
	// Update is called once per frame
	private void Update ()
    {
        GameObject closestPlayer = GetClosestPlayer();
        if(closestPlayer != null)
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
        if (dist > 1)
            MoveToTarget(player);
        else
            AttackTarget(player);
    }
}
