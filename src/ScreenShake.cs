/*
 * Camera effects, reached through a singleton that is found or created on demand. Flare sets the
 * main camera's Tonemapping exposure and then eases it back toward 1.4 on a repeating invoke.
 * Shake jitters the main camera's position every 0.01 s until a delayed StopShaking restores the
 * position saved at the first shake.
 */
using UnityEngine;

public class ScreenShake : MonoBehaviour {

    private Tonemapping toneMapping;
    private static ScreenShake _instance;

    /// <summary>
    /// The getter first looks for an existing component. If there is none, it adds one to the main
    /// camera and searches again, so callers always get an instance.
    /// </summary>
    public static ScreenShake instance {
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<ScreenShake>();
            }
            if(_instance == null) {
                Camera.main.gameObject.AddComponent<ScreenShake>();
                _instance = FindObjectOfType<ScreenShake>();
            }
            return _instance;
        }
    }

    public void Flare(float amount = 0.5f, float length = 0.1f) {
        if(toneMapping == null) {
            toneMapping = Camera.main.gameObject.GetComponent<Tonemapping>();
        }
        if(toneMapping == null) {
            return;
        }
        toneMapping.exposureAdjustment = amount;
        // After length seconds, RevertExposure runs every 0.1 s.
        InvokeRepeating("RevertExposure", length, 0.1f);
    }
    private float _defaultExposure = 1.4f;

    public void RevertExposure() {
        // Each step closes 2% of the gap. From 0.5 toward 1.4, the first step reaches 0.518.
        toneMapping.exposureAdjustment = Mathf.Lerp(toneMapping.exposureAdjustment, _defaultExposure, 0.02f);
        // Lerp alone would only creep closer, so the value snaps to the default within 0.01 and
        // the repeat stops.
        if(Mathf.Abs(toneMapping.exposureAdjustment - _defaultExposure) < 0.01f) {
            toneMapping.exposureAdjustment = _defaultExposure;
            CancelInvoke("RevertExposure");
        }
    }

    private Vector3 originalCameraPosition;
    private float shakeAmount;
    private Camera mainCamera;
    private bool _isShaking;

    public void Shake(float amount, float length = 0.3f) {
        amount *= 2;

        // The camera and its rest position are captured once, on the first shake only.
        if(mainCamera == null) {
            mainCamera = Camera.main;
            originalCameraPosition = mainCamera.gameObject.transform.localPosition;
        }

        // The strength rises only for a stronger request, which then adds 70% of the current
        // strength. With 0.02 current, Shake(0.03) doubles to 0.06 and gives 0.06 + 0.014 = 0.074,
        // while Shake(0.01) doubles to 0.02 and leaves it unchanged.
        if(amount > shakeAmount) {
            shakeAmount = amount + shakeAmount * 0.7f;
        }

        // Pending timers are cancelled so that only one jitter loop runs, and the duration counts
        // from the latest call.
        if(_isShaking) {
            CancelInvoke("CameraShake");
            CancelInvoke("StopShaking");
        }

        _isShaking = true;
        InvokeRepeating("CameraShake", 0, .01f);
        Invoke("StopShaking", length);
    }

    public void CameraShake() {
        if(shakeAmount > 0) {
            // Each axis gets its own offset between -shakeAmount and shakeAmount. The offset is
            // added to the current position, so offsets build up until StopShaking.
            var quakeAmount = Random.value * shakeAmount * 2 - shakeAmount;
            var cameraPosition = mainCamera.transform.localPosition;
            cameraPosition.x += quakeAmount;
            quakeAmount = Random.value * shakeAmount * 2 - shakeAmount;
            cameraPosition.z += quakeAmount;
            quakeAmount = Random.value * shakeAmount * 2 - shakeAmount;
            cameraPosition.y += quakeAmount;
            mainCamera.transform.localPosition = cameraPosition;
        }
    }

    public void StopShaking() {
        CancelInvoke("CameraShake");
        mainCamera.transform.localPosition = originalCameraPosition;
        shakeAmount = 0;
        _isShaking = false;
    }
}
