/*
 * Shows a power-up's name in upper case together with particles and spike decorations. Disable
 * hides all of them and clears the label, and Awake starts the indicator hidden.
 */
using System;
using UnityEngine;

public class PUIndicator : MonoBehaviour
{
	public GameObject particles;
	public GameObject[] spikes;
    public tk2dTextMesh puName;

    private DopePickup.Dope currentDope;
	
    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        Disable();
    }

    public void Enable(string puType)
	{
		this.particles.SetActive(true);
		
		foreach(GameObject spike in spikes)
		{
		    spike.SetActive(true);
		}

        puName.text = puType.ToUpper();
        puName.Commit();
		this.puName.active = true;
	}

	public void Disable()
	{
		this.particles.SetActive(false);
		foreach(GameObject spike in spikes)
		{
		    spike.SetActive(false);
		}
		
        puName.text = string.Empty;
        puName.Commit();
		this.puName.active = false;
	}
}
