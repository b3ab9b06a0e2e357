/*
 * A stat pickup whose Collectible type picks its sprite. Touching it hides the pickup and reports
 * the type to the shared GameManager. Reset and the Type setter set the child sprite to match.
 */
using UnityEngine;
using CydaNix;

public class TrainingPickup : MonoBehaviour, IPickup
{
	public enum Collectible
	{
		None,
		Speed,
		Reaction,
		Stamina,
		Agility
	};
	public Collectible type;

	private static GameManager gm;

	void Start()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
		{
			if (particles.name == "Particle System")
			{
				Destroy(particles.gameObject);
			}
		}
	}

	public void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			Disable();
			gm.AddCollectible(type);
		}
	}

	public void Reset()
	{
		gameObject.SetActiveRecursively(true);
		Transform t = transform.Find("Sprite");
		if (t)
		{
			tk2dSprite sprite = t.GetComponent<tk2dSprite>();
			// The sprite name comes from the enum's number; for example, Stamina is 3, giving
			// "Stat3". A missing Sprite child is skipped.
			sprite.spriteId = sprite.GetSpriteIdByName("Stat" + ((int)type));
		}
		gameObject.collider.enabled = true;
	}

	public void Disable()
	{
		gameObject.SetActiveRecursively(false);
		// The root stays active after its children are turned off, keeping this component callable
		// for Reset.
		gameObject.active = true;
		gameObject.collider.enabled = false;
	}

	public Collectible Type
	{
		set
		{
			type = value;
			Transform t = transform.Find("Sprite");
			if (t)
			{
				tk2dSprite sprite = t.GetComponent<tk2dSprite>();
				sprite.spriteId = sprite.GetSpriteIdByName("Stat" + ((int)type));
			}
		}
	}

	public static void SetGameManager(GameManager gm)
	{
		TrainingPickup.gm = gm;
	}
}
