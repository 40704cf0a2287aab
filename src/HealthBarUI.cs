/*
 * Colours a UI Image by health fraction, picking from healthStages so that higher health maps to
 * later entries. Below 0.2 it starts a repeating blink that alternates the first stage colour with
 * full transparency until health rises again.
 */
using UnityEngine;

public class HealthBarUI : MonoBehaviour
{
    [SerializeField]
    private Color[] healthStages;

    private bool _isHealthFlashing;

    private float _prevHealth = 1f;

    public void setHealth(float health)
    {
        // Example with four stages: 0.6 gives 2.4, which floors to 2, the third colour; 1.0 gives
        // 4, which the clamp below pulls back to index 3.
        float stageFloatDivision = healthStages.Length * health;
        int stageIndex = Mathf.FloorToInt(stageFloatDivision);

        gameObject.GetComponent<UnityEngine.UI.Image>().color = healthStages[Mathf.Min(Mathf.Max(stageIndex, 0), healthStages.Length - 1)];

        if (health < 0.2f)
        {
            // The flag stops repeated low-health calls from stacking extra InvokeRepeating
            // schedules.
            if (!_isHealthFlashing)
            {

                _isHealthFlashing = true;

                // Off fires at 0, 1, 2 s and On at 0.5, 1.5 s, so the bar is hidden for half of
                // each second.
                InvokeRepeating("_FlashHealthOn", 0.5f, 1f);
                InvokeRepeating("_FlashHealthOff", 0f, 1f);
            }

        }
        else
        {
            if (_isHealthFlashing)
            {
                _isHealthFlashing = false;

                CancelInvoke("_FlashHealthOn");
                CancelInvoke("_FlashHealthOff");
            }
        }

        _prevHealth = health;
    }

    public void _FlashHealthOn()
    {
        gameObject.GetComponent<UnityEngine.UI.Image>().color = healthStages[0];
    }

    public void _FlashHealthOff()
    {
        gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(
            1f, 1f, 1f, 0f
        );
    }
}
