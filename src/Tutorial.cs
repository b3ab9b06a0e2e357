/*
 * Trigger components for the tutorial track. Reset triggers teleport the player to a reset point
 * and clear the strike count, reward triggers increment it, and the others force a jump or dash,
 * play a go cue or apply a dope effect. Most look up the shared reward Animation, and the
 * TutorialPool on the Game object, at Start. Feedback clips start only when nothing is already
 * playing, except the go cue. Every handler reacts only to colliders tagged Player.
 */
using UnityEngine;

public class TutorialReset : MonoBehaviour {

    public TutorialPool tutpool;
    public Transform resetposition;
    public Animation feedback;

    private void Start()
    {
        // The reward Animation found by name replaces any inspector value; the pool is looked up
        // only when none was assigned.
        feedback = GameObject.Find("reward").GetComponent<Animation>();
        if(tutpool==null)
        {
            tutpool = GameObject.Find("Game").GetComponent<TutorialPool>();
        }

    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.gameObject.transform.position = resetposition.position;
            tutpool.ResetStrikes();

            if (feedback != null && !feedback.isPlaying)
            {
                feedback.Play("trygain");
            }
        }
    }
}

public class TutorialJump : MonoBehaviour {

    public Player playr;

    private void Start()
    {
    }

    /// <summary>
    /// Stay fires on every physics step while the player is inside, so Jump is called repeatedly
    /// rather than once.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            playr.Jump();
            print("TutorialJump");
        }
    }
}
/// <summary>
/// Makes the player dash once per entry into the trigger.
/// </summary>
public class TutorialDash : MonoBehaviour {

    public Player playr;

    private void Start()
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            playr.Dash();
        }
    }
}
public class TutorialReward : MonoBehaviour {

    public Animation feedback;
    public TutorialPool tutpool;

    private void Start()
    {
        feedback = GameObject.Find("reward").GetComponent<Animation>();
        if (tutpool == null)
        {
            tutpool = GameObject.Find("Game").GetComponent<TutorialPool>();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
                    // Each pass adds a strike; the reset triggers set the count back through
                    // ResetStrikes.
                    tutpool.IncrementStrikes();

            if (feedback != null && !feedback.isPlaying)
            {
                feedback.Play("great");
            }
        }
    }

}
public class TutorialGo : MonoBehaviour {
    
    public Animation feedback;
   
    private void Start()
    {
        feedback = GameObject.Find("threestrikes").GetComponent<Animation>();
     
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Unlike the reward clips, the go clip restarts even if it is already playing.
            if (feedback != null)
            {
                feedback.Play("go");
            }
        }
    }
}



public class TutorialBoxReset : MonoBehaviour
{
    public TutorialPool tutpool;
    public Transform resetposition;
    public Animation feedback;
    public BoxScript[] pickupgroupscripts;
    public tk2dSprite[] pickupgraphic;

    private void Start()
    {
        feedback = GameObject.Find("reward").GetComponent<Animation>();
        if (tutpool == null)
        {
            tutpool = GameObject.Find("Game").GetComponent<TutorialPool>();
        }

    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // The segment passes only if every box graphic's renderer is still enabled: a stumble
            // into a box hides it, a hop keeps it.
            bool passed = true;

            // Both arrays are read with the same index, so pickupgroupscripts needs at least as
            // many entries as pickupgraphic. The loop doesn't stop at a failure, so every box is
            // reset for the next try.
            for (int i = 0; i < pickupgraphic.Length; i++)
            {

                if (pickupgraphic[i].renderer.enabled == false)
                {
                    passed = false;
                }
                pickupgroupscripts[i].Reset();

            }

            if (passed == false)
            {
                // On failure the player goes back to resetposition and the strike count is
                // cleared.
                other.gameObject.transform.position = resetposition.position;
                tutpool.ResetStrikes();

                if (feedback != null && !feedback.isPlaying)
                {
                    feedback.Play("trygain");
                }
            }
            else
            {
                tutpool.IncrementStrikes();

                if (feedback != null && !feedback.isPlaying)
                {
                    feedback.Play("great");
                }
            }
        }
    }
}


/// <summary>
/// Works like TutorialBoxReset, but judges the segment by its time pickups.
/// </summary>
public class TutorialTimeReset : MonoBehaviour
{
    public TutorialPool tutpool;
    public Transform resetposition;
    public Animation feedback;
    public TimePickup[] pickupgroup;

    private void Start()
    {
        feedback = GameObject.Find("reward").GetComponent<Animation>();
        if (tutpool == null)
        {
            tutpool = GameObject.Find("Game").GetComponent<TutorialPool>();
        }

    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            bool passed = true;

            // Passes only if no pickup's NewSprite child is still active. Each pickup is reset
            // afterwards whatever the result, so the segment can be retried.
            for (int i = 0; i < pickupgroup.Length; i++)
            {

                if (pickupgroup[i].transform.Find("NewSprite").active==true)
                {
                    passed = false;
                } 
                pickupgroup[i].Reset();

            }

            if (passed == false)
            {
                other.gameObject.transform.position = resetposition.position;
                tutpool.ResetStrikes();

                if (feedback != null && !feedback.isPlaying)
                {
                    feedback.Play("trygain");
                }
            }
            else
            {
                tutpool.IncrementStrikes();

                if (feedback != null && !feedback.isPlaying)
                {
                    feedback.Play("great");
                }
            }
        }
    }
}


