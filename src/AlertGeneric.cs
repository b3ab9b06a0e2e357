/*
 * Shows an alert banner with two upper-case text lines and an optional power-up icon, and only one
 * alert can play at a time. Game time is nearly frozen while the banner's animation plays at
 * normal real speed. The power-up Show overloads build the icon name and the localized texts from
 * the power-up's type name, then end in Show(title, text), which locks the alert and starts the
 * coroutine. When the coroutine ends it restores the time scale and the music, unlocks, moves the
 * banner off-screen, hides the icon and raises OnComplete.
 */
using UnityEngine;
using System.Collections;

public class AlertGeneric : MonoBehaviour {
    public event CompleteEventHandler OnComplete;  
    
    public tk2dTextMesh GenericAlertText1;
    public tk2dTextMesh GenericAlertText2;
    public GameObject GenericIcon;
    /// <summary>
    /// True from Show until the animation ends; Show calls made meanwhile are dropped.
    /// </summary>
    protected bool locked;
    
    public SoundMachine sm;
    
    private float timeScaleStore;
    
    #region MB
    private void Awake() {
        locked = false;
        GenericIcon.SetActive(false);
        
        GameObject mainCamera = GameObject.Find("MainCamera");
        if(mainCamera) {
            sm = mainCamera.GetComponent("SoundMachine") as SoundMachine;
        }
    }
	#endregion
	
    public void Show(string title, string text) {
        if(locked)
            return;
        locked = true;

        StartCoroutine(PlayAlertAnimation(title, text));
    }

    public void Show(PowerUp.IPowerUp powerUp)
    {
		
        // Drops the first 10 characters, the length of "PowerUp.PU": a type PowerUp.PULead gives
        // Lead, so the text key is 3g_PU_Lead_Title.
        string puIconName = powerUp.GetType().ToString().Remove(0, "PowerUp.PU".Length);
        string title = Localization.LocalizationManager.getLocalizedString("3b_Apply_PU_Title");
		string text = Localization.LocalizationManager.getLocalizedString("3g_PU_" + puIconName + "_Title");
		Show(title, text, powerUp);
    }

    public void Show(string title, string text, PowerUp.IPowerUp powerUp)
    {
        string puIconName = powerUp.GetType().ToString().Remove(0, "PowerUp.PU".Length);
		
        tk2dSlicedSprite iconSprite = GenericIcon.transform.FindChild("Foreground").GetComponent<tk2dSlicedSprite>();
        iconSprite.spriteId = iconSprite.GetSpriteIdByName("PU_Icon_" + puIconName);
		
        GenericIcon.SetActive(true);
		
        Show(title, text);
    }
    
    protected IEnumerator PlayAlertAnimation(string title, string text)
    {		  
		GenericAlertText1.text = title.ToUpper();
        GenericAlertText2.text = text.ToUpper();
        
		GenericAlertText1.Commit();
        GenericAlertText2.Commit();
		
        gameObject.transform.position = new Vector3(0, 1f, -7);
        timeScaleStore = Time.timeScale;
        Time.timeScale = 0.0001f;
        yield return new WaitForEndOfFrame();
		
        if (sm)
        {
            sm.MusicTrack.volume = 0.2f;
            sm.StartExternalSoundPlay(4);
        }
        animation["Baranimation"].speed = 1.0f / Time.timeScale;
        animation.Play("Baranimation");

        // At a scale of 0.0001 the clip speed set above is 10000, so the clip plays at normal real
        // speed; waiting length × 0.0001 scaled seconds likewise lasts the clip's real length.
        yield return new WaitForSeconds(animation["Baranimation"].length * Time.timeScale);        

        Time.timeScale = timeScaleStore;
        if (sm)
        {
            sm.MusicTrack.volume = 1f;
        }
		
        // Unlocked before OnComplete, so a handler can show another alert straight away.
        locked = false;        
        gameObject.transform.position = new Vector3(-1000f, -1000f, -7);
        GenericIcon.SetActive(false);
		
		if(OnComplete != null)
			OnComplete();
	}
}
