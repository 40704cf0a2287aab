/*
 * Flies a projectile forward every frame. Once rotateDelay has passed, it locks onto the nearest
 * Unit found by a sphere sweep ahead and turns toward it by a limited angle per frame. The change
 * in heading between frames slows the forward step, so sharp turns cost speed. A ray one unit
 * ahead delivers a Hit to any Unit it touches and destroys the bullet, which also removes itself
 * after destroyAfterSeconds.
 */
using UnityEngine;

public class HomingBullet : MonoBehaviour
{
    /// <summary>
    /// Can be assigned from outside. When it is null, or its object has been destroyed (Unity's ==
    /// reports that as null), Update searches again each frame.
    /// </summary>
    public GameObject target;

    private float _currentTimer;
    /// <summary>
    /// Heading from the previous homing frame; zero means no homing frame has run yet.
    /// </summary>
    private Vector3 _lastRotation;

    private float sphereRadius = 5;
    private float sphereDistance = 15;

    public float rotateDelay = 0.4f;
    public float rotateSpeed = 3f;
    public float travelSpeed = 0.3f;
    public float destroyAfterSeconds = 5f;

    private void Start()
    {
    }

    private void Update()
    {
        Vector3 rotationDifference = Vector3.zero;

        this._currentTimer += Time.deltaTime;
        // Before rotateDelay the difference stays zero, so the bullet flies straight at full
        // speed.
        if (this._currentTimer > this.rotateDelay)
        {

            if (target == null)
            {
                target = GetTarget();
            }

            if (target != null)
            {
                if (this._lastRotation == Vector3.zero)
                    this._lastRotation = transform.forward;
                Vector3 newRotation = RotateToTarget();

                // Both vectors are unit length, so the difference stays small for small turns: a
                // 6-degree turn gives about 0.1.
                rotationDifference = this._lastRotation - newRotation;
                this._lastRotation = newRotation;
            }
        }

        MoveForward(rotationDifference);
        CheckHit();

        if (this._currentTimer > this.destroyAfterSeconds)
        {
            Destroy(gameObject);
        }
    }

    private void CheckHit()
    {
        Ray ray = new Ray(transform.position, transform.forward);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 1))
        {
            Unit unit = hit.transform.GetComponent<Unit>();
            if (unit != null)
            {
                unit.OnHit(
                    this.GetHitObject()
                );
                Destroy(gameObject);
            }
        }
    }

    private GameObject GetTarget()
    {
        // Starting the sweep one radius ahead keeps the first sphere off the bullet's own
        // position.
        Ray rayOrigin = new Ray(transform.position + transform.forward * this.sphereRadius, transform.forward);
        RaycastHit[] hits = Physics.SphereCastAll(rayOrigin, sphereRadius, sphereDistance);
        DebugDraw.DrawSphere(transform, rayOrigin, sphereRadius, sphereDistance, 0);
        if (hits.Length > 0)
        {
            GameObject gameObject = null;
            float minDist = float.MaxValue;
            foreach (RaycastHit hit in hits)
            {
                // Only objects carrying a Unit are candidates, so null is returned when none
                // qualify even though there were hits.
                if (hit.transform.GetComponent<Unit>() == null)
                    continue;
                if (gameObject == null)
                {
                    gameObject = hit.transform.gameObject;
                    minDist = hit.distance;
                }
                else
                {
                    if (hit.distance < minDist)
                    {
                        gameObject = hit.transform.gameObject;
                        minDist = hit.distance;
                    }
                }
            }
            return gameObject;
        }
        return null;
    }

    private void MoveForward(Vector3 rotationDifference)
    {
        // Example: no turn gives factor 1 and the full 0.3 per frame; a difference of 0.1 gives
        // 0.8, so 0.24 per frame. Differences above 0.5 make the factor negative and step the
        // bullet backwards.
        float speed = 1 - rotationDifference.magnitude * 2;
        this.transform.position += transform.forward * travelSpeed * speed;
    }

    private Vector3 RotateToTarget()
    {
        // Determine which direction to rotate towards
        Vector3 targetDirection = target.transform.position - transform.position;
        // The step size is equal to speed times frame time.
        float step = rotateSpeed * Time.deltaTime;
        // maxRadiansDelta is rotateSpeed times frame time in radians, 3 rad/s by default. A
        // magnitude delta of 0 keeps the forward vector at unit length.
        Vector3 newDir = Vector3.RotateTowards(transform.forward,
            targetDirection,
            step, 0.0f);
        // Rotate the forward vector of the sprite towards the target direction by one step.
        Debug.DrawRay(transform.position, newDir, Color.red);

        transform.rotation = Quaternion.LookRotation(
            newDir
        );

        return newDir;
    }

    //Custom function
    protected Hit GetHitObject()
    {
        return new Hit(
            this.gameObject.transform.position
        );
    }
}
