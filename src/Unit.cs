/*
 * Base for anything that moves, takes hits and can be knocked out. Controllers and hits add to a
 * velocity that Update writes into the Rigidbody and then decays by friction. Health changes all
 * go through setHealth, which clamps the value and calls the overridable OnKnockOut. Init must run
 * before use, either from this Start or from a subclass's own Start.
 */
using UnityEngine;
using System.Collections;

public class Unit : MonoBehaviour {

    [SerializeField]
    private int _maxHealth = 1;
    private int _health;
    private Rigidbody _rigidBody;
    protected Vector3 _velocity;
    private float _friction;

    // Use this for initialization
    private void Start() {
        // Subclasses that declare their own Start call Init themselves.
        Init();
    }

    protected void Init() {
        setHealth(_maxHealth);
        _friction = 0.7f;
        _velocity = new Vector3();
        _rigidBody = gameObject.GetComponent<Rigidbody>();
        if(_rigidBody != null) {
            // Y position and every rotation are frozen, which keeps movement on the ground plane.
            _rigidBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        }
        // The material is looked up in the same order HitAnimation uses, so the flash is restored
        // onto the same renderer.
        if(gameObject.GetComponent<MeshRenderer>() != null) {
            _originalSharedMaterial = gameObject.GetComponent<MeshRenderer>().sharedMaterial;
        } else if(gameObject.GetComponent<SpriteRenderer>() != null) {
            _originalSharedMaterial = gameObject.GetComponent<SpriteRenderer>().sharedMaterial;
        } else if(gameObject.transform.GetComponentInChildren<MeshRenderer>() != null) {
            _originalSharedMaterial = gameObject.transform.GetComponentInChildren<MeshRenderer>().sharedMaterial;
        }
    }

    // Update is called once per frame
    public virtual void Update() {
        if(rigidbody != null) {
            _rigidBody.velocity = _velocity;
        }

        // Velocity decays every frame. A 0.64 push becomes 0.448 on the next frame and about 0.22
        // two frames later.
        _velocity *= _friction;

    }

    public void setVelocity(Vector3 velocity) {
        _velocity = velocity;
    }

    public Vector3 getVelocity() {
        return _velocity;
    }

    public void addVelocity(Vector3 velocity) {
        _velocity += velocity;
    }

    public void setMaxHealth(int maxHealth) {
        // The maximum is never below 1, and current health is clamped to the new maximum.
        _maxHealth = Mathf.Max(1, maxHealth);
        setHealth(_health);
    }

    public int getMaxHealth() {
        return _maxHealth;
    }

    public void addHealth(int health) {
        setHealth(_health + health);
    }

    public void fullHeal() {
        setHealth(_maxHealth);
    }

    public void setHealth(int health) {
        // The value is clamped to 0..max, but the unclamped value is what gets tested.
        // setHealth(-3) calls OnKnockOut and leaves health at -1, and any later damage while
        // health is -1 calls OnKnockOut again.
        _health = Mathf.Max(0, Mathf.Min(health, _maxHealth));
        if(health <= 0) {
            OnKnockOut();
            // Health is set to -1 after OnKnockOut returns, so overrides still read 0 while they
            // run.
            _health = -1;
        }
    }

    public void setFriction(float friction) {
        _friction = friction;
    }

    private Material _originalSharedMaterial;

    public virtual void OnHit(Hit hit) {
        ScreenShake.instance.Shake(0.01f);
        StartCoroutine("HitAnimation");

        var knockback = Vector3.zero;
        // Knockback is the unit vector from the hit origin toward this unit, scaled by intensity:
        // 8, 13, 20 or 28.
        switch(hit.hitIntensity) {
            case HitIntensity.Weak:
                knockback = (transform.position - hit.origin).normalized * 8;
                break;
            case HitIntensity.Normal:
                knockback = (transform.position - hit.origin).normalized * 13;
                break;
            case HitIntensity.Strong:
                knockback = (transform.position - hit.origin).normalized * 20;
                break;
            case HitIntensity.Super:
                knockback = (transform.position - hit.origin).normalized * 28;
                break;
        }

        // Depth is doubled. A Normal hit from the left pushes x by 13, and one from lower z pushes
        // z by 26.
        knockback.z *= 2;

        addVelocity(knockback);
        addHealth(-hit.damage);
    }
    protected virtual void OnKnockOut() {
        Log.dalnovio("base level OnKnockOut called");
    }

    /// <summary>
    /// Flashes the renderer white twice over 0.22 s. Reading renderer.material gives the renderer
    /// its own material copy, and assigning the shared material saved in Init brings back the
    /// original look.
    /// </summary>
    IEnumerator HitAnimation() {
        Renderer renderer = null;
        if(gameObject.GetComponent<MeshRenderer>() != null) {
            renderer = gameObject.GetComponent<MeshRenderer>();
        } else if(gameObject.GetComponent<SpriteRenderer>() != null) {
            renderer = gameObject.GetComponent<SpriteRenderer>();
        } else {
            renderer = gameObject.transform.GetComponentInChildren<MeshRenderer>();
            if(renderer == null) {
                yield break;
            }
        }

        renderer.material.color = Color.white;
        yield return new WaitForSeconds(0.10f);
        Destroy(renderer.material);
        renderer.material = _originalSharedMaterial;
        yield return new WaitForSeconds(0.05f);
        renderer.material.color = Color.white;
        yield return new WaitForSeconds(0.07f);
        Destroy(renderer.material);
        renderer.material = _originalSharedMaterial;
    }

}
