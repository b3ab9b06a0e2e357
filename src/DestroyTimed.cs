/*
 * Destroys its game object destroytime seconds after it starts, 5 by default.
 */
using UnityEngine;

public class DestroyTimed : MonoBehaviour {
    public float destroytime = 5f;

    private void Start() {
        Destroy(gameObject, destroytime);
    }
}
