/*
 * Stores a building's size category, whose enum values are 5, 9, 12 and 15, and caches its
 * transform in Awake.
 */
using UnityEngine;

public class Building : MonoBehaviour {
    public enum SizeType { S = 5, M = 9, L = 12, XL = 15 }

    public SizeType sizeType;

    private Transform _trans;
    
    private void Awake () {
        _trans = gameObject.transform;
    }

    public Transform Trans { get { return _trans; } }
}
