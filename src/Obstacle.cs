/*
 * Links an obstacle's child box to the Player singleton: trigger events become hop calls on
 * Player, and Hop turns off the box collider.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
	private BoxScript boxScript;

	void Awake()
	{
		boxScript = gameObject.GetComponentInChildren<BoxScript>();
	}

	public void PrepareToHop()
	{
		Player.Instance.PrepareToHop( this );
	}

	public void ResetPrepareToHop()
	{
		Player.Instance.ResetPrepareToHop();
	}

	public void HopFail()
	{
		Player.Instance.HopFail();
	}

	public void Hop()
	{
		boxScript.Hop();
	}
}
