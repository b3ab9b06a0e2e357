/*
 * Snapshots each background layer's position in Awake so Reset can restore it, and shifts single
 * layers sideways via Reposition.
 */
using UnityEngine;

public class BackgroundLayers : MonoBehaviour {

	public Transform[] bgLayers;
	public Vector3[] startPos;

	private void Awake() {
		startPos = new Vector3[bgLayers.Length];

		for (int i=0;i< bgLayers.Length;i++) {
			startPos[i] = bgLayers [i].position;
		}
    }

	public void	Reset() {
		for (int i = 0; i < bgLayers.Length; i++) {
			bgLayers [i].position = startPos [i];
		}
	}

	public void Reposition (Transform t, float translation)
	{
		Vector3 pos = t.position;
		// Example: translation 5 moves x by 9.9.
		pos.x += 2.0f * translation - 0.1f;
		t.position = pos;
	}
}
