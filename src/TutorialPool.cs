/*
 * Runs the interactive tutorial as a numbered state machine over states 0 to 26, held in
 * statemachine. While activated, a mouse press advances the explanation states; the ready states
 * 3, 6, 9, 12, 15, 18 and 22 ignore presses and advance only when TriggersendConfirm gets the
 * matching sequence-end trigger name, and state 26 has no way forward. Every change goes through
 * UpdateText, which shows that state's localized text and sets animations, bars, strikes and the
 * game manager's tutoriallock. placeNextPart lays pool elements end to end along x, choosing each
 * from sequence and two cycling counters, and ResetTutorial returns everything to state 0.
 */
using UnityEngine;
using Localization;

public class TutorialPool : MonoBehaviour {

	/// <summary>
	/// Every placed element sits at this y; x starts at the initial offset and grows by each placed
	/// element's width.
	/// </summary>
	private const float ELEMENT_Y_OFFSET = -45;
	private const float INITIAL_ELEMENT_X_OFFSET = 45;

	public bool activated = false;
	public GameManager gm;
	/// <summary>
	/// tutpool and tutpoolwidths are parallel: the width at an index belongs to the element at the
	/// same index.
	/// </summary>
	public Transform[] tutpool;
	public float[] tutpoolwidths;
	public NextStepTrigger buildingStartTrigger;
	/// <summary>
	/// theswitcher cycles 0 to 3 and picks among the first four elements while sequence is 0;
	/// theswitcher2 alternates 0 and 1 for the two elements used while sequence is 8.
	/// </summary>
	public int theswitcher = 0;
	public int theswitcher2 = 0;
	/// <summary>
	/// Read by placeNextPart to choose the next element; values 1 to 7 are used once and then reset
	/// to 0, while 8 stays.
	/// </summary>
	public int sequence = 0; 
	public int statemachine = 0;
	public tk2dTextMesh greattext;
	public tk2dTextMesh trytext;
	public tk2dTextMesh Thetext;
	public Animation explenations;
	public Animation continuer;
	public Animation ready;
	public GameObject EndButton;
	int itemnumber = 0;

	int visibleElements = 3;
	private float nextElementPosition = INITIAL_ELEMENT_X_OFFSET;

	public Renderer[] dashbar;
	public Renderer[] timebar;
	public Renderer[] strikebacks;
	public Renderer[] strikepoints;
	public int strikes = 0;
	
	/// <summary>
	/// Shows state 0's text and settings, then fills the success and failure labels only if they
	/// are assigned.
	/// </summary>
	void Start(){
		UpdateText();
		if (greattext){
			greattext.text = Localization.LocalizationManager.getLocalizedString("ITutorial_Good", "---");
			greattext.Commit();
		}
		if (trytext){
			trytext.text = Localization.LocalizationManager.getLocalizedString("ITutorial_Bad", "---");
			trytext.Commit();
		}
	}
	
	void Update(){

		if (activated){
			if(Input.GetKeyDown(KeyCode.Mouse0))
			{
				// Remembered so UpdateText runs only when the press actually changed the state.
				int previousState = statemachine;
				switch (statemachine)
				{
				case 0:
					statemachine ++;
					break;
				case 1:
					statemachine ++;
					break;
				// Presses that enter the ready states set sequence 1 to 7, and the press in state
				// 23 sets 8, so placeNextPart picks that lesson's element next.
				case 2:
					sequence = 1;
					statemachine ++;
					break; 
				case 4:
					statemachine ++;
					break;
				case 5:
					sequence = 2;
					statemachine ++;
					break;
				case 7:
					statemachine ++;
					break;
				case 8:
					sequence = 3;
					statemachine ++;
					break;
				case 10:
					statemachine ++;
					break;
				case 11:
					sequence = 4;
					statemachine ++;
					break;
				case 13:
					statemachine ++;
					break;
				case 14:
					sequence = 5;
					statemachine ++;
					break;
				case 16:
					statemachine ++;
					break;
				case 17:
					sequence = 6;
					statemachine ++;
					break;
				case 19:
					statemachine ++;
					break;
				case 20:
					statemachine ++;
					break;
				case 21:
					sequence = 7;
					statemachine ++;
					break;
				case 23:
					sequence = 8;
					statemachine ++;
					break;
				case 24:
					statemachine ++;
					break;
				case 25:
					statemachine ++;
					break;
				default:
					break;
				}

				if (previousState != statemachine){
					UpdateText();
				}
			}
		}
	}
	
