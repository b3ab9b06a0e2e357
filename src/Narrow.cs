/*
 * A blocking box that the player breaks only while IsOnAnabolika is true. Smashing hides the box
 * and its collider, shows an explosion and plays a sound, and Reset brings the box back.
 */
using UnityEngine;

public class Narrow : MonoBehaviour
{
	private Player playerscript;
	public ParticleSystem explosion;
	public GameObject importantBox;
	public Collider importantBoxCol;
	public Transform exploasiontrans;
	public GameObject exploasionPrefab;
	private SoundMachine sm;

	void Awake()
	{
		sm = GameObject.Find("MainCamera").GetComponent("SoundMachine") as SoundMachine;
		exploasiontrans = explosion.transform;
		// The particle component is destroyed here, so SmashIt later spawns the prefab at the kept
		// transform.
		Destroy(explosion);
		Destroy(exploasiontrans.Find("Particle System").gameObject);
	}

	void Start()
	{

	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			if (!playerscript)
			{
				// Cached from the first player to enter and reused afterwards.
				playerscript = other.gameObject.GetComponent("Player") as Player;
			}

			if (playerscript.IsOnAnabolika)
			{
				SmashIt();
			}
		}
	}

	void SmashIt()
	{
		importantBox.active = false;
		importantBoxCol.enabled = false;
		if (explosion)
		{
			explosion.Play();
		}
		else
		{
			Instantiate(exploasionPrefab, exploasiontrans.position, Quaternion.identity);
		}
		if (sm)
		{
			sm.StartExternalSoundPlay(9); 
		}
	}

	public void Reset()
	{
		importantBox.active = true;
		importantBoxCol.enabled = true;
	}
}
