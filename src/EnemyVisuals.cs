/*
 * Animates an enemy sprite from its parent Unit's velocity. It picks an up or down walk cycle from
 * the last clear vertical direction, steps frames at animationSpeed per second, and mirrors the
 * sprite by horizontal movement. Each enemy also gets a random uniform size once, at start.
 */
using UnityEngine;

public class EnemyVisuals : MonoBehaviour {

    public Sprite[] sprites;
    public float animationSpeed = 1;


    private SpriteRenderer _renderer;
    private Unit _unit;
    private int[] anim_walk_down = {0, 1};
    private int[] anim_walk_up = {2, 3};

    private int[] _currentAnim;
    private float _currentFrame;
    private float _scale;

    public float maxSizeVariation = 0.2f;
    private int _lastVertDir = 1;

    private void Start() {
        _renderer = gameObject.GetComponent<SpriteRenderer>();
        _unit = gameObject.GetComponentsInParent<Unit>()[0];
        setAnimation(anim_walk_down);
        // The scale lands within maxSizeVariation either side of the prefab's x scale. With x
        // scale 1, the default 0.2 and Random.value 0.75, it is 1 + 0.3 - 0.2 = 1.1, and the range
        // is 0.8 to 1.2.
        _scale = transform.localScale.x + Random.value * 2 * maxSizeVariation - maxSizeVariation;
    }
	
	// Update is called once per frame
    private void Update() {
        // This resets any rotation the parent or physics applies, so the sprite always faces the
        // camera the same way.
        transform.rotation = Quaternion.identity;
        updateAnimation();
    }

    public void updateAnimation() {

        // The cycle is chosen from the direction stored on the previous frame, so a vertical turn
        // shows one frame later. Speeds between -0.1 and 0.1 keep the old direction.
        if(_lastVertDir == 1) {
            setAnimation(anim_walk_up);
        } else {
            setAnimation(anim_walk_down);
        }

        if(_unit.getVelocity().z > 0.1f) {
            _lastVertDir = 1;
        } else if(_unit.getVelocity().z < -0.1f) {
            _lastVertDir = -1;
        }

        _currentFrame += Time.deltaTime * animationSpeed;
        // The counter wraps while keeping its fraction. With two-frame cycles at speed 1, each
        // sprite shows for one second.
        if(_currentFrame >= _currentAnim.Length) {
            _currentFrame -= _currentAnim.Length;
        }

        _renderer.sprite = sprites[_currentAnim[Mathf.FloorToInt(_currentFrame)]];

        // Moving left uses positive scale and moving right mirrors it. Zero horizontal speed keeps
        // the last facing.
        if(_unit.getVelocity().x < 0) {
            gameObject.transform.localScale = new Vector3(_scale, _scale, _scale);
        } else if(_unit.getVelocity().x > 0) {
            gameObject.transform.localScale = new Vector3(-_scale, _scale, _scale);
        }
    }

    public void setAnimation(int[] anim, bool force = false) {
        // Asking again for the cycle already playing returns early, so calling this every frame
        // does not restart it.
        if(_currentAnim == anim) {
            return;
        }

        _currentFrame = 0;
        _currentAnim = anim;
    }

}