/// <summary>
/// Applies a chosen dope in the tutorial. It swaps the player model and run animation to that type,
/// sets the time scale or effect flags and shows the effect banner. It also hides the pickup
/// graphic for three seconds.
/// </summary>
public class TutorialUseDope : MonoBehaviour {

    public GameManager gm;
    public Player pl;
    public GameObject dopeGraphic;
    /// <summary>
    /// Indexes PlayerModels and selects the case below; 0 restores normal speed without showing the
    /// banner.
    /// </summary>
    public int dopetype = 1;
    public Animation DopeEffect;
    public tk2dTextMesh DopeEffectText1;
    public tk2dTextMesh DopeEffectText2;
    // 0 = none
    // 1 = amphetamine
    // 2 = Narkotikum
    // 3 = Anabolika
    // 4 = EPO

    private void Start()
    {

    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {

            // stop current other Dopeeffect

            if (pl.theeffects[0] != null)
            {
                pl.theeffects[0].Play();
            }

            // All five models are hidden before the chosen one is shown, so PlayerModels needs at
            // least five entries and dopetype must be 0 to 4.
            if (pl.PlayerModels[0].active == true)
            {
                pl.PlayerModels[0].SetActiveRecursively(false);
            }

            if (pl.PlayerModels[1].active == true)
            {
                pl.PlayerModels[1].SetActiveRecursively(false);
            }

            if (pl.PlayerModels[2].active == true)
            {
                pl.PlayerModels[2].SetActiveRecursively(false);
            }

            if (pl.PlayerModels[3].active == true)
            {
                pl.PlayerModels[3].SetActiveRecursively(false);
            }

            if (pl.PlayerModels[4].active == true)
            {
                pl.PlayerModels[4].SetActiveRecursively(false);
            }

            pl.PlayerModels[dopetype].SetActiveRecursively(true);
            // mainCharAni is switched to the shown model's Animation, so Run plays on the visible
            // model.
            pl.mainCharAni = pl.PlayerModels[dopetype].GetComponent("Animation") as Animation;
            pl.mainCharAni["Run"].speed = 1f;
            pl.mainCharAni.Play("Run");
            dopeGraphic.SetActiveRecursively(false);

            // Both flags are cleared first, so only the chosen case can leave one set.
            pl.IsOnAnabolika = false;
            pl.IsOnEPO = false;

            switch (dopetype)
            {
                case 0:
                    {
                        Time.timeScale = 1f;
                        break;
                    }
                case 1:
                    {
                        // Types 1 and 2 change the global time scale, speeding the whole game up
                        // to 1.4 or slowing it to 0.6.
                        Time.timeScale = 1.4f;
                        startdopeanim();
                        break;
                    }
                case 2:
                    {
                        Time.timeScale = 0.6f;
                        startdopeanim();
                        break;
                    }
                case 3:
                    {
                        Time.timeScale = 1f;
                        pl.IsOnAnabolika = true;
                        startdopeanim();
                        break;
                    }
                case 4:
                    {
                        Time.timeScale = 1f;
                        pl.IsOnEPO = true;
                        startdopeanim();
                        break;
                    }
            }

            // WaitForSeconds counts scaled time, so at time scale 0.6 the graphic reappears after
            // about 5 real seconds.
            StartCoroutine(Reset(3.0f));

        }
    }

    public void startdopeanim()
    {
        // Moves the banner to a fixed spot. Its two texts come from per-type localization keys,
        // with "---" as the second argument.
        DopeEffect.gameObject.transform.position = new Vector3(0, 1, -7);

        switch (dopetype)
        {
            case 1:
                {
                    DopeEffectText1.text = Localization.LocalizationManager.getLocalizedString("3b_Doping1", "---");
					DopeEffectText1.Commit();
                    DopeEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_AMPHETAMINE_FX", "---");
                    DopeEffectText2.Commit();
                    break;
                }
            case 2:
                {
                    DopeEffectText1.text = Localization.LocalizationManager.getLocalizedString("3b_Doping4", "---");
					DopeEffectText1.Commit();
                    DopeEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_NARCOTIC_FX", "---");
					DopeEffectText2.Commit();
                    break; 
                }
            case 3:
                {
                    DopeEffectText1.text = Localization.LocalizationManager.getLocalizedString("3b_Doping2", "---");
					DopeEffectText1.Commit();
                    DopeEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_ANABOLIKA_FX", "---");
					DopeEffectText2.Commit();
                    break;
                }
            case 4:
                {
                    DopeEffectText1.text = Localization.LocalizationManager.getLocalizedString("3b_Doping3", "---");
					DopeEffectText1.Commit();
                    DopeEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_EPO_FX", "---");
					DopeEffectText2.Commit();
                    break;
                }
        }
        // Dividing by the time scale keeps the banner's real-time length steady: at 1.4 it plays
        // at about 0.71, and at 0.6 at about 1.67.
        DopeEffect["Baranimation"].speed = (1.0f / Time.timeScale);
        DopeEffect.Play("Baranimation");
    }

    System.Collections.IEnumerator Reset(float time)
    {
        yield return new WaitForSeconds(time);
        dopeGraphic.SetActiveRecursively(true);
    }
}
