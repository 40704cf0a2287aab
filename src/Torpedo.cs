/*
 * A homing torpedo. Each frame it locks onto the nearest Player-tagged Unit if it has no target,
 * turns toward it, and moves forward more slowly the more it turned. It then checks one unit ahead
 * for a Unit to damage, and it destroys itself on a hit or after destroyAfterSeconds.
 */
using UnityEngine;

public class Torpedo : Attack {
    public GameObject target;
    private float _currentTimer;
    public float rotateDelay = 0.4f;
    public float rotateSpeed = 3f;
    public float travelSpeed = 0.3f;
    public float destroyAfterSeconds = 5f;
    public HitIntensity hitIntensity;
    public HitType hitType;
    public int explosionDamage = 5;
    private Vector3 _lastRotation;
    private float sphereRadius = 5f;
    private float sphereDistance = 15f;

    private void Update()
    {
        Vector3 rotationDifference = Vector3.zero;
        _currentTimer += Time.deltaTime;
        if (target == null)
            target = GetTarget();
        if (target != null)
        {
            // A zero vector marks the first frame with a target, so the first difference is
            // measured from the current heading rather than from zero.
            if (_lastRotation == Vector3.zero)
                _lastRotation = transform.forward;
            Vector3 currentRotation = RotateToTarget();
            rotationDifference = _lastRotation - currentRotation;
            _lastRotation = currentRotation;
        }
        MoveForward(rotationDifference);
        CheckHit();
        if (_currentTimer > destroyAfterSeconds)
        {
            Destroy(gameObject);
        }
    }

    private void CheckHit()
    {
        Ray ray = new Ray(transform.position, transform.forward);
        RaycastHit hit;
        // The ray reaches 1 unit ahead; objects hit that have no Unit are ignored and the torpedo
        // flies on.
        if(Physics.Raycast(ray, out hit, 1))
        {
            Unit u = hit.transform.GetComponent<Unit>();
            if (u != null)
            {
                u.OnHit(GetHitObject());
                Destroy(gameObject);
            }
        }
    }

    private GameObject GetTarget()
    {
        GameObject[] all = GameObject.FindGameObjectsWithTag("Player");
        GameObject target = null;
        float dist = float.MaxValue;
        // Objects without a Unit are skipped, and null is returned if none has one.
        foreach (GameObject g in all)
        {
            Unit u = g.GetComponent<Unit>();
            if (u != null)
            {
                if (target == null)
                {
                    target = g;
                    dist = Vector3.Distance(g.transform.position, transform.position);

                }
                float d = Vector3.Distance(g.transform.position, transform.position);
                if (d < dist)
                {
                    target = g;
                    dist = d;
                }
            }
        }
        return target;
    }

    private void MoveForward(Vector3 rotationDifference)
    {
        // The difference of two unit headings grows with the turn angle, so a turn of about 0.1
        // radians gives a magnitude near 0.1 and a factor of 0.8. The step applies per frame and
        // is not scaled by deltaTime.
        float reduceSpeedFactor = 1 - (rotationDifference.magnitude) * 2;
        transform.position += transform.forward * travelSpeed * reduceSpeedFactor;
    }

    private Vector3 RotateToTarget()
    {
        Vector3 targetDir = target.transform.position - transform.position;
        float step = rotateSpeed * Time.deltaTime;
        // Turns by at most rotateSpeed radians per second; the returned heading feeds the speed
        // reduction in Update.
        Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0f);
        Debug.DrawRay(transform.position, newDir, Color.red);
        transform.rotation = Quaternion.LookRotation(newDir);
        return newDir;
    }

    protected Hit GetHitObject()
    {
        Hit hit = new Hit(transform.position);
        hit.damage = explosionDamage;
        hit.hitIntensity = hitIntensity;
        hit.hitType = hitType;
        return hit;
    }
}
