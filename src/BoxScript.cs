/*
 * Drives a hurdle box that the player can trip on. Touching it hides the box, shows an explosion,
 * reports a failed hop to the parent Obstacle and turns off collision. Reset and ClearTrack switch
 * the box collider, sprite and sibling Boxtrigger on or off together.
 */
using UnityEngine;

public class BoxScript : MonoBehaviour
{
	public ParticleSystem explode;
	public tk2dSprite box;
	
	private Obstacle obstacle;
	private Collider boxTrigger;
	private SoundMachine sm;
	private Transform explosiontrans;
	public GameObject exploasionPrefab;

	private void Awake()
	{
		obstacle = transform.parent.GetComponent<Obstacle>();
		boxTrigger = transform.parent.Find("Boxtrigger").GetComponent<BoxCollider>();
		sm = GameObject.Find("MainCamera").GetComponent("SoundMachine") as SoundMachine;
		explosiontrans = explode.transform;
		// The saved transform outlives the destroyed particle component, so once explode reads as
		// null StumbleAndFall spawns the prefab at that position instead.
		Destroy(explode);
		Destroy(explosiontrans.Find("Particle System").gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Player")
		{
			
			StumbleAndFall();
			boxTrigger.enabled = false;
		}
	}

	void StumbleAndFall()
	{
		box.renderer.enabled = false;
		if (explode)
		{
			explode.Play();
		}
		else
		{
			Instantiate(exploasionPrefab, explosiontrans.position, Quaternion.identity);
		}
		obstacle.HopFail();
		collider.enabled = false;
		if (sm)
		{
			sm.StartExternalSoundPlay(9);
		}
	}

	public void Hop()
	{
		// Only the box's own collider is turned off; the sprite and sibling trigger stay on.
		if (collider.enabled)
		{
			collider.enabled = false;
		}
	}

	public void Reset()
	{
		collider.enabled = true;
		box.renderer.enabled = true;
		boxTrigger.enabled = true;
	}

	public void ClearTrack()
	{
		collider.enabled = false;
		box.renderer.enabled = false;
		boxTrigger.enabled = false;
	}

	public bool IsBoxVisibleToCam
	{
		get { return box.renderer.isVisible; }
	}
}