	public void UpdateText()
	{
			// The key doubles as the fallback text, so a state without a translation shows its
			// key.
			string localizationKey = "ITutorial_" + statemachine.ToString();
			Thetext.text = Localization.LocalizationManager.getLocalizedString(localizationKey, localizationKey);
			Thetext.Commit();

		
		// Explanation states set tutoriallock to 0; ready states set 1, 2 or 3 depending on the
		// lesson.
		switch (statemachine)
		{
		case 0:
			EndButton.SetActiveRecursively(false);
			explenations.Play("nothing");
			continuer.Play("blinking");
		
			gm.tutoriallock = 0;
			// State 0 starts with both bars and all strike markers hidden.
			EnableBars(false,false);
			strikes = 0;
			ShowStrikes(false,strikes);
			
			
			
			break;
		case 1:
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			break;
		case 2:
			explenations.Play("jumpbasic");
			continuer.Play("blinking");
			gm.tutoriallock = 0;

			
			break;
		case 3:
			continuer.Play("nothing");
			gm.tutoriallock = 1;
			strikes = 0;
			ready.Play("ready");
			break;
		case 4:
			explenations.Play("nothing");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			ready.Play("end");
			break;
		case 5:
			explenations.Play("jumplong");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			
			break;
		case 6:
			continuer.Play("nothing");
			gm.tutoriallock = 1;
			strikes = 0;
			ready.Play("ready");
			break;
		case 7:
			explenations.Play("nothing");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			ready.Play("end");
			break;
		case 8:
			explenations.Play("jumpshort");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			
			break;
		case 9:
			continuer.Play("nothing");
			gm.tutoriallock = 1;
			strikes = 0;
			ready.Play("ready");
			break;
		case 10:
			explenations.Play("nothing");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			ready.Play("end");
			break;
		case 11:
			explenations.Play("jumphop");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			
			break;
		case 12:
			continuer.Play("nothing");
			gm.tutoriallock = 1;
			strikes = 0;
			ready.Play("ready");
			break;
		case 13:
			explenations.Play("nothing");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			ready.Play("end");
			break;
		case 14:
			explenations.Play("slide");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			
			break;
		case 15:
			continuer.Play("nothing");
			gm.tutoriallock = 2;
			strikes = 0;
			ready.Play("ready");
			break;
		case 16:
			explenations.Play("nothing");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			ready.Play("end");
			break;
		case 17:
			explenations.Play("dash");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			strikes = 0;
			
			break;
		case 18:
			continuer.Play("nothing");
			gm.tutoriallock = 3;
			strikes = 0;
			ready.Play("ready");
			break;
		case 19:
			explenations.Play("nothing");
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			// From state 19 the dash bar is shown; state 20 adds the time bar, which also enables
			// the game manager's tutorial timebar, and state 23 hides both.
			EnableBars(false,true);
			strikes = 0;
			ready.Play("end");
			break;
		case 20:
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			EnableBars(true,true);
			break;
		case 21:
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			break;
		case 22:
			continuer.Play("nothing");
			gm.tutoriallock = 3;
			strikes = 0;
			ready.Play("ready");
			break;
		case 23:
			continuer.Play("blinking");
			EnableBars(false,false);
			gm.tutoriallock = 0;
			strikes = 0;
			ready.Play("end");
			break;
		case 24:
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			break;
		case 25:
			continuer.Play("blinking");
			gm.tutoriallock = 0;
			break;
		case 26:
			// The end button appears only in the final state; state 0 and ResetTutorial hide it
			// again.
			EndButton.SetActiveRecursively(true);
			continuer.Play("nothing");
			gm.tutoriallock = 0;
			break;
		default:
			break;
		}
	}
	
