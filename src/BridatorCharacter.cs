/*
 * Gives the Bridator character three attacks, each gated by a cooldown keyed by its name and
 * returning true only when it fired. They are a single bullet, a spread of ten homing bullets, and
 * a line whose end point grows along z each frame until it passes 10 and the renderer switches
 * off.
 */
using UnityEngine;

public class BridatorCharacter : Attack {
    private LineRenderer _lineRenderer;
    private Vector3 _linePosition;
    public float lineSpeed = 2f;

	// Use this for initialization
	private void Start () {
        _lineRenderer = GetComponent<LineRenderer>();
	}


    /// <summary>
    /// Hides the base Update with new and calls it first, so the base per-frame work still runs
    /// before the line grows.
    /// </summary>
    protected new void Update()
    {
        base.Update();
        if (_lineRenderer != null && _lineRenderer.enabled)
            UpdateLineVisual();
    }

    private void UpdateLineVisual()
    {
        // At the default lineSpeed of 2, the end point passes z 10 after about 5 seconds.
        _linePosition += Vector3.forward * lineSpeed * Time.deltaTime;
        _lineRenderer.SetPosition(1, _linePosition);

        if (_linePosition.z > 10)
            _lineRenderer.enabled = false;
    }

    public override bool DefaultAttack() {
        if (!IsOnCooldown("DefaultAttack")) {
            SpawnBullet(transform.forward, null);
            StartCooldown("DefaultAttack", 1f);
            return true;
        }
        return false;
    }

    public override bool UltimateAttackMedium() {
        if (!IsOnCooldown("UltimateAttackMedium")) {
            StartCooldown("UltimateAttackMedium", 5f);
            float range = 5f;
            float angle = 30f;
            int amount = 5;
            GameObject target = GetTarget(range, angle);
            for(int i = 0; i < amount; i++) {
                // Spreads five pairs mirrored across the forward axis, sweeping from the sides
                // toward the back. At i 0 the offsets are 1 to the right or left; at i 4 they are
                // 0.2 sideways and 0.8 backward.
                float x = 1 - ((float)i / amount);
                float y = (float)i / amount;
                Vector3 forwardSummon = -transform.forward * y;
                Vector3 sideSummon = transform.right * x;
                SpawnBullet(sideSummon + forwardSummon, target);
                SpawnBullet(-sideSummon + forwardSummon, target);
            }
            return true;
        }
        return false;
    }

    public override bool UltimateAttackSuper() {
        if (!IsOnCooldown("UltimateAttackSuper")) {
            StartCooldown("UltimateAttackSuper", 5f);
            if (_lineRenderer == null)
            {
                // Fetched here too in case Start has not yet run.
                _lineRenderer = gameObject.GetComponent<LineRenderer>();
            }
            _lineRenderer.SetPosition(0, Vector3.zero);
            _lineRenderer.SetPosition(1, Vector3.zero);
            _lineRenderer.enabled = true;
            _linePosition = Vector3.zero;
            return true;
        }
        return false;
    }

    private void SpawnBullet(Vector3 direction, GameObject target) {
        GameObject bullet = Instantiate(Resources.Load("HomingBullet")) as GameObject;
        Vector3 spawnPoint = transform.position + direction;
        bullet.transform.position = spawnPoint;
        // This equals direction, so each bullet faces away from the character along its own
        // offset.
        Vector3 bulletRotation = spawnPoint - transform.position;
        bullet.transform.rotation = Quaternion.LookRotation(bulletRotation);
        bullet.GetComponent<HomingBullet>().target = target;
    }
}
