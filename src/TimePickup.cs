/*
 * A time-bonus pickup. Touching it hides the pickup, plays its PickupEffectTime particles and adds
 * a time bonus through the shared GameManager, falling back to the per-instance tutgm when none is
 * set. Reset and Activate switch emission for child systems named "Particle System".
 */
using UnityEngine;

public class TimePickup : MonoBehaviour, IPickup
{
	/// <summary>
	/// Static, so one SetGameManager call serves every instance; while it is null, tutgm gets the
	/// bonus and the sound comes from the MainCamera's SoundMachine.
	/// </summary>
	private static GameManager gm;
	public GameManager tutgm;

	private ParticleSystem pickupeffect;

	void Start()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
		{
			if (particles.gameObject.name == "Particle System")
			{
				Destroy(particles.gameObject);
			}
		}
		pickupeffect = transform.Find("PickupEffectTime").gameObject.GetComponent<ParticleSystem>();
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			Disable();
			if (pickupeffect != null)
			{
				// Disable has just deactivated the children, so the effect object is switched back
				// on before Play.
				pickupeffect.gameObject.active = true;
				pickupeffect.Play();
			}
			if (gm)
			{
				gm.AddTimeBonus();
			}
			else if (tutgm)
			{
				tutgm.AddTimeBonus();
			}
			if (gm)
			{
				if (gm.sm)
				{
					gm.sm.StartExternalSoundPlay(0);
				} 
			}
			else
			{
				GameObject.Find("MainCamera").GetComponent<SoundMachine>().StartExternalSoundPlay(0);     
			}
		}
	}

	public void Reset()
	{
		gameObject.SetActiveRecursively(true);
		gameObject.collider.enabled = true;
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            if (particles.name == "Particle System")
            {
                particles.enableEmission = false;
            }
        }    
	}

	public void Disable()
	{
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
		gameObject.collider.enabled = false;
	}

	public void Activate()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
		{
			if (particles.name == "Particle System")
			{
				particles.enableEmission = true;
			}
		}    
	}

	public static void SetGameManager(GameManager gm)
	{
		TimePickup.gm = gm;
	}
}
