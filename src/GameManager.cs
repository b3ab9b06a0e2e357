/*
 * Runs one play session in one of three modes (main game, training, tutorial) by keeping a
 * GenericGame subclass in _game and forwarding lifecycle calls and pickups to it. A Start*Game
 * method sets the mode, the dash refill time and the background theme. The private StartGame then
 * resets the player and the pool and, depending on the chosen power-up, starts the run at once or
 * through a power-up sequence. Update turns the first touch into a jump, slide or dash each frame
 * and refills the dash bar. Several effects nearly freeze the world by setting Time.timeScale to
 * 0.0001 and speeding their animations up by the inverse, so the animations still run in real
 * time.
 */
using UnityEngine;
using System.Collections;
using PowerUp;

public class GameManager : MonoBehaviour
{
    public enum Type { Game, Training, Tutorial } ;
    /// <summary>
    /// Training speedup adds 0.005 to Time.timeScale every 2 seconds, so after 20 steps the scale
    /// is 1.1.
    /// </summary>
    private const float SPEEDUP_TIMESTEP = 2f;
    private const float SPEEDUP_INCREMENT = 0.005f;
    /// <summary>
    /// Full width of the dash bar; UpdateDashBar scales the filled width between 0 and this.
    /// </summary>
    private const int DASHBAR_MAX_X = 34;

    private Type _gameType;
    /// <summary>
    /// Set in Awake; the static Instance property returns whichever manager woke last.
    /// </summary>
    private static GameManager _instance;

    public Renderer[] Backgrounds1  = new Renderer[3];
    public Renderer[] Backgrounds2  = new Renderer[3];
    public Renderer[] Backgrounds3  = new Renderer[3];
    public Renderer Background4;
    public Renderer[] TwoSuns       = new Renderer[2];

    public Texture2D[] dayTextures   = new Texture2D[4];
    public Texture2D[] dawnTextures  = new Texture2D[4];
    public Texture2D[] trainingTextures = new Texture2D[4];

    public SoundMachine sm;   

    public Animation DopeEffect;
    public tk2dTextMesh DopeEffectText1;
    public tk2dTextMesh DopeEffectText2;
    public Animation HighEffect;
    public tk2dTextMesh HighEffectText1;
    public tk2dTextMesh HighEffectText2;

    private AlertGeneric interceptionAlert;
    public BackgroundLayers[] backgroundLayers = new BackgroundLayers[3];
    private bool startingtutorial = false;
    public NextStepTrigger startingtrigger;
    public Transform highscoreTrackMarker;
    public Transform puTopLevelBridge;

    private GenericGame _game;
    private Player player;
    private Transform playerTransform;
    private tk2dSlicedSprite dashBar;
    /// <summary>
    /// Seconds since the last dash, grown each running frame; CanDash is true once it reaches
    /// _dashRefillTime.
    /// </summary>
    private float   dashRefillTimer = 0f;
    private float _dashRefillTime;
    private ObjectPool pool;

    protected bool isGameOver;
	protected bool _isGameRunning;
    /// <summary>
    /// Player x at run start, as returned by player.Reset; Distance subtracts it, so a run starts
    /// at zero.
    /// </summary>
    private float _playerXOffset;
	
    /// <summary>
    /// Gates touch actions: a tap needs at least 1, a down swipe 2 and a right swipe 3. Main and
    /// training runs set 3. The tutorial starts at 0, and there CanDash also requires 3.
    /// </summary>
    public int tutoriallock = 3;
	
	private IPowerUp _powerup;
	private bool puClearTrackActive;
	public GameObject pauseButtonGO;
	
	private TrailRenderer puTrail;
	
	private bool puAutoDashBoostActive;
	

    private bool _isPaused;
	/// <summary>
	/// Scale saved by Pause and put back by Resume, which then sets this to 1.
	/// </summary>
	private float timeScaleOnPause;
	
    /// <summary>
    /// False after a fast swipe has been handled, so the rest of that touch is ignored until it
    /// ends or is cancelled.
    /// </summary>
    private bool touchisready = true;
    /// <summary>
    /// Marks that the current touch should be acted on this frame; isSwipe then picks between the
    /// swipe and tap handling.
    /// </summary>
    private bool evalTouchNow = false;
    private bool isSwipe = false;
    private bool isanipad;
    private Vector2 swipeStart; 
	
    #region MONOBEHAVIOURS

