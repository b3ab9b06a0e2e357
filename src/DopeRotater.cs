/*
 * Each physics step rotates by rotation around forward plus up for axis 0, forward for axis 1,
 * otherwise not at all.
 */
using UnityEngine;

public class DopeRotater : MonoBehaviour {

	public float rotation;
	public int rotationaxis;
	
	void FixedUpdate()
	{
		switch (rotationaxis)
		{
			case 0:
				transform.RotateAround(transform.forward + transform.up, rotation);
				break;
			case 1: transform.RotateAround(transform.forward, rotation);
				break;
		}
		
	}
}
