/*
 * Fires one bullet from the Bullet resource, one unit ahead along the hero's forward and facing
 * that way, then blocks further shots for shootCooldown seconds.
 */
using UnityEngine;

public class RangeAttack : Attack
{
    public float shootCooldown = 2f;

    public override bool DefaultAttack()
    {
        if (!IsOnCooldown("DefaultAttack"))
        {
            SpawnBullet(transform.forward, null);
            StartCooldown("DefaultAttack", shootCooldown);
            return true;
        }

        return false;
    }

    private void SpawnBullet(Vector3 direction, GameObject target)
    {
        GameObject projectile = Instantiate(Resources.Load("Bullet")) as GameObject;
        Vector3 newPos = transform.position + direction;
        projectile.transform.position = newPos;

        // newPos minus position is just direction, so the bullet faces the firing direction.
        Vector3 bulletRotation = newPos - transform.position;
        projectile.transform.rotation = Quaternion.LookRotation(bulletRotation);
    }
}
