/*
 * Turns the keyboard into hero actions each frame: WASD push the unit by 0.64 per frame, Z and X
 * start the player's entry and exit timers, and Q attacks.
 */
using UnityEngine;

public class KeyboardController : GamepadController {

    public KeyboardController() {

    }

	// Use this for initialization
    private void Start() {

    }
	
	// Update is called once per frame
    private void Update() {

        // While the player is disabled, every key is ignored, including movement.
        if(player.isDisabled) {
            return;
        }

        if(Input.GetKey(KeyCode.A)) {
            _unit.addVelocity(new Vector3(-0.64f, 0, 0));
        }

        if(Input.GetKey(KeyCode.D)) {
            _unit.addVelocity(new Vector3(0.64f, 0, 0));
        }

        if(Input.GetKey(KeyCode.W)) {
            _unit.addVelocity(new Vector3(0, 0, 0.64f));
        }

        if(Input.GetKey(KeyCode.S)) {
            _unit.addVelocity(new Vector3(0, 0, -0.64f));
        }

        // These use GetKey, not GetKeyDown, so the timer start is requested again on every frame
        // the key is held.
        if(Input.GetKey(KeyCode.Z)) {
            player.startEntryTimer();
        }

        if(Input.GetKey(KeyCode.X)) {
            player.startExitTimer();
        }

        // The attack animation plays only when DefaultAttack reports that the attack went off, so
        // a refused attack shows nothing.
        if(Input.GetKeyDown(KeyCode.Q) && _attack.DefaultAttack()) {
            (_unit as HeroUnit).playAttack();
        }
    }

}
