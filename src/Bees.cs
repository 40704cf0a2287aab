using UnityEngine;

public class Bees : MonoBehaviour
{
    private float _randomOffset;


    // Use this for initialization
    void Start()
    {
        _randomOffset = Random.value;
    }

    // Update is called once per frame
    void Update()
    {

        // Random phase from Start keeps several bobbing objects out of step; amplitude 0.3,
        // angular speed 2 rad/s.
        gameObject.transform.localPosition = new Vector3(0, Mathf.Sin((Time.time + _randomOffset) * 2) * 0.3f);
    }
}
