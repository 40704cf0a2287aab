/*
 * A dropped bomb that removes itself at once if it spawns off screen. Otherwise, after
 * explodeAfter seconds, it shakes the screen, flashes its light, hits every Unit within
 * explodeRadius, spawns an explosion effect and is destroyed 0.12 seconds later.
 */
using UnityEngine;

public class CarpetBomb : Attack {

    private float _elapsedTime = 0f;
    private bool _exploded;
    public bool showRadius;
    public float explodeAfter = 5f;
    public float explodeRadius = 10f;
    public int explosionDamage = 5;
    public HitIntensity hitIntensity;
    public HitType hitType;
    public Light light;

	// Use this for initialization
	private void Start () {
        // WorldToScreenPoint gives pixel coordinates, so anything outside 0 to pixelWidth or 0 to
        // pixelHeight is off screen.
        Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
        if (pos.x > Camera.main.pixelWidth || pos.y > Camera.main.pixelHeight
            || pos.x < 0 || pos.y < 0)
            Destroy(gameObject);
	}

    // Update is called once per frame
    private void Update()
    {
        _elapsedTime += Time.deltaTime;
        // Explodes once; the light still shows until DestroySelf runs 0.12 seconds later.
        if (_elapsedTime > explodeAfter && !_exploded)
        {
            _exploded = true;
            DefaultAttack();
        }

        if (showRadius)
        {
            // While showRadius is set, the radius is cast every frame, before and after the
            // explosion.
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
        ScreenShake.instance.Flare(0.5f, 0.1f);
        light.intensity = 8;
        GameObject[] targets = CircleRaycast(explodeRadius, true);
        // Every Unit caught shares this one Hit, built at the bomb's position.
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
        GameObject effect = Instantiate(Resources.Load("part_explosion")) as GameObject;
        effect.transform.position = transform.position;
        Invoke("DestroySelf", 0.12f);
    }

    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