	public void placeNextPart(string triggername){
		int currentSequence = this.sequence;
		
		int nextindex = 0; 
		Transform nextElement;
		
		// Sequence 0 takes tutpool[theswitcher], cycling indices 0 to 3; sequences 1 to 7 take
		// tutpool[sequence + 3] and drop back to 0; sequence 8 alternates between indices 11 and
		// 12. Example: sequence 2 places index 5.
		if (currentSequence == 0){
			nextindex = currentSequence + theswitcher ;
			nextElement = tutpool[nextindex];
		} else if (sequence != 8){
			nextindex = currentSequence + 3;
			nextElement = tutpool[nextindex];
			sequence = 0;
		} else {
			nextindex = currentSequence + 3 + theswitcher2;
			nextElement = tutpool[nextindex];
		}
		
		Building building = nextElement.GetComponentInChildren<Building>();
		
		// Places the element at the running x, then moves x on by its width: from the start of 45,
		// a first element 60 wide sends the next one to 105.
		nextElement.position = new Vector3(nextElementPosition,ELEMENT_Y_OFFSET,0);
		nextElementPosition += tutpoolwidths[nextindex];
		
		// Each reuse of a pooled element calls Reactivate on the trigger of its child named
		// NextStep; an element without that child throws here.
		GameObject nextStep = nextElement.FindChild("NextStep").gameObject;
		NextStepTrigger nextStepTrigger = nextStep.GetComponent("NextStepTrigger") as NextStepTrigger;
		nextStepTrigger.Reactivate();
		
		if (theswitcher < 3){
			theswitcher ++;
		} else {
			theswitcher = 0;
		}
		
		if (theswitcher2 < 1){
			theswitcher2 ++;
		} else {
			theswitcher2 = 0;
		}
		
		itemnumber ++;
		
		// Every placement also reports its trigger name, so a ready state advances as soon as the
		// matching sequence-end name arrives.
		TriggersendConfirm(triggername);
	}
	
	public void TriggersendConfirm(string triggername){
		int previousState = statemachine;
		// Only the seven ready states react, each to one name; any other name or state leaves
		// statemachine unchanged and UpdateText is skipped.
		switch (statemachine)
		{
		case 3:
			if(triggername == "SequenceOneEnd"){
				statemachine ++;
			}
			break;
		case 6:
			if(triggername == "SequenceTwoEnd"){
				statemachine ++;
			}
			break;
		case 9:
			if(triggername == "SequenceThreeEnd"){
				statemachine ++;
			}
			break;
		case 12:
			if(triggername == "SequenceFourEnd"){
				statemachine ++;
			}
			break;
		case 15:
			if(triggername == "SequenceFiveEnd"){
				statemachine ++;
			}
			break;
		case 18:
			if(triggername == "SequenceSixEnd"){
				statemachine ++;
			}	
			break;
		case 22:
			if(triggername == "SequenceSevenEnd"){
				statemachine ++;
			}	
			break;
		default:
			break;
		}
		if (previousState != statemachine){
			UpdateText();
		}
	}
	
	public void EnableBars(bool showTimeBar, bool showDashBar){
		for (int i = 0; i < timebar.Length; i++) {
			timebar[i].enabled = showTimeBar;
		}
		
		for (int i = 0; i < dashbar.Length; i++) {
			dashbar[i].enabled = showDashBar;
		}

		// Showing the time bar also calls the game manager's EnableTutorialTimebar; hiding it
		// calls nothing there.
		if (showTimeBar) {
			gm.EnableTutorialTimebar();
		}
	}
	
