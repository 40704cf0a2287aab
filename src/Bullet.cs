/*
 * Moves a projectile straight along its forward axis each frame and probes one unit ahead for a
 * Unit. On finding one it hands the Unit a Hit at the bullet's position and destroys the bullet;
 * otherwise the bullet removes itself after destroyAfterSeconds.
 */
using UnityEngine;

public class Bullet : Attack
{
    private float _currentTimer;

    public float travelSpeed = 0.3f;
    public float destroyAfterSeconds = 5f;

    private void Update()
    {
        this._currentTimer += Time.deltaTime;
        MoveForward();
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
        // Colliders without a Unit are ignored, so the bullet flies on through them.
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

    private void MoveForward()
    {
        this.transform.position += transform.forward * travelSpeed;
    }
}
