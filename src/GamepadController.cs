/*
 * Reads one gamepad each frame, choosing its axes and buttons by appending controllerId to the
 * input names. It turns the left stick into velocity on the unit and fires attacks from the face
 * buttons. Holding Start or Select runs the Player's entry or exit timer.
 */
using UnityEngine;

public class GamepadController : Controller {

    public int controllerId;
    public Player player;
	// Use this for initialization
	private void Start ()
    {
        
	}
	
	// Update is called once per frame
	private void Update ()
    {
        float hori = Input.GetAxis("LeftJoystickX_P" + controllerId) * 0.9f;
        // The vertical axis is inverted and doubled. The dead zone below tests the scaled values,
        // so horizontal input needs a raw magnitude above about 0.33 (0.3 / 0.9) and vertical
        // above about 0.17 (0.3 / 1.8).
        float vert = Input.GetAxis("LeftJoystickY_P" + controllerId) * -1.8f;
        float rTrig = Input.GetAxis("Trigger_P" + controllerId);
        if (Mathf.Abs(hori) < 0.3f)
            hori = 0f;
        if (Mathf.Abs(vert) < 0.3f)
            vert = 0f;
        bool dpad_down = Input.GetAxis("DpadY_P" + controllerId) < -0.8;
        bool dpad_up = Input.GetAxis("DpadY_P" + controllerId) > 0.8f;
        bool dpad_left = Input.GetAxis("DpadX_P" + controllerId) < -0.8;
        bool dpad_right = Input.GetAxis("DpadX_P" + controllerId) > 0.8f;
        bool button0_down = Input.GetButtonDown("A_P"+controllerId);
        bool button1_down = Input.GetButtonDown("B_P" + controllerId);
        bool button2_down = Input.GetButtonDown("X_P" + controllerId);
        bool button3_down = Input.GetButtonDown("Y_P" + controllerId);
        bool button8_down = Input.GetButtonDown("Select_P" + controllerId);
        bool button9_down = Input.GetButtonDown("Start_P" + controllerId);
        bool button0_up = Input.GetButtonUp("A_P" + controllerId);
        bool button1_up = Input.GetButtonUp("B_P" + controllerId);
        bool button2_up = Input.GetButtonUp("X_P" + controllerId);
        bool button3_up = Input.GetButtonUp("Y_P" + controllerId);
        bool button8_up = Input.GetButtonUp("Select_P" + controllerId);
        bool button9_up = Input.GetButtonUp("Start_P" + controllerId);
        Vector3 movement = new Vector3(hori, 0, vert);
        _unit.addVelocity(movement);
        if (button0_down)
        {
            // The attack animation plays only when the attack reports that it fired.
            if(_attack.DefaultAttack())
                (_unit as HeroUnit).playAttack();
        }
        if(button2_down)
        {
            if(_attack.UltimateAttackMedium())
                (_unit as HeroUnit).playAttack();
        }
        if(button3_down)
        {
            if(_attack.UltimateAttackSuper())
                (_unit as HeroUnit).playAttack();
        }
        // Press starts a timer and release stops it, so it runs only while the button is held.
        if (button9_down) {
            player.startEntryTimer();
        }
        if (button9_up) {
            player.stopEntryTimer();
        }
        if (button8_down) {
            player.startExitTimer();
        }
        if (button8_up) {
            player.stopExitTimer();
        }
    }
}
