/*
 * When the player or an auto-moving player enters this trigger, it asks the background script to
 * shift the container by the polygon's width, which is measured once on wake.
 */
using UnityEngine;

public class BgNextStepTrigger : MonoBehaviour {
    public BackgroundLayers script;
    public Transform bgContainer;
    public MeshRenderer polyRenderer;

    private float translation;

	void Awake () {
	    translation = polyRenderer.bounds.size.x;
	}

    public void OnTriggerEnter(Collider other) {
        if(other.gameObject.tag == "Player" || other.gameObject.tag == "AutoMovingPlayer") {
            script.Reposition(bgContainer, translation);
        }
    }
}
