/*
 * Shows which dope the player holds. Enable picks the matching icon, turns on the spike
 * decorations and fills a localized name label. Disable, Init and UseDope hide everything and
 * clear the label. Awake runs Init so the indicator starts hidden with no dope.
 */
using System;
using UnityEngine;

public class DopeIndicator : MonoBehaviour
{
	public GameObject[] dopes;
	public GameObject[] spikes;
    public tk2dTextMesh dopeName;
    public tk2dTextMesh tryMe;

    private DopePickup.Dope currentDope;
	
    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        Disable();
        currentDope = DopePickup.Dope.None;
    }

    public void Enable(DopePickup.Dope dope)
	{
        currentDope = dope;

        if(currentDope != DopePickup.Dope.None)
        {
            foreach(GameObject dopeObject in dopes)
            {
                dopeObject.SetActiveRecursively(false);
            }
            // Dope values start at 1 for the first icon, so value n shows dopes[n-1].
            dopes[(int)currentDope-1].SetActiveRecursively(true);

            foreach(GameObject spike in spikes)
            {
                spike.SetActiveRecursively(true);
            }

            // The key is built from the numeric value, e.g. "3b_Doping2" for value 2, with the
            // upper-cased enum name as the second argument.
            dopeName.text = Localization.LocalizationManager.getLocalizedString("3b_Doping" + (int)currentDope, currentDope.ToString().ToUpper());
            dopeName.Commit();
			this.dopeName.active = true;
			this.tryMe.active = true;
        }
	}

	public void Disable()
	{
        foreach(GameObject dopeObject in dopes)
        {
            dopeObject.SetActiveRecursively(false);
		}
		
		foreach(GameObject spike in spikes)
		{
		    spike.SetActiveRecursively(false);
		}

        dopeName.text = string.Empty;
        dopeName.Commit();
		this.dopeName.active = false;
		this.tryMe.active = false;
    }

    public void UseDope()
    {
        Disable();
    }
}
