/*
 * A mine that, after explodeAfter seconds, hits every Unit within explodeRadius and destroys
 * itself.
 */
using UnityEngine;

public class LandMine : Attack {

    private float _elapsedTime = 0f;
    public bool showRadius;
    public float explodeAfter = 5f;
    public float explodeRadius = 10f;
    public int explosionDamage = 5;
    public HitIntensity hitIntensity;
    public HitType hitType;

    // Update is called once per frame
    private void Update()
    {
        _elapsedTime += Time.deltaTime;
        // With no exploded flag, a single explosion depends on Destroy removing the mine at the
        // end of this frame.
        if (_elapsedTime > explodeAfter)
        {
            DefaultAttack();
        }

        if (showRadius)
        {
            CircleRaycast(explodeRadius);
        }
    }

    public override bool DefaultAttack()
    {
        Explode();
        return false;
    }

    private void Explode()
    {
        GameObject[] targets = CircleRaycast(explodeRadius, true);
        // Every Unit caught shares this one Hit, built at the mine's position.
        Hit hit = new Hit(transform.position);
        hit.damage = explosionDamage;
        hit.hitType = hitType;
        hit.hitIntensity = hitIntensity;
        foreach (GameObject go in targets)
        {
            Unit u = go.GetComponent<Unit>();
            if (u != null)
                u.OnHit(hit);
        }
        Destroy(gameObject);
    }
}
