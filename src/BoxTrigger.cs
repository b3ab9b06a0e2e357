/*
 * Forwards the player entering and leaving this trigger to the parent Obstacle, which arms and
 * disarms the player's hop.
 */
using UnityEngine;

public class BoxTrigger : MonoBehaviour
{
	private Obstacle obstacle;

	void Awake()
	{
		obstacle = transform.parent.GetComponent<Obstacle>();
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			obstacle.PrepareToHop();
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			obstacle.ResetPrepareToHop();
		}
	}
}
