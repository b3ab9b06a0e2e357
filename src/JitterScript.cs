/*
 * Periodically twitches this object's rotation away from its starting angles in three quick random
 * steps. In word mode it also swaps its text for a random entry of sayings. Update counts time up
 * to waittime, starts one coroutine and parks the counter; the coroutine picks a new random wait
 * and restarts the count when it ends.
 */
using System.Collections;
using UnityEngine;

public class JitterScript : MonoBehaviour
{
	public bool textjitter;
	private float counter;

	public string[] sayings = new string[11];
	private Vector3 startrotation;
	private float waittime = 5.0f;

	private void Start()
	{
		startrotation = transform.localEulerAngles;
	}

	private void Update()
	{
		counter += Time.deltaTime;
		if (counter > waittime)
		{
			if (textjitter)
			{
				StartCoroutine(InitializeWordJitter());
				// Parking the counter far below zero keeps Update from starting another coroutine
				// while this one runs; the coroutine sets it back to zero.
				counter = -1000f;
			}
			else
			{
				StartCoroutine(InitializeJitter());
				counter = -1000f;
			}
		}
	}

	private IEnumerator InitializeJitter()
	{
		// Each axis gets startrotation plus an offset from -1.5 to 8.5 degrees; the later steps
		// use spans of 18 and 6 instead of 10.
		transform.localEulerAngles = startrotation + new Vector3(Random.value * 10f - 1.5f, Random.value * 10f - 1.5f, Random.value * 10f - 1.5f);
		yield return new WaitForSeconds(Random.value * 0.2f);
		transform.localEulerAngles = startrotation + new Vector3(Random.value * 18f - 1.5f, Random.value * 18f - 1.5f, Random.value * 18f - 1.5f);
		yield return new WaitForSeconds(Random.value * 0.2f);
		transform.localEulerAngles = startrotation + new Vector3(Random.value * 6f - 1.5f, Random.value * 6f - 1.5f, Random.value * 6f - 1.5f);
		waittime = 10f * Random.value;
		counter = 0f;
	}

	private IEnumerator InitializeWordJitter()
	{
		transform.localEulerAngles = startrotation + new Vector3(Random.value * 10f - 1.5f, Random.value * 10f - 1.5f, Random.value * 10f - 1.5f);
		yield return new WaitForSeconds(Random.value * 0.2f);
		transform.localEulerAngles = startrotation + new Vector3(Random.value * 18f - 1.5f, Random.value * 18f - 1.5f, Random.value * 18f - 1.5f);
		var textMesh = gameObject.GetComponent("tk2dTextMesh") as tk2dTextMesh;
		// A Random.value of 0.57 picks floor(5.7) = 5, the sixth saying.
		textMesh.text = sayings[Mathf.FloorToInt(Random.value * 10f)];
		textMesh.Commit();
		yield return new WaitForSeconds(Random.value * 0.2f);
		transform.localEulerAngles = startrotation + new Vector3(Random.value * 6f - 1.5f, Random.value * 6f - 1.5f, Random.value * 6f - 1.5f);
		waittime = 10f * Random.value;
		counter = 0f;
	}
}
