/*
 * Makes the object pulse: its y and z scale swing between their original values and 0.2 above, at
 * 18 radians per second of game time.
 */
using UnityEngine;

public class Sinuswhinus : MonoBehaviour
{
	private Transform mytrans;
	private Vector3 originalscale;
	
	private void Start()
	{
		mytrans = gameObject.transform;
		originalscale = mytrans.localScale;
	}
	
	private void FixedUpdate()
	{
		mytrans.localScale = originalscale + new Vector3(0f, 0.1f * Mathf.Sin(Time.time * 18f) + 0.1f, 0.1f * Mathf.Sin(Time.time * 18f) + 0.1f);
	}
}
