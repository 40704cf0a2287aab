/*
 * Waits two seconds after Start, then lowers the attached Image's alpha by 0.5 per second. It
 * destroys the object once the alpha it reads back drops below -1.
 */
using UnityEngine;

public class SplashFade : MonoBehaviour
{
    private bool fading = false;
	// Use this for initialization

	void Start ()
    {
        Invoke("StartFade", 2);
	}

    void StartFade()
    {
        fading = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (fading)
        {
            UnityEngine.UI.Image img = gameObject.GetComponent<UnityEngine.UI.Image>();
            Color oldColor = img.color;
            Color newColor = new Color(oldColor.r, oldColor.g, oldColor.b, oldColor.a - Time.deltaTime * 0.5f);
            img.color = newColor;
            // The threshold is -1, not 0, so destruction comes only after alpha has passed below
            // fully transparent.
            if (newColor.a < -1)
            {
                Destroy(gameObject);
            }
            
        }
	}
}
