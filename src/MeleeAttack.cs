/*
 * Defines melee tiers as serialized cooldown, damage and range sets, and implements the three
 * attacks as cone sweeps that hand one shared Hit to every Unit found. Each attack checks and
 * starts its own named cooldown before sweeping. The default attack also spawns a slash sprite
 * beside the hero, mirrored when facing positive x.
 */
using UnityEngine;
using System;

[Serializable]
public class MeleeAttackProperties
{
    public float cooldown = 1;
    public float damage = 1;
    public float range = 1;
}

public class MeleeAttack : Attack
{
    [SerializeField]
    public MeleeAttackProperties defaultAttackData;
    [SerializeField]
    public MeleeAttackProperties mediumAttackData;
    [SerializeField]
    public MeleeAttackProperties superAttackData;

    protected void Start()
    {

    }

    /// <summary>
    /// Unity calls this derived Update instead of the base one, so it must forward to base.Update
    /// to keep cooldowns counting down.
    /// </summary>
    protected new void Update()
    {
        base.Update();
    }


    public override bool UltimateAttackSuper()
    {
        if (!IsOnCooldown("UltimateAttackSuper"))
        {
            StartCooldown("UltimateAttackSuper", superAttackData.cooldown);

            // The super tier sweeps a fixed 2-unit cone; superAttackData supplies only the
            // cooldown.
            GameObject[] objects = ConeRaycast(2);

            Hit hit = GetHitObject();
            foreach (GameObject gameObject in objects)
            {
                Unit unit = gameObject.GetComponent<Unit>();

                if (unit != null)
                {
                    unit.OnHit(hit);
                }
            }

            return true;
        }
        return false;
    }

    public override bool UltimateAttackMedium()
    {
        if (!IsOnCooldown("UltimateAttackMedium"))
        {
            StartCooldown("UltimateAttackMedium", mediumAttackData.cooldown);

            // Fixed 1-unit cone; only the cooldown comes from mediumAttackData.
            GameObject[] objects = ConeRaycast(1);

            Hit hit = GetHitObject();
            foreach (GameObject gameObject in objects)
            {
                Unit unit = gameObject.GetComponent<Unit>();

                if (unit != null)
                {

                    unit.OnHit(hit);
                }
            }

            return true;
        }
        return false;
    }

    public override bool DefaultAttack()
    {
        if (!IsOnCooldown("DefaultAttack"))
        {
            // Do the cooldown first, to prevent multiple attacks in the same frame.
            // This does mean that if an exception is thrown, won't execute..
            StartCooldown("DefaultAttack", defaultAttackData.cooldown);

            GameObject[] objects = ConeRaycast(defaultAttackData.range);

            Hit hit = GetHitObject();
            foreach (GameObject gameObject in objects)
            {
                Unit unit = gameObject.GetComponent<Unit>();

                if (unit != null)
                {

                    unit.OnHit(hit);
                }
            }
            // HACK fix to get this working
            GameObject spriteObject = Instantiate(Resources.Load("AttackSprite"), transform.position + _orientation.normalized + Vector3.up * 0.5f, Quaternion.identity) as GameObject;
            // Flips the sprite horizontally when attacking toward positive x.
            if (_orientation.x > 0)
            {
                spriteObject.transform.localScale = new Vector3(-1, 1, 1);
            }
            return true;
        }
        return false;
    }
}
