/*
 * On the first late update where its particle system exists and has stopped, destroys its own
 * object, or its parent when deleteParent is set.
 */
using UnityEngine;

public class ParticleSuicide : MonoBehaviour {
    

    public bool deleteParent;

    private void LateUpdate() {

        if(particleSystem != null && !particleSystem.isPlaying) {
            if(deleteParent) {
                Destroy(transform.parent.gameObject);
            } else {
                Destroy(transform.gameObject);
            }
        }
    }
}
