/*
 * Reads keys A, S and D directly to fire a six-bullet burst, lasso a Unit, or call the base super
 * attack. A lassoed target is pulled toward the hero each frame until it is within two units.
 */
using UnityEngine;

public class TheRodeo : Attack
{
    private GameObject _lassoTarget;

    private void Update()
    {
        // Keeps cooldowns ticking, since this Update runs in place of the base one.
        base.Update();
        if (Input.GetKeyDown(KeyCode.A))
        {
            DefaultAttack();
        }

        if (Input.GetKeyDown(KeyCode.S))
        {
            UltimateAttackMedium();
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            UltimateAttackSuper();
        }

        if (_lassoTarget != null)
        {
            Vector3 direction = transform.position - _lassoTarget.transform.position;
            // The step is the full gap times frame time, so the pull slows as it closes: a target
            // 10 units away at 0.02 s per frame moves 0.2 units.
            _lassoTarget.transform.position += direction * Time.deltaTime;

            if (Vector3.Distance(_lassoTarget.transform.position, transform.position) < 2)
            {
                _lassoTarget = null;
            }
        }
    }

    public override bool DefaultAttack()
    {
        if (!IsOnCooldown("DefaultAttack"))
        {
            StartCooldown("DefaultAttack", 1);

            float offset = 0.05f;
            SpawnBullet();
            // Six bullets in all: one now and five more 0.05 s apart, the last at 0.25 s. Invoke
            // finds SpawnBullet by name.
            Invoke("SpawnBullet", offset);
            Invoke("SpawnBullet", offset * 2);
            Invoke("SpawnBullet", offset * 3);
            Invoke("SpawnBullet", offset * 4);
            Invoke("SpawnBullet", offset * 5);
            return true;
        }
        return false;
    }

    /// <summary>
    /// There is no cooldown check, and true is returned whether or not anything was caught. A new
    /// catch replaces the current lasso target.
    /// </summary>
    public override bool UltimateAttackMedium()
    {
        float range = 10;
        Ray ray = new Ray(transform.position, transform.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, range))
        {
            Unit unit = hit.transform.GetComponent<Unit>();

            if (unit != null)
            {
                _lassoTarget = hit.transform.gameObject;
            }
        }

        return true;
    }

    public void SpawnBullet()
    {
        GameObject projectile = Instantiate(Resources.Load("Bullet")) as GameObject;
        // Only position is set, so the bullet flies along the prefab's own rotation, and its 0.6 s
        // lifetime limits how far each burst reaches.
        projectile.transform.position = transform.position;
        Bullet bullet = projectile.GetComponent<Bullet>();
        bullet.destroyAfterSeconds = 0.6f;
    }
}