    void Awake() {
        _instance = this;
		
		GameObject mainCamera = GameObject.Find("MainCamera");
        if(mainCamera) {
            sm = mainCamera.GetComponent("SoundMachine") as SoundMachine;
        }
        // Found by name; power-up and highscore alerts all use this one instance, so its
        // OnComplete handlers are shared.
        interceptionAlert = GameObject.Find("Alert_Generic").GetComponent<AlertGeneric>();        
    }
	
	void OnEnable () {		
		// Player references are read again on each enable and cleared on disable, so they are only
		// valid while the manager is active.
		player = transform.Find("Player").GetComponent<Player>();
        playerTransform = transform.Find("Player").transform;
		
		pool = gameObject.GetComponent<ObjectPool>();
		
		isSwipe = false;
		evalTouchNow = false;
	}
	
	void OnDisable () {
		player = null;
		playerTransform = null;
	}
	
	void Update() {					
		// Game logic, input and the dash timer run only while a run is active and not over;
		// GameOver and a main-game Restart clear the running flag.
		if(!isGameOver && _isGameRunning) {            
			_game.OnUpdate();
					
			if( Input.touchCount >= 1 ) {
                // Only the first touch is read; further fingers are ignored.
                Touch touch = Input.touches[0];

                switch( touch.phase ) {
                    // A new touch records its start point for the later swipe direction, unless a
                    // fast swipe is still blocking.
                    case TouchPhase.Began:
                        if(touchisready){						
    						isSwipe = false;						
    						evalTouchNow = false;							
    						swipeStart = touch.position;
    					}
                        break;

                    // A finger held still counts as a tap in that frame.
                    case TouchPhase.Stationary:
						if(touchisready){	
							isSwipe = false;
							
							evalTouchNow = true;
						}
                        break;

                    case TouchPhase.Moved:
						if(touchisready){	
							// Speed in pixels per second from this frame's move. On a
							// 1024-pixel-wide screen the swipe threshold is 1.5625 × 1024 = 1600
							// px/s, or 1120 with the 0.7 factor.
							Vector2 speed = touch.deltaPosition / touch.deltaTime;
                            float dirMagnitude = speed.magnitude;                        	
							float swipeSpeed = 1.5625f * Screen.width;
							if(isanipad){
								swipeSpeed *= 0.7f;
							}
							isSwipe = dirMagnitude > swipeSpeed;
                        	
							// A fast move is handled as a swipe at once and then blocks the touch.
							// A move under 20% of the threshold is handled as a tap. Speeds in
							// between wait for a later phase.
							if(dirMagnitude > swipeSpeed) {													
								touchisready = false;
								evalTouchNow = true;
							}
							else if(dirMagnitude < swipeSpeed * 0.2f){
								evalTouchNow = true;
							}
							
						}
						
						break;

					case TouchPhase.Canceled:
					// On release, a touch not yet handled is evaluated with its last isSwipe
					// value, so a medium-speed move ends as a tap; touchisready is always rearmed
					// for the next touch.
					case TouchPhase.Ended:						
						
						if(touchisready) { 
							evalTouchNow = true;
                        }
						
						touchisready = true;
						break;
				}
				
				if(evalTouchNow) {
					if(!isSwipe && tutoriallock >= 1) {
	                    float tapX = Input.touches[0].position.x / Screen.width;
	                    float tapY = Input.touches[0].position.y / Screen.height;
	                    // aspectCorrection rescales the corner tap zones by aspect ratio relative to 3:2. At
	                    // 16:9 it is about 1.185.
	                    float aspectCorrection = 0.6666f * (Screen.width*1f / (Screen.height*1f));
	                    // In the main game a tap in the top-right zone does nothing, and one in
	                    // the bottom-left zone jumps only when no dope is stored. At 16:9 the
	                    // right zone starts at x ≈ 0.83 / 1.185 ≈ 0.70 and the left zone ends at x
	                    // ≈ 0.2 × 1.185 ≈ 0.237, as fractions of the screen.
	                    if(_gameType == Type.Game) {
	                        if(tapX > 0.83f / aspectCorrection && tapY > 0.76f) {
	                            //do nothing
	                        } else if(tapX < 0.2f * aspectCorrection && tapY < 0.2f) {                    
	                            if((_game as Game).HasDopeStored == false) {
	                                player.Jump();
	                            }
	                        } else {
	                            player.Jump();
	                        }
	                    } else {
	                        player.Jump();
	                    }
	                } else {
						// Swipes go by the larger axis of the move from the touch start: rightward
						// dashes, downward slides, and left or up swipes do nothing.
						Vector2 swipe = touch.position - swipeStart;
	                    if(Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y)) {
	                        if(swipe.x > 0) {
	                            if(tutoriallock >= 3) {
	                                player.Dash();
	                            }
	                        }
	                    } else {
	                        if(swipe.y < 0) {
	                            if(tutoriallock >= 2) {
	                                player.Slide();
	                            }
	                        }
	                    }
	                }
					// Both flags are cleared so the same touch is not acted on again next frame
					// unless a new phase sets them.
					evalTouchNow = false;
					isSwipe = false;
				}				
	        }
            
            // The timer keeps growing past the refill time; UpdateDashBar clamps it for display.
            dashRefillTimer += Time.deltaTime;
            UpdateDashBar();
            
            // The auto dash boost is armed at start and fires once, when the distance first
            // exceeds the trigger.
            if(puAutoDashBoostActive) {
                if(Distance > PUSettings.AUTO_DASH_BOOST_TRIGGER) {
                    puAutoDashBoostActive = false;
                    ApplyPUAutoDashBoost();
                }
            }
		}
	}
	
    #endregion
	
	
	/// <summary>
	/// Reactivates the whole hierarchy and resets the player without starting a run; Restart uses
	/// it before showing the power-up selector.
	/// </summary>
	public void Prepare() {
        gameObject.SetActiveRecursively(true); 				

        player.Reset(true);
    }

    public void StartGame(tk2dTextMesh[] distanceChars, tk2dSlicedSprite timeBar, tk2dSlicedSprite dashBar, GameObject dopeButtonGO, DopeIndicator dopeIndicator) {
        // Stamina from the saved attributes sets how fast the dash bar refills.
        Attributes attributes = Settings.Instance.LoadAttributes();
		tutoriallock = 3;
        UpdateDashRefillTime(attributes.Stamina);
        ResetDashBar();
		// Parks the bridge far below the track until the bridge power-up places it.
		puTopLevelBridge.position = new Vector3(0f, -1000f, -0.4f);
        puAutoDashBoostActive = false;
		
        _gameType = Type.Game;
        _game = new Game(this, player, distanceChars, timeBar, dopeButtonGO, dopeIndicator);
        this.dashBar = dashBar;
		
		// The selected power-up decides in StartGame whether the run begins at once.
		_powerup = PUManager.Instance.GetSelectedPU();
        SwitchToDay();
		
        StartGame();
    }
    
	/// <summary>
	/// Training uses the dawn theme and starts the repeating speedup after the run has begun.
	/// </summary>
	public void StartTrainingGame(tk2dTextMesh[] collectiblesText, tk2dSlicedSprite dashBar) {
        Attributes attributes = Settings.Instance.LoadAttributes();
		tutoriallock = 3;
        UpdateDashRefillTime(attributes.Stamina);
        ResetDashBar();
        
        _gameType = Type.Training;
        _game = new TrainingGame(this, player, collectiblesText);
        this.dashBar = dashBar;
        
        SwitchToDawn();
		
		StartGame();
        StartTrainingSpeedup();
    }

    public void StartTutorialGame(tk2dSlicedSprite timeBar, tk2dSlicedSprite dashBar) {
        // The tutorial uses default attributes rather than saved ones and starts with every touch
        // action locked.
        Attributes attributes = new Attributes();        
		tutoriallock = 0;
        UpdateDashRefillTime(attributes.Stamina);
        ResetDashBar();

        _gameType = Type.Tutorial;
        _game = new TutorialGame(this, player,timeBar);
        this.dashBar = dashBar;
        
		SwitchToTutorial();
		
        StartGame();
    }

    /// <summary>
    /// Sets a near-zero scale, not 0, and keeps the old scale; training speedup is stopped here and
    /// restarted by Resume.
    /// </summary>
    public virtual void  Pause()
    {
        if (_gameType == Type.Training)
        {
            StopTrainingSpeedup();
        }
		
		timeScaleOnPause = Time.timeScale;
        Time.timeScale = 0.0001f;
        
        _isPaused = true;
    }
	
	public virtual void	 Resume()
	{
        if (_gameType == Type.Training)
        {
            StartTrainingSpeedup();
        }
		
		// Restoring the saved scale keeps any training speedup already reached.
		Time.timeScale = timeScaleOnPause;
		timeScaleOnPause = 1f;
		
        _isPaused = false;
	}

    public virtual void  Restart()
    {
        // The power-up is cleared on both paths, so StartGame's power-up branch sees null unless
        // one is selected again.
        ResetPowerup();
		
        if (_gameType == Type.Game)
        {
            // In the main game a restart goes back to the power-up selector instead of starting at
            // once; the run ends here so its clock does not go on behind the selector.
            _isGameRunning = false;
            UI.Instance.ShowScreen(UI.Screens.PUSelector);
            Prepare();
        }
		else
        {
            StartGame();
        }
    }
    
    public void DestroyGame()
	{        
    	// Does nothing when already inactive. Resuming first brings back the scale saved by Pause
    	// before the objects are switched off.
    	if (gameObject.active)
    	{
			if(_isPaused)
				Resume();
				
            // The day theme also moves the player back to its start height.
            SwitchToDay();
			
            gameObject.SetActiveRecursively(false);

            if (_game != null)
                _game.DestroyGame();
            
            ResetPowerup();
		}
	}

    public void GameOver()
    {
        isGameOver = true;
        _isGameRunning = false;
		ResetPowerup();
        
        // Forced to 1 here, ending any freeze or training speedup.
        Time.timeScale = 1f;
		
        float distance = 0f;

        // Tutorial runs report zero distance.
        if (_gameType != Type.Tutorial)
        {
           distance = playerTransform.position.x - _playerXOffset;
        }
        if (_gameType == Type.Training)
        {
           StopTrainingSpeedup();
        }
        
        _game.GameOver(distance);

        // Only the main game passes whether dope was used.
        if (_gameType == Type.Game)
            player.GameOver((_game as Game).HasDoped);
        else if (_gameType == Type.Training)
            player.GameOver(false);
        else if (_gameType == Type.Tutorial)
        {
            player.GameOver(false);
            SwitchToDay();
        }        
    }

    public void Dash(bool isOnEPO = false) {
        // An EPO dash leaves the bar full so the next dash is ready at once; a normal dash empties
        // it.
        if(isOnEPO) {            
            dashRefillTimer = _dashRefillTime;
        } else {            
            dashRefillTimer = 0f;
        }
    }

    public void  UpdateDashRefillTime(float stamina) {
        // Stamina 9 gives 2.5 seconds, and each point lower adds 0.417, so stamina 0 gives 2.5 + 9
        // × 0.417 ≈ 6.25 seconds.
        _dashRefillTime = 2.5f + (9f - stamina) * 0.417f;
    }
    
    public void ResetBackgroundLayersPosition() {
        foreach(BackgroundLayers bg in backgroundLayers) {
            bg.Reset();
        }
    }
	
    public void EnableTutorialTimebar() {
        if(_gameType == Type.Tutorial) {
            (_game as TutorialGame).EnableTutorialTimebar();
        }
    }
	
    /// <summary>
    /// The caller does the mode setup. This resets shared state, places the player, resets the
    /// pool, and then either starts the game and player or hands over to a power-up sequence.
    /// </summary>
    private void StartGame() {
        gameObject.SetActiveRecursively(true);
        // Clears any freeze or speedup left from a previous run.
        Time.timeScale = 1f;
		
        _game.PrepareGame();
        
        dashRefillTimer = _dashRefillTime;
        isGameOver = false;
        _isGameRunning = true;
        _isPaused = false;
        
        // player.Reset returns the start x that Distance is measured from for this run.
        _playerXOffset = player.Reset(true);
        UpdateDashBar();
		
        // The tutorial places the player lower; after the pool reset, the tutorial pool is
        // activated and asked to place its next part.
        if( _gameType == Type.Tutorial ) {
            startingtrigger.isTutorialtrigger = true;
            if(GameObject.Find("Player")) {
                playerTransform = GameObject.Find("Player").transform;
                playerTransform.localPosition = new Vector3(1.5196f,2.9496f,0);
                GameObject.Find("Player").GetComponent<Player>().SetStartPosition();
            }
            pool.Reset();
            gameObject.GetComponent<TutorialPool>().activated = true; 
            gameObject.GetComponent<TutorialPool>().placeNextPart("bla");
			
		   	print("Tutorialstart");
        }
        else {
            startingtrigger.isTutorialtrigger = false;
			
            if(GameObject.Find("Player")) {
                playerTransform = GameObject.Find("Player").transform;
                playerTransform.localPosition = new Vector3(1.5196f,12.3496f,0);              
				GameObject.Find("Player").GetComponent<Player>().SetStartPosition();
            }
            pool.Reset();
        }
		
        // With no power-up or a consumable one, the run starts now, and consumables are used later
        // through PowerUpConsume. Non-consumables go through PowerUpAutoConsume, which starts the
        // game itself.
        if(_gameType == Type.Tutorial) {
			player.StartGame(true);
		} else {
			if(_powerup == null) {
	            _game.StartGame();                      
	            player.StartGame(true);
			} else {
				if(_powerup.IsConsumable) {
					_game.StartGame();                      
	            	player.StartGame(true);
				} else {
					PowerUpAutoConsume();
				}
			}
		}		
    }

    private void ResetDashBar()
    {
        dashRefillTimer = _dashRefillTime;
    }

    private void UpdateDashBar()
    {
        // Example: with a 2.5 s refill and 1.25 s elapsed, the bar is round(0.5 × 34) = 17 wide;
        // the height stays 34.
        dashBar.dimensions = new Vector2(
            Mathf.Round(Mathf.Min(dashRefillTimer, _dashRefillTime) / _dashRefillTime * DASHBAR_MAX_X), DASHBAR_MAX_X);
    }

    #region "Training Speedup"

    private void  StartTrainingSpeedup()
    {
        // First call after one timestep and then every timestep; Invoke timing follows scaled
        // time.
        InvokeRepeating("OnTrainingSpeedup", SPEEDUP_TIMESTEP, SPEEDUP_TIMESTEP);
    }

    private void  OnTrainingSpeedup()
    {
        Time.timeScale += SPEEDUP_INCREMENT;
    }

    private void  StopTrainingSpeedup()
    {
        // Cancels by method name, so every pending speedup call on this component stops.
        CancelInvoke("OnTrainingSpeedup");
    }

    #endregion

    public void SetEPOFlag(bool val = true)
    {
        // The flag only reaches the main game; in other modes the call does nothing.
        if (_gameType == Type.Game)
        {
            (_game as Game).SetEPOFlag(val);
        }
    }

    public void SetAnabolikaFlag(bool val = true)
    {
        if (_gameType == Type.Game)
        {
            (_game as Game).SetAnabolikaFlag(val);
        }
    }

    /// <summary>
    /// Each theme sets the three renderer groups to texture slots 0, 1 and 2 and the single
    /// background to slot 3, chooses which sun renderer is on, and resets the player's local
    /// position.
    /// </summary>
    public void  SwitchToDay() {
        for (int i = 0; i < Backgrounds1.Length; ++i)
        {
            Backgrounds1[i].material.mainTexture = dayTextures[0];
        }

        for (int i = 0; i < Backgrounds2.Length; ++i)
        {
            Backgrounds2[i].material.mainTexture = dayTextures[1];
        }

        for (int i = 0; i < Backgrounds3.Length; ++i)
        {
            Backgrounds3[i].material.mainTexture = dayTextures[2];
        }

        TwoSuns[0].enabled = true;
        TwoSuns[1].enabled = false;
        Background4.material.mainTexture = dayTextures[3];
        
        if (player)
        {
            // Same height as dawn; the tutorial theme uses a lower one.
            player.gameObject.transform.localPosition = new Vector3(1.519678f, 12.45384f,0);
        }
    }

    public void  SwitchToDawn() {
        for (int i = 0; i < Backgrounds1.Length; ++i) {
            Backgrounds1[i].material.mainTexture = dawnTextures[0];
        }

        for (int i = 0; i < Backgrounds2.Length; ++i) {
            Backgrounds2[i].material.mainTexture = dawnTextures[1];
        }

        for (int i = 0; i < Backgrounds3.Length; ++i) {
            Backgrounds3[i].material.mainTexture = dawnTextures[2];
        }

        TwoSuns[0].enabled = false;
        TwoSuns[1].enabled = true;
        Background4.material.mainTexture = dawnTextures[3];

        if (player) {
            player.gameObject.transform.localPosition = new Vector3(1.519678f, 12.45384f,0);
        }
    }

    public void SwitchToTutorial() {
        for (int i = 0; i < Backgrounds1.Length; ++i) {
            Backgrounds1[i].material.mainTexture = trainingTextures[0];
        }

        for (int i = 0; i < Backgrounds2.Length; ++i) {
            Backgrounds2[i].material.mainTexture = trainingTextures[1];
        }

        for (int i = 0; i < Backgrounds3.Length; ++i) {
            Backgrounds3[i].material.mainTexture = trainingTextures[2];
        }

        TwoSuns[0].enabled = false;
        TwoSuns[1].enabled = false;
        Background4.material.mainTexture = trainingTextures[3];

        if (player) {
            player.gameObject.transform.localPosition = new Vector3(1.519678f, 3.016642f,0);
        }
    }

    public IEnumerator PlayDopeAnimation(IDope dope) {
        //setup effect text        
        DopeEffect.gameObject.transform.position = new Vector3(0, 1f, -7);
        // The dope is matched by its ToString text; any other text leaves both labels as they were
        // after the last effect.
        string currentDope = dope.ToString();		
		
        switch (currentDope) {
            case "Amphetamine":
	            DopeEffectText1.text = Localization.LocalizationManager.getLocalizedString("3b_Doping1", "---");
	            DopeEffectText1.Commit();
	            DopeEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_AMPHETAMINE_FX", "---");
	            DopeEffectText2.Commit();			
                break;			
            case "Narcotic":
	            DopeEffectText1.text = Localization.LocalizationManager.getLocalizedString("3b_Doping4", "---");
	            DopeEffectText1.Commit();
	            DopeEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_NARCOTIC_FX", "---");
	            DopeEffectText2.Commit();
                break;
            case "Anabolika":
	            DopeEffectText1.text = Localization.LocalizationManager.getLocalizedString("3b_Doping2", "---");
	            DopeEffectText1.Commit();
	            DopeEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_ANABOLIKA_FX", "---");
	            DopeEffectText2.Commit();
                break;
            case "EPO":
	            DopeEffectText1.text = Localization.LocalizationManager.getLocalizedString("3b_Doping3", "---");
	            DopeEffectText1.Commit();
	            DopeEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_EPO_FX", "---");
	            DopeEffectText2.Commit();
                break;
        }

        //pause world
        Time.timeScale = 0.0001f;
        if (sm)
        {
            sm.MusicTrack.volume = 0.2f;
            sm.StartExternalSoundPlay(4);
        }
        //play
        DopeEffect.animation["Baranimation"].speed = 1.0f / Time.timeScale;
        DopeEffect.Play("Baranimation");
        // The wait is length × scale in scaled seconds, which at 0.0001 equals the clip's real
        // length; the speed of 10000 set above makes the clip play at normal real speed.
        yield return new WaitForSeconds(DopeEffect.animation["Baranimation"].length * Time.timeScale);

        //reset
        Time.timeScale = 1f;
        if (sm)
        {
            sm.MusicTrack.volume = 1f;
        }

        // Moved off-screen rather than deactivated. The dope's effect is then applied through
        // Game, so this coroutine assumes the main game.
        DopeEffect.gameObject.transform.position = new Vector3(-1000, -1000f, -7);

        (_game as Game).UseDopePart2(dope);
    }
    
    public IEnumerator PlayHighAnimation(string score, bool test) {
        //setup effect text
        HighEffect.gameObject.transform.position = new Vector3(0, 1f, -7);
			
        // The score is shown as given, followed by the localized meter abbreviation.
        HighEffectText1.text = score + " " + Localization.LocalizationManager.getLocalizedString("METER_ABBREV", "---");
        HighEffectText1.Commit();
        HighEffectText2.text = Localization.LocalizationManager.getLocalizedString("ALERT_NEW_HIGHSCORE", "---");
        HighEffectText2.Commit();

        //pause world
        Time.timeScale = 0.0001f;


        //play
        HighEffect.animation["Baranimation"].speed = 1.0f /  Time.timeScale;
        HighEffect.Play("Baranimation");

        // Same real-time timing as the dope effect but with no music change; afterwards Game
        // finishes the game over with the test flag.
        yield return new WaitForSeconds(HighEffect.animation["Baranimation"].length * Time.timeScale);

        //reset
        Time.timeScale = 1f;
        HighEffect.gameObject.transform.position = new Vector3(-1000, -1000f, -7);

        (_game as Game).GameOver2(test);		
    }
    #region Powerup
    
	/// <summary>
	/// Null outside the main game, even when a power-up is stored.
	/// </summary>
	public IPowerUp ChosenPowerup {
		get {
			if(_gameType == Type.Game)
				return _powerup;
			return null;
		}
	}
    
    public void ResetPowerup() {
        _powerup = null;
        puClearTrackActive = false;
        // Cancelling the pending stop keeps a clear-track timer from an earlier run from firing in
        // a new one.
        CancelInvoke("StopPUClearTrack");
    }

	public void PowerUpConsume() {
		// Matches the exact runtime type, so subclasses of these power-ups fall through to the
		// warning branch.
		if(_powerup.GetType() == typeof(  PUClearTrack)){
			ApplyPUClearTrack();
		} else if(_powerup.GetType() == typeof(  PUTopLevelBridge)) {
            ApplyPUTopLevelBridge();
        } else {
            Debug.LogWarning("found unknown CONSUMABLE PU to CONSUME: ");
            Debug.LogWarning(_powerup);
        }
	}
	
	private void PowerUpAutoConsume() {
		// Lead starts the game only after its alert and automatic move finish. Auto dash boost
		// starts the game at once and waits for the distance trigger in Update.
		if(_powerup.GetType() == typeof(  PULead)){
			ApplyPULead();
	    }  else if(_powerup.GetType() == typeof(  PUAutodashBoost)) {
            SetupPUAutoDashBoost();
            
            _game.StartGame();
            player.StartGame(true);
        } else {
            Debug.LogWarning("found unknown NON-CONSUMABLE PU to AUTO-CONSUME: ");
            Debug.LogWarning(_powerup);
        }
	}

	public void ApplyPUClearTrack() {
		// The alert shows in every mode, but the track is cleared only in the main game.
		interceptionAlert.Show( _powerup );
		if(_gameType == Type.Game){
			player.ResetPrepareToHop();
			pool.PUStartClearTrack();
			puClearTrackActive = true;
			
			Debug.Log("done. now starting timer to reset");	
			// The delay runs in scaled time, so it barely advances while the alert holds the scale
			// at 0.0001.
			Invoke("StopPUClearTrack", PUSettings.CLEAR_TRACK_TIME);
		}
	}
	
	private void StopPUClearTrack() {
		if(_gameType == Type.Game){
            // A stop is acted on only while a run is going and the clear track is on; ResetPowerup
            // cancels the pending call when a run is reset or ended.
            if(_isGameRunning && puClearTrackActive)
            {
                pool.PUEndClearTrack();
                puClearTrackActive = false;
            }
            else
            {
                Debug.LogWarning("StopPUClearTrack called though should have been cancelled before!! CHECK!");
            }
		}
	}
	
	public void ApplyPULead() {
		// Subscribed before Show so the handler is in place when the alert completes; the
		// follow-up unsubscribes at once so later alerts do not repeat it.
		interceptionAlert.OnComplete += ApplyPULeadFollow;
		interceptionAlert.Show( _powerup );
	}

	private void ApplyPULeadFollow () {
		interceptionAlert.OnComplete -= ApplyPULeadFollow;
		// Run as a coroutine because the automatic move spans many frames.
		StartCoroutine(Do_ApplyPULead());
	}
	
	private IEnumerator Do_ApplyPULead() {
        yield return StartCoroutine(PUAutoMovePlayer(PUSettings.LEAD_METERS));
		
		Debug.Log("DONE. Do_ApplyPULead: starting game.");
		
        _game.StartGame();
        // The player starts with false here, unlike the true passed on a normal start.
        player.StartGame(false);
    }
	
    public void SetupPUAutoDashBoost() {
        puAutoDashBoostActive = true;
    }
    
	private void ApplyPUAutoDashBoost() {		
		(_game as Game).SetGameOnHold();
		interceptionAlert.OnComplete += ApplyPUAutoDashBoostFollow;
		interceptionAlert.Show( _powerup );
	}
	
	private void ApplyPUAutoDashBoostFollow() {
		interceptionAlert.OnComplete -= ApplyPUAutoDashBoostFollow;
		StartCoroutine( PUAutoMovePlayer(PUSettings.AUTO_DASH_BOOST_METERS) );
	}
	
	/// <summary>
	/// Moves the player moveBy units of distance ahead. Example: Distance 120 and moveBy 50 give a
	/// target of 170. The loops wait one frame at a time, updating the distance display, until 170
	/// is reached and then until the player will land.
	/// </summary>
	private IEnumerator PUAutoMovePlayer(int moveBy) {
        // Hidden for the whole move, so Pause cannot interrupt it.
        pauseButtonGO.SetActive(false);
		
		Material mat = Resources.Load("Trail/PULeadTrail", typeof(Material)) as Material;
        
        // A trail is added for the move and destroyed when it ends.
        puTrail = player.gameObject.AddComponent<TrailRenderer>();
        puTrail.time = 1f;
        puTrail.material = mat;
		
        float endDistance = Distance + moveBy;
        player.AutoMoveTarget = endDistance;
        player.currentState = Player.PlayerStates.AutoMove;
		
        while(Distance < endDistance) {
            (_game as Game).UpdateDistance();
            yield return null;
        }
		
        while(!player.WillGround) {
            (_game as Game).UpdateDistance();
            yield return null;
        }
        
		player.currentState = Player.PlayerStates.Running;
        
        Destroy(puTrail);
        puTrail = null;
		
		pauseButtonGO.SetActive(true);
		
        (_game as Game).ReleaseGameOnHold();
        
		// Ends with the scale at 1, whatever it was during the move.
		Time.timeScale = 1f;
	}
	
	public void ApplyPUTopLevelBridge() {	
		interceptionAlert.Show( _powerup );
		
		// Horizontal offset is the player's height over tan 38.59934°, then adjusted as noted.
		// Example: a height of 12 gives 12 / 0.7983 ≈ 15.03, then 15.03 − 1.5196 + 3 ≈ 16.51, so
		// the bridge goes 16.51 units behind the player at y = -45.
		float xDelta = player.transform.position.y / Mathf.Tan(Mathf.Deg2Rad * 38.59934f);
		xDelta -= 1.5196f; //pLevel where bridge should occur
		xDelta += 3f; //height of bridge 
		
		puTopLevelBridge.position = new Vector3(player.transform.position.x - xDelta, -45f, puTopLevelBridge.position.z); 
        
		player.EnterTopLevelBridge(pool);		
	}
	
    #endregion
    
    public void ShowInGameHighscoreAlert(){
        string title = Localization.LocalizationManager.getLocalizedString("ITutorial_Good");
        string content = Localization.LocalizationManager.getLocalizedString("ALERT_NEW_HIGHSCORE");
        // Goes through the shared alert, so it is ignored while another alert is still playing.
        interceptionAlert.Show(title,content);
    }
    
    public bool IsPaused { get { return _isPaused; } }
		
    /// <summary>
    /// In the tutorial only the lock matters, not the refill timer.
    /// </summary>
    public bool CanDash { 
        get {
            if(_gameType == Type.Tutorial) {
                return tutoriallock >= 3;
            }
            return dashRefillTimer >= _dashRefillTime;
        }
    }    
    public static GameManager Instance { get { return _instance; } }

    #region Power/Item pickups
                
    /// <summary>
    /// These forwards cast _game to the mode they need; in any other mode the as-cast yields null.
    /// </summary>
    public void UseDope () {        
        (_game as Game).UseDope();
    }

    public void AddDope(DopePickup.Dope collectedDope) {
        (_game as Game).AddDope(collectedDope);
    }
    
    /// <summary>
    /// Time bonuses reach the main and tutorial games; training gets none.
    /// </summary>
    public void AddTimeBonus() {
        if(_gameType == Type.Game) {
            (_game as Game).AddTimeBonus();
        } else if(_gameType == Type.Tutorial) {
            (_game as TutorialGame).AddTimeBonus();
        }
    }

    public void    AddCollectible(TrainingPickup.Collectible type) {
        (_game as TrainingGame).AddCollectible(type);
    }

    #endregion
    
    public bool IsGameRunning { get { return _isGameRunning; } }
    public bool HasDoped { get { return (_game as Game).HasDoped; } }
    /// <summary>
    /// Needs playerTransform, which is cleared on disable; the result is measured from the start
    /// offset of the current run.
    /// </summary>
    public float Distance { get { return playerTransform.position.x - _playerXOffset; } }
    public float PlayerXOffset { get { return _playerXOffset; } }
    public Type GameType { get { return _gameType; } }
    public GenericGame Game { get { return _game; } }
}
