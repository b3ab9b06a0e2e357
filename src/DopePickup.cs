/*
 * A dope pickup that hides itself and hands its Dope type to the shared GameManager when the
 * player touches it; Reset shows it again.
 */
using UnityEngine;

public class DopePickup : MonoBehaviour, IPickup
{
	public enum Dope
	{
		None,
		Amphetamine,
		Anabolika,
		EPO,
		Narcotic
	};
	public Dope type;

	/// <summary>
	/// Shared by every instance and set through SetGameManager; OnTriggerEnter needs it set first.
	/// </summary>
	private static GameManager gm;

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			Disable();
			gm.AddDope(type);
			if (gm.sm)
			{
				gm.sm.StartExternalSoundPlay(1); 
			}
		}
	}

	public void Reset()
	{
		gameObject.SetActiveRecursively(true);
		if (renderer)
		{
			renderer.enabled = true;
		}
		gameObject.collider.enabled = true;
		ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particles in ps)
		{
			if (particles.name == "Particle System")
			{
				Destroy(particles.gameObject);
			}
		}     
	}

	public void Disable()
	{
		gameObject.SetActiveRecursively(false);
		// Children are deactivated but the root is switched back on, so this component stays
		// reachable for Reset.
		gameObject.active = true;
		if (renderer)
		{
			renderer.enabled = false;
		}
		gameObject.collider.enabled = false;
	}

	public static void SetGameManager(GameManager gm)
	{
		DopePickup.gm = gm;
	}
}
