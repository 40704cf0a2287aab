/*
 * Drives the hero's sprite animation on top of Unit movement. Each frame it applies velocity
 * through the base Update, picks an idle, walk, hit or attack cycle, and mirrors the sprite by
 * horizontal movement. Attack and hit cycles lock the choice until they finish once. setPlayer
 * must be called before the first Update, because updateAnimation reads the player's disabled
 * flag.
 */
using UnityEngine;

public class HeroUnit : Unit {

    private int[] anim_attack = {0, 1};
    private int[] anim_downed = {2, 3};
    private int[] anim_hit = {4, 5};
    private int[] anim_idle_down = {6, 7};
    private int[] anim_idle_up = {8, 9};
    private int[] anim_walk_down = {10, 11};
    private int[] anim_walk_up = {12, 13};

    public Sprite[] sprites;

    private int[] _nextAnim;
    private int[] _currentAnim;
    private float _currentFrame;
    private float _scale;
    private float _animationSpeed = 1;
    private Player _player;
    private SpriteRenderer _renderer;
    private bool _waitTillNext;
    private int _lastVertDir = 1;

    private void Start() {
        Init();
        // Init already set health to the default maximum of 1, and raising the maximum keeps that
        // 1. The next line then sets the starting health to 5 out of 100.
        setMaxHealth(100);
        setHealth(5);
        _renderer = gameObject.GetComponent<SpriteRenderer>();
        setAnimation(anim_walk_down);
        _animationSpeed = 5;
        _scale = transform.localScale.x;
    }
	
	// Update is called once per frame
    public override void Update() {
        base.Update();
        updateAnimation();
        // Attack facing changes only while moving, so the hero keeps its last direction when it
        // stops.
        if(_velocity.sqrMagnitude > 0.1f) {
            gameObject.GetComponent<Attack>().setOrientation(_velocity);
        }
    }

    public void updateAnimation() {
        var direction = 1;

        // While the player is disabled, no new cycle is chosen. The current one, such as the
        // downed cycle at speed 0.6, keeps looping, and facing still follows velocity.
        if(!_player.isDisabled) {
            _animationSpeed = 5;
            if(_velocity.sqrMagnitude < 0.02f) {
                if(_lastVertDir == 1) {
                    setAnimation(anim_idle_up);
                    // This checks what is actually playing, because a locked hit or attack cycle
                    // may have refused the change. The -1 flips the mirroring for the up and hit
                    // cycles.
                    if(_currentAnim == anim_idle_up) {
                        direction = -1;
                    }
                } else {
                    setAnimation(anim_idle_down);
                }
            } else {
                if(_lastVertDir == 1) {
                    setAnimation(anim_walk_up);
                    if(_currentAnim == anim_walk_up) {
                        direction = -1;
                    }
                } else {
                    setAnimation(anim_walk_down);
                }
                
            }

            if(_currentAnim == anim_hit) {
                direction = -1;
            }
        }
        

        if(_velocity.z > 0.1f) {
            _lastVertDir = 1;
        } else if(_velocity.z < -0.1f) {
            _lastVertDir = -1;
        }

        // At speed 5, a two-frame cycle lasts 0.4 s.
        _currentFrame += Time.deltaTime * _animationSpeed;
        if(_currentFrame >= _currentAnim.Length) {
            // When a cycle completes, the lock clears, so the next frame's choice can replace a
            // finished attack or hit cycle.
            _waitTillNext = false;
            if(_nextAnim == null) {
                _currentFrame -= _currentAnim.Length;
            } else {
                _currentFrame -= _currentAnim.Length;
                setAnimation(_nextAnim, true);
            }
        }

        _renderer.sprite = sprites[_currentAnim[Mathf.FloorToInt(_currentFrame)]];
        
        if(_velocity.x < 0) {
            gameObject.transform.localScale = new Vector3(direction * _scale, _scale, _scale);
        } else if(_velocity.x > 0) {
            gameObject.transform.localScale = new Vector3(direction * -_scale, _scale, _scale);
        }
    }

    public void setAnimation(int[] anim, bool force = false) {
        // Unforced changes are refused while a hit or attack lock is set. Requesting the current
        // cycle again does nothing.
        if(_currentAnim == anim || (!force && _waitTillNext)) {
            return;
        }

        _currentFrame = 0;
        _currentAnim = anim;
        _nextAnim = null;
    }

    public void playAttack() {
        _waitTillNext = true;
        setAnimation(anim_attack, true);
    }

    public override void OnHit(Hit hit) {
        // The hit cycle is set before base.OnHit. If this hit knocks the hero out, OnKnockOut's
        // forced downed cycle then replaces it.
        _waitTillNext = true;
        setAnimation(anim_hit, true);

        base.OnHit(hit);
    }

    public void setPlayer(Player player) {
        _player = player;
    }

    protected override void OnKnockOut() {
        _player.knockOut();
        // The cycle is forced so it overrides the hit lock, which stays set until one downed cycle
        // completes.
        setAnimation(anim_downed, true);
        _animationSpeed = 0.6f;
    }
}