	/// <summary>
	/// Lights the first amount strike points and hides the rest. Hiding turns off the backgrounds
	/// as well.
	/// </summary>
	public void ShowStrikes(bool showing, int amount){
		if (showing){
			for (int i = 0; i < strikebacks.Length; i++) {
				strikebacks[i].enabled = true;
			}
			
			for (int i = 0; i < strikepoints.Length; i++) {
				if (amount > i){
					strikepoints[i].enabled = true;
				}else{
					strikepoints[i].enabled = false;
				}
			}
			
		}else{
			for (int i = 0; i < strikebacks.Length; i++) {
				strikebacks[i].enabled = false;
			}
			
			for (int i = 0; i < strikepoints.Length; i++) {
				strikepoints[i].enabled = false;
			}
		}
	}
	
	public void IncrementStrikes(){
		// Capped at 3, so a fourth call still shows three lit points.
		if (strikes < 3){
			strikes ++;
		}

		ShowStrikes(true, strikes);
		
	}
	
	public void ResetStrikes(){
		strikes = 0;
		ShowStrikes(true, strikes);
	}
	
	public void ResetTutorial(){
		// Clearing activated first stops mouse presses from advancing states while the reset runs.
		activated = false;
		
		//Set the GM
		gm.GameOver();

		EnableBars(false,false);
		
		
		//Reset strikes
		strikes = 0;
		ShowStrikes(false,strikes);
		
		//Reset Private Values
		theswitcher = 0;
		statemachine = 0;
		sequence = 0;
		nextElementPosition = INITIAL_ELEMENT_X_OFFSET;

		gm.tutoriallock = 3;
		continuer.Play("nothing");
		explenations.Play("nothing");
		ready.Play("end");
		EndButton.SetActiveRecursively(false);
		if(GameObject.Find("Player")){
			Transform player = GameObject.Find("Player").transform;
			player.localPosition = new Vector3(1.5196f,12.3496f,0);
			GameObject.Find("Player").GetComponent<Player>().SetStartPosition();
		}
		
		for (int i = 0; i < tutpool.Length; i++) {
			// Parks every pool element out at x = -1000, keeping its y and z, before placement
			// starts again from the initial offset.
			tutpool[i].position = new Vector3(-1000f,tutpool[i].position.y,tutpool[i].position.z);
		}
	
		Player playerstatusobject = GameObject.Find("Player").GetComponent<Player>();
		Time.timeScale = 1;
		// Hides all five player models, then shows model 0 alone, clears both status flags and
		// restarts its Start animation at normal speed.
		if(playerstatusobject.PlayerModels[0].active)
		{
			playerstatusobject.PlayerModels[0].SetActiveRecursively(false);
		}
		 if(playerstatusobject.PlayerModels[1].active)
		{
			playerstatusobject.PlayerModels[1].SetActiveRecursively(false);
		}
		
		if(playerstatusobject.PlayerModels[2].active)
		{
			playerstatusobject.PlayerModels[2].SetActiveRecursively(false);
		}
		
		if(playerstatusobject.PlayerModels[3].active)
		{
			playerstatusobject.PlayerModels[3].SetActiveRecursively(false);
		}
		
		if(playerstatusobject.PlayerModels[4].active)
		{
			playerstatusobject.PlayerModels[4].SetActiveRecursively(false);
		}
		playerstatusobject.PlayerModels[0].SetActiveRecursively(true);
		playerstatusobject.IsOnEPO = false;
		playerstatusobject.IsOnAnabolika = false;
		playerstatusobject.mainCharAni = playerstatusobject.PlayerModels[0].GetComponent("Animation") as Animation;
		playerstatusobject.mainCharAni["Start"].speed = 1f;
		playerstatusobject.mainCharAni.Play("Start");
		UI.Instance.ShowScreen(UI.Screens.Main);
	}
	
    /// <summary>
    /// Parameterless entry point that only forwards to ResetTutorial.
    /// </summary>
    public void TK2D_ResetTutorial()
	{
		ResetTutorial();
	}
}
