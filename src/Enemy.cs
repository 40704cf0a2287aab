/*
 * Base for enemy controllers. It finds the nearest Player-tagged object, steers toward or away
 * from it by adding velocity through the Unit while turning a limited amount per frame, and fires
 * the Attack's default attack after a delay. _attack must be set, as subclasses do in Start,
 * before AttackTarget fires.
 */
using UnityEngine;

public class Enemy : Controller {
    public float moveSpeed = 2f;
    public float rotateSpeed = 2f;
    public float attackDelay = 0.3f;

    // Use this for initialization
    private void Start()
    {
        setUnit(gameObject.GetComponent<Unit>());
    }

    #region Query Methods
    public GameObject GetClosestPlayer()
    {
        // Returns null when no Player-tagged object exists; otherwise returns the nearest one, the
        // earliest on ties.
        GameObject[] players = GetAllActivePlayers();
        GameObject target = null;
        float distance = float.MaxValue;
        for (int i = 0; i < players.Length; i++)
        {
            if (target == null)
            {
                target = players[i];
                distance = Vector3.Distance(transform.position, players[i].transform.position);
            }
            else
            {
                var dist = Vector3.Distance(transform.position, players[i].transform.position);
                if (dist < distance)
                {
                    target = players[i];
                    distance = dist;
                }
            }
        }
        return target;
    }

    public GameObject[] GetAllActivePlayers()
    {
        return GameObject.FindGameObjectsWithTag("Player");
    }
    #endregion

    #region Attack Methods
    public void AttackTarget(GameObject target)
    {
        RotateToTarget(target);
        // Each call queues its own delayed DefaultAttack, so calling this every frame queues one
        // attack per frame, each attackDelay seconds later.
        Invoke("AttackWrapper", attackDelay);
    }

    private void AttackWrapper()
    {
        _attack.DefaultAttack();
    }
    #endregion

    public float GetDistanceTo(GameObject entity)
    {
        return Vector3.Distance(transform.position, entity.transform.position);
    }

    public void MoveAwayFromTarget(GameObject target)
    {
        RotateToTarget(target);
        Vector3 moveDirection = transform.position - target.transform.position;
        // Y is zeroed so the push away stays horizontal, whereas MoveToTarget keeps the vertical
        // part. The enemy still turns to face the target while backing off.
        moveDirection = new Vector3(moveDirection.x, 0f, moveDirection.z);
        moveDirection.Normalize();
        _unit.addVelocity(moveDirection * moveSpeed);
        gameObject.GetComponent<Attack>().setOrientation(moveDirection);
    }

	public void MoveToTarget(GameObject target)
    {
        RotateToTarget(target);
        Vector3 moveDirection = target.transform.position - transform.position;
        moveDirection.Normalize();
        _unit.addVelocity(moveDirection * moveSpeed);
        gameObject.GetComponent<Attack>().setOrientation(moveDirection);
    }

    private void RotateToTarget(GameObject target)
    {
        Vector3 targetDir = target.transform.position - transform.position;
        float step = rotateSpeed * Time.deltaTime;
        // Turns by at most rotateSpeed radians per second toward the target.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
        transform.rotation = Quaternion.LookRotation(newDir);
    }
}
