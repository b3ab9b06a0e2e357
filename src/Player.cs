/*
 * Drives the runner character as a state machine: public input methods such as Jump, Dash and
 * Slide change currentState, and behaviour sits in methods named after each PlayerStates value
 * with EnterState, Update and ExitState suffixes. The state methods write the velocity
 * _moveDirection, and LateUpdate applies it through the CharacterController, holds z at lastframez
 * and ends the game on a fall. UpdateAttributes scales the public tuning fields by the current
 * Attributes into runtime copies. StartGame must run before movement begins, and GameOver stops
 * movement and resets.
 */
using UnityEngine;
using System;
using System.Collections;

public class Player : StateMachineBase
{
	public enum PlayerStates
	{
		Idle,
		Running,
		Jumping,
		Dashing,
		Hopping,
		Sliding,
		Dying,
		TimeIsUp,
		Taumel,
		AutoMove,
		RemoteControlled
	}
	
	private const float DASH_DURATION = 0.5f;
	private const float SLIDE_DURATION = 3.0f;
	private const float JUMP_MAX_DURATION = 0.4f;
	
	private bool isRunning = false;
	/// <summary>
	/// Index 0 is the default model and indices 1 to 4 are swapped in by UseDope;
	/// PlayerModelsAnimations holds each model's Animation at the same index.
	/// </summary>
	public GameObject[] PlayerModels = new GameObject[5];
	private Animation[] PlayerModelsAnimations = new Animation[5];
	private float animationspeed = 1.0f;
	
	public Vector3 desiredspeed;
    public Vector3 acceleration;
    public Vector3 jumpforce;
    public Vector3 dashforce;
    public float gravity;
	
	public ParticleSystem[] theeffects=new ParticleSystem[5];
	
	/// <summary>
	/// Velocity in units per second; LateUpdate multiplies it by Time.deltaTime and moves the
	/// controller by the result.
	/// </summary>
	private Vector3 _moveDirection = Vector3.zero;
	
	/// <summary>
	/// Attribute-scaled copies of the public tuning fields, rebuilt by UpdateAttributes;
	/// runtimeGravity is set instead by Reset and Sliding_ExitState.
	/// </summary>
	private Vector3 runtimeDesiredspeed;
	private Vector3 runtimeAcceleration;
	private Vector3 runtimeJumpforce;
	private Vector3 runtimeDashforce;
	private float runtimeGravity;
	
	private float jumpEndTime;
	
	private float autoMoveStart;
	private float _autoMoveTarget;
	public float AutoMoveTarget
	{
		set { _autoMoveTarget = value; }
	}
	
	public Animation mainCharAni;
	public SmoothCam thecamera = null;
	public SoundMachine sm = null;
	public GameObject exclam;
	
	private CharacterController cc;
	private GameManager gm;
	private Attributes attributes;
	private Attributes longtimeAttributes;

	private Vector3 puMoveDirectionStore;
	
	private Vector3 startPosition;
	
	private float jumpLiftSpeed;
	
	/// <summary>
	/// True when the previous Running frame was grounded, so the first airborne frame gets a gentle
	/// downward start instead of keeping the strong ground-stick velocity.
	/// </summary>
	private bool waslastframeground;
	
	private Transform playerT;
	private ObjectPool pool;
	
	public Vector3 MoveDirection
	{
		get { return _moveDirection; }
	}
	
	/// <summary>
	/// Obstacle set by PrepareToHop; while it is non-null, Jump hops over it instead of jumping.
	/// </summary>
	private Obstacle hopPreparedWith = null;
	
	private static Player _instance;
	
	private bool _isOnAnabolika = false;
	private bool _isOnEPO = false;
	
	private bool grounded;
	
	private float dashDuration;
	private float dashDurationTimer;
	private Vector3 dashStore;
	
	private float slideDuration;
	private float slideDurationTimer;
	
	private float endtaumel;
	
	#region private and local variables
	
	private bool isGameOver;
	private string currentDope;
	private string dopeState;
	private float deviceMultiplier;
	private GUIStyle guiStyle;
	/// <summary>
	/// z the player is held to: 0 normally, -1.25 on the top-level bridge and during AutoMove.
	/// </summary>
	private float lastframez;
	private int jumpStartFrame;
	private bool crashAnimationLocked = false;
	private bool doCameraUpdate;
	
	private bool remoteControlledJumpingState = false;
	
	#endregion
	
	private void Awake()
	{
		cc = base.gameObject.GetComponent<CharacterController>();
		gm = (GameManager) base.gameObject.transform.parent.GetComponent("GameManager");
		startPosition = base.gameObject.transform.position;
		playerT = base.gameObject.transform;
		
		_instance = this;
		lastframez =0.0f;
		
		// Scales the font to screen width relative to 480 pixels, e.g. 960 wide gives multiplier 2
		// and font size 24.
		deviceMultiplier = Screen.width/480.0f;
		guiStyle = new GUIStyle();
		guiStyle.fontSize = (int)Mathf.Round(12 * deviceMultiplier);
		
		for(int i = 0; i < PlayerModels.Length; i++)
		{
			// Only model 0 stays active.
			PlayerModels[i].SetActiveRecursively(i == 0);
			PlayerModelsAnimations[i] = (Animation) PlayerModels[i].GetComponent("Animation");
		}
		
		mainCharAni = (Animation)PlayerModels[0].GetComponent("Animation");
		// Removed again in OnDestroy; removing through a new delegate works because delegates to
		// the same instance method compare equal.
		Shell.Instance.AlertViewEvent += new System.EventHandler(OnAlertViewEvent);
		
		Init();
	}
	
	private void OnDestroy()
	{
		Shell.Instance.AlertViewEvent -= new System.EventHandler(OnAlertViewEvent);
	}
	
	private void Init()
	{
	}
	
	public void StartGame(bool resetPlayerPosition=true)
	{
		Reset(resetPlayerPosition);
		if(GameManager.Instance.GameType != GameManager.Type.Tutorial)
		{
			// Subscribing after Reset attaches the handler to the Attributes object Reset just
			// loaded; GameOver removes it again, and tutorial games skip both.
			attributes.UpdateEvent += new System.EventHandler(OnAttributesUpdated);
		}
		currentState = PlayerStates.Running;
		mainCharAni["Start"].speed = animationspeed;
		mainCharAni.Play("Start");		
		_moveDirection = Vector3.zero;
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(3);
		}
		
		doCameraUpdate = true;
		
		isRunning = true;
	}
	
	private void LateUpdate()
	{
		if (isRunning)
		{
			// Moves by this frame's share of the velocity; the returned flags report which sides
			// of the controller collided.
			CollisionFlags collisionFlags = cc.Move(_moveDirection*Time.deltaTime);
			// If the move shifted z off the held lane, z is put back and x is stepped back by this
			// frame's x movement.
			if (base.transform.position.z != lastframez)
			{
				base.transform.position=new Vector3(base.transform.position.x-_moveDirection.x*Time.deltaTime, base.transform.position.y, lastframez);
			}
			
			if (doCameraUpdate)
			{
				thecamera.DoCameraUpdate();
			}

			// Hitting something above cancels vertical speed, so a rising jump stops at the
			// ceiling.
			if((collisionFlags & CollisionFlags.Above) > 0)
			{
				_moveDirection.y = 0;
			}
			
			if(!isGameOver)
			{
				// Falling below y -28 ends the run once; isGameOver keeps GameOver and the
				// analytics event from repeating every frame.
				if(playerT.position.y < -28)
				{
					_moveDirection.x = 0;
					lastframez = 0.0f;
					currentState = PlayerStates.Dying;
					gm.GameOver();
					isGameOver = true;
					CydaNix.AnalyticsCommon.GUAEventHit(CydaNix.AnalyticsCommon.GUA_EV_GAMEOVER_FALLDOWN);
				}
			}
			// Kept for next frame's comparison.
			lastframez = base.transform.position.z;
		}
	}
	
	public void Jump()
	{
		// A prepared hop takes precedence over a jump and needs no ground contact; a normal jump
		// requires cc.isGrounded and is refused while stumbling, hopping, auto-moving or
		// remote-controlled.
		if(hopPreparedWith!=null && !currentState.Equals (PlayerStates.Hopping) && !currentState.Equals (PlayerStates.AutoMove) && !currentState.Equals (PlayerStates.RemoteControlled))
		{
			currentState = PlayerStates.Hopping;
		}
		else if(!currentState.Equals(PlayerStates.Hopping) && !currentState.Equals(PlayerStates.Taumel) && !currentState.Equals(PlayerStates.AutoMove) && !currentState.Equals(PlayerStates.RemoteControlled) && cc.isGrounded)
		{
			currentState = PlayerStates.Jumping;
			if(gm.sm)
			{
				gm.sm.StartExternalSoundPlay(4);
			}
		}
		
		crashAnimationLocked = false;
	}
	
	public void Dash()
	{
		// Dashing needs gm.CanDash, unless EPO is active.
		if (!currentState.Equals(PlayerStates.Sliding) && !currentState.Equals (PlayerStates.Hopping) && !currentState.Equals(PlayerStates.AutoMove) && !currentState.Equals(PlayerStates.RemoteControlled) && (gm.CanDash || _isOnEPO))
		{
			currentState = PlayerStates.Dashing;
		}
	}
	
	public void Slide()
	{
		if ((currentState.Equals(PlayerStates.Running) || currentState.Equals(PlayerStates.Dashing) || currentState.Equals(PlayerStates.Jumping)) && 
			!currentState.Equals(PlayerStates.AutoMove) && !currentState.Equals(PlayerStates.RemoteControlled))
		{
			// Coming out of a dash or a jump, vertical speed is set to ten frames of gravity
			// downward to push the player onto the ground.
			if(currentState.Equals(PlayerStates.Dashing) || currentState.Equals(PlayerStates.Jumping))
			{
				_moveDirection.y = -runtimeGravity * Time.deltaTime * 10;
			}
			
			currentState = PlayerStates.Sliding;
		}
	}
	
	public void PrepareToHop(Obstacle obstacle)
	{
		// Replacing a prepared obstacle goes through ResetPrepareToHop, which also sets the state
		// to Running.
		if(hopPreparedWith != null)
		{
			ResetPrepareToHop();
		}
		
		hopPreparedWith = obstacle;
		if(exclam)
			exclam.renderer.enabled = true;
	}
	
	public void HopFail()
	{
		hopPreparedWith = null;
		// Without Anabolika a failed hop stops the player and starts a one-second stumble; with it
		// the player smashes through and keeps running.
		if(!_isOnAnabolika)
		{
			_moveDirection = Vector3.zero;
			currentState = PlayerStates.Taumel;
		}
		else
		{
			mainCharAni["Smash"].speed = animationspeed;
			mainCharAni.Play("Smash");

			currentState = PlayerStates.Running;
		}
		if(exclam)
			exclam.renderer.enabled = false;
	}
	
	public void UseDope(IDope dope)
	{
		// Both Attributes references are passed by ref, so the dope may replace them.
		dope.ApplyDope(ref attributes, ref longtimeAttributes);
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(2);
		}
		currentDope = dope.ToString();
		dopeState = "FLAHSING";
		
		if(theeffects[0])
			theeffects[0].Play();
		
		// The model is chosen by the dope's ToString text; any other text leaves model 0 active
		// and mainCharAni unchanged.
		switch(currentDope)
		{
			case "Amphetamine":
				PlayerModels[0].SetActiveRecursively(false);
				PlayerModels[1].SetActiveRecursively(true);
				mainCharAni = PlayerModelsAnimations[1];
				mainCharAni["Run"].speed = animationspeed;
				mainCharAni.Play("Run");
				break;

			case "Narcotic":
				PlayerModels[0].SetActiveRecursively(false);
				PlayerModels[2].SetActiveRecursively(true);
				mainCharAni = PlayerModelsAnimations[2];
				mainCharAni["Run"].speed = animationspeed;
				mainCharAni.Play("Run");
				break;
			
			case "Anabolika":
				PlayerModels[0].SetActiveRecursively(false);
				PlayerModels[3].SetActiveRecursively(true);
				mainCharAni = PlayerModelsAnimations[3];
				mainCharAni["Run"].speed = animationspeed;
				mainCharAni.Play("Run");
				break;
			
			case "EPO":
				PlayerModels[0].SetActiveRecursively(false);
				PlayerModels[4].SetActiveRecursively(true);
				mainCharAni = PlayerModelsAnimations[4];
				mainCharAni["Run"].speed = animationspeed;
				mainCharAni.Play("Run");
				break;
		}
	}
	
	public void ComeDown(IDope dope)
	{
		dope.ComeDown();
		dopeState = "COMING DOWN";
	}
	
	public void CleanUpDopeUse()
	{
		currentDope = string.Empty;
		dopeState = string.Empty;
		for(int i = 0; i < PlayerModels.Length; i++)
		{
			PlayerModels[i].SetActiveRecursively(i == 0);
		}
		
		mainCharAni = PlayerModelsAnimations[0];
		// Only tutorial games drop dope effects here by rebuilding default attributes; other games
		// keep them until Reset loads saved ones.
		if(GameManager.Instance.GameType == GameManager.Type.Tutorial)
		{
			attributes = new Attributes();
			longtimeAttributes = new Attributes();
			UpdateAttributes();
		}
	}
	
	public void ResetPrepareToHop()
	{
		if(hopPreparedWith)
		{
			hopPreparedWith = null;
		}
		
		if(exclam)
			exclam.renderer.enabled = false;
		
		// Clearing a prepared hop always returns the player to Running, whatever state it was in.
		currentState=PlayerStates.Running;
	}
	
	public void GameOver(bool hasDoped=false)
	{
		if( GameManager.Instance.GameType != GameManager.Type.Tutorial )
		{
			// Long-term attributes are saved only in a non-tutorial game in which the player
			// doped.
			if(hasDoped)
				Settings.Instance.SaveAttributes(longtimeAttributes);

			attributes.UpdateEvent -= new System.EventHandler(OnAttributesUpdated);
		}

		// Stops LateUpdate from moving the controller before Reset restores the start position.
		isRunning = false;
		Reset(true);
	}
	
	public float Reset(bool resetPlayerPosition=true)
	{
		for(int i = 0; i < PlayerModels.Length; i++)
		{
			PlayerModels[i].SetActiveRecursively(i == 0);
		}
		
		// Rewinds the Start animation and freezes it at speed 0, so its first frame shows until
		// StartGame gives it a speed.
		mainCharAni["Start"].time = 0.0f;
		mainCharAni["Start"].speed = 0.0f;
		mainCharAni.Play("Start");
		
		crashAnimationLocked = false;
		
		_isOnEPO = false;
		_isOnAnabolika = false;
		
		if( GameManager.Instance.GameType != GameManager.Type.Tutorial )
		{
			// Non-tutorial games load both attribute sets from Settings; tutorial games start from
			// defaults.
			attributes = Settings.Instance.LoadAttributes();
			longtimeAttributes = Settings.Instance.LoadAttributes();
		}
		else
		{
			attributes = new Attributes();
			longtimeAttributes = new Attributes();
		}
		UpdateAttributes();
		
		// Drops any gravity change; Sliding_ExitState does the same.
		this.runtimeGravity = this.gravity;
		
		currentState = PlayerStates.Idle;
		dashStore = Vector3.zero;
		hopPreparedWith = null;
		isGameOver = false;
		_moveDirection = Vector3.zero;
		puMoveDirectionStore = Vector3.zero;
		
		if (resetPlayerPosition)
		{
			base.gameObject.transform.position = startPosition;
		}
		
		// Returns the start x whether or not the position was reset.
		return startPosition.x;
	}
	
	public void SetStartPosition()
	{
		startPosition = base.transform.position;
	}
	
	public void TimeIsUp()
	{
		currentState = PlayerStates.TimeIsUp;
	}
	
	void OnAttributesUpdated(System.Object sender, System.EventArgs ev)
	{
		UpdateAttributes();
	}
	
	private void UpdateAttributes()
	{
		// Keeps 95 percent of the base speed fixed and scales 5 percent by attributes.Speed; with
		// desiredspeed.x 10 and Speed 2 this gives 9.5 + 1 = 10.5, while Speed 1 gives exactly 10.
		this.runtimeDesiredspeed = new Vector3(
		this.desiredspeed.x * 0.95f + this.desiredspeed.x * 0.05f * attributes.Speed,
		this.desiredspeed.y,
		this.desiredspeed.z);
		// Acceleration and jump force use a 90/10 split instead, so Speed or Agility 0 leaves 90
		// percent of the base; dash force is not scaled.
		this.runtimeAcceleration = this.acceleration*0.9f + this.acceleration*0.1f*attributes.Speed;
		runtimeJumpforce = this.jumpforce * 0.9f + this.jumpforce * 0.1f * attributes.Agility;
		runtimeDashforce = this.dashforce;
	}
	
	#region =========	Idle stuff =========
	
	protected IEnumerator Idle_EnterState()
	{
		yield return null;
	}
	
	#endregion
	
	#region =========	Running stuff =========
	
	protected IEnumerator Running_EnterState()
	{
		yield return null;
	}
	
	protected void Running_Update()
	{
		if (this.cc.isGrounded)
		{
			// Below desired speed the whole runtimeAcceleration vector is added once per frame; at
			// or above it, x is clamped to the desired speed.
			if(_moveDirection.x < runtimeDesiredspeed.x)
			{
				_moveDirection = _moveDirection + runtimeAcceleration;
			}
			else
			{
				_moveDirection = new Vector3(runtimeDesiredspeed.x, _moveDirection.y, _moveDirection.z);
			}
			
			// Converts the local-space velocity to world space using the player's rotation.
			_moveDirection = base.transform.TransformDirection(_moveDirection);

			// While grounded, vertical speed is reset each frame to ten gravity steps downward so
			// the controller stays pressed to the ground; gravity 20 at 0.02 s gives -4.
			this._moveDirection.y = -this.runtimeGravity * Time.deltaTime * 10.0f;
			
			if(!mainCharAni.isPlaying)
			{
				mainCharAni["Run"].speed = animationspeed;
				mainCharAni.Play("Run");
			}
			
			waslastframeground = true;
		}
		else
		{
			if(waslastframeground)
			{
				// On the first frame off the ground vertical speed starts at three gravity steps,
				// -1.2 in the same example, and each later frame subtracts one more step.
				this._moveDirection.y = -this.runtimeGravity * Time.deltaTime * 3;
			}
			else
			{
				this._moveDirection.y -= this.runtimeGravity * Time.deltaTime;
			}
			
			waslastframeground = false;
		}
	}
	
	protected IEnumerator Running_ExitState()
	{
		waslastframeground = false;
		yield return null;
	}
	
	#endregion
	
	#region =========	Jump stuff =========
	
	protected IEnumerator Jumping_EnterState()
	{
		mainCharAni["Jump"].speed = animationspeed;
		mainCharAni.Play("Jump");
		
		// The lift can be held for at most JUMP_MAX_DURATION, 0.4 s.
		jumpEndTime = Time.time + JUMP_MAX_DURATION;
		// Initial lift is runtimeJumpforce.y divided by the square root of 1.5; a force of 15
		// gives sqrt(225 / 1.5), about 12.25.
		jumpLiftSpeed = Mathf.Sqrt((runtimeJumpforce.y*runtimeJumpforce.y)/1.5f);
		_moveDirection.y = jumpLiftSpeed;
		jumpStartFrame = Time.frameCount;
		yield return null;
	}
	
	protected void Jumping_Update()
	{
		bool wannaJumpHigher = false;
		
		// Holding the first touch, stationary or moving, asks for more height.
		if(Input.touchCount >= 1)
		{
			Touch t = Input.touches[0];
			if(t.phase == TouchPhase.Stationary || t.phase == TouchPhase.Moved)
			{
				wannaJumpHigher = true;
			}
		}
		
		if (Time.time < jumpEndTime && wannaJumpHigher)
		{
			_moveDirection.y = jumpLiftSpeed;
		}
		else
		{
			this._moveDirection.y -= this.runtimeGravity * Time.deltaTime;
			
			// Setting the end time to the minimum means lift cannot resume in this jump once the
			// touch is released or the time runs out.
			jumpEndTime = float.MinValue;
		}
		
		// The frame check skips the frame the jump started in, when the controller may still
		// report grounded.
		if (this.cc.isGrounded && Time.frameCount > jumpStartFrame)
		{
			currentState = PlayerStates.Running;
		}
	}
	
	protected IEnumerator Jumping_ExitState()
	{
		mainCharAni["Land"].speed = animationspeed;
		mainCharAni.Play("Land");
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(5);
		}
		yield return null;
	}
	
	#endregion
	
	#region =========	Dash stuff =========
	
	protected IEnumerator Dashing_EnterState()
	{
		// The pre-dash velocity is kept in dashStore and restored by Dashing_ExitState with its
		// vertical part zeroed.
		dashStore = _moveDirection;
		_moveDirection.y = 0;
		
		dashDuration = DASH_DURATION;
		dashDurationTimer = 0.0f;
		
		gm.Dash(_isOnEPO);
		
		mainCharAni["Dash"].speed = animationspeed;
		mainCharAni.Play("Dash");
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(8);
		}
		yield return null;
	}
	
	protected void Dashing_Update()
	{
		dashDurationTimer +=Time.deltaTime;
		
		if(dashDurationTimer <= dashDuration)
		{	
			// The interpolation factor is timer / (2 * duration), so speed eases from
			// runtimeDashforce only to half of it; 0.25 s into a 0.5 s dash it is 75 percent.
			_moveDirection = Vector3.Lerp(runtimeDashforce, Vector3.zero, 1/dashDuration * (dashDurationTimer/2));
		}
		else
		{
			currentState = PlayerStates.Running;
		}
	}
	
	protected IEnumerator Dashing_ExitState()
	{
		_moveDirection = dashStore;
		dashStore = Vector3.zero;
		
		_moveDirection.y = 0;
		yield return null;
	}
	
	#endregion
	
	#region =========	Hop stuff =========
	
	protected IEnumerator Hopping_EnterState()
	{
		
		if(exclam)
			exclam.renderer.enabled = false;
		
		// Relies on Jump having entered this state only with hopPreparedWith set.
		hopPreparedWith.Hop();
		
		mainCharAni["Hop"].speed = animationspeed;
		mainCharAni.Play("Hop");
		
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(6);
		}
		
		if(theeffects[1])
			theeffects[1].Play();
		
		// Hop lift is a tenth of the jump force.
		_moveDirection.y = runtimeJumpforce.y/10;
		yield return null;
	}
	
	#endregion
	
	#region =========	Slide stuff =========
	
	protected IEnumerator Sliding_EnterState()
	{
		// Height 1 with centre -0.5 keeps the capsule's bottom at -1 and lowers its top from 1 to
		// 0.
		cc.height = 1.0f;
		cc.center = new Vector3(0, -0.5f, 0);
		
		slideDuration = SLIDE_DURATION;
		slideDurationTimer=0.0f;
		
		mainCharAni["Slide"].speed = animationspeed;
		mainCharAni.Play("Slide");
		
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(7);
		}
		
		yield return null;
	}
	
	protected void Sliding_Update()
	{
		slideDurationTimer += Time.deltaTime;
				
		if(cc.isGrounded)
		{
			// Grounded sliding sticks with three gravity steps, weaker than Running's ten.
			_moveDirection.y = -(runtimeGravity * Time.deltaTime) * 3;
		}
		else
		{
			this._moveDirection.y -= this.runtimeGravity * Time.deltaTime;
		}

		if(slideDurationTimer >= slideDuration)
		{
			currentState = PlayerStates.Running;
		}
	}
	
	protected IEnumerator Sliding_ExitState()
	{
		// The player is raised by one unit before the capsule is restored to height 2 centred on
		// the origin.
		playerT.position = new Vector3(playerT.position.x, playerT.position.y + 1.0f, playerT.position.z);
		
		runtimeGravity = gravity;
		cc.center = new Vector3(0, 0, 0);
		cc.height = 2.0f;
		
		mainCharAni["SlideRun"].speed=animationspeed;
		mainCharAni.Play("SlideRun");
		
		yield return null;
	}
	
	#endregion
	
	#region =========	Dying stuff =========
	
	protected IEnumerator Dying_EnterState()
	{
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(11);
		}
		
		yield return null;
	}
	
	#endregion
	
	#region =========	TimeIsUp stuff =========
	
	protected IEnumerator TimeIsUp_EnterState()
	{
		mainCharAni.Play("Crash");
		// Stops forward motion only; vertical speed stays and LateUpdate keeps applying it.
		_moveDirection.x = 0.0f;
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(10);
		}
		
		yield return null;
	}
	
	#endregion
	
	#region =========	Taumel stuff =========

	protected IEnumerator Taumel_EnterState()
	{
		mainCharAni["Taumel"].speed = animationspeed;
		mainCharAni.Play("Taumel");
		
		// The stumble lasts one second, during which Taumel_Update moves like grounded running
		// before returning to Running.
		endtaumel = Time.time + 1.0f;
		
		yield return null;
	}
	
	protected void Taumel_Update()
	{
		if (cc.isGrounded)
		{
			if(_moveDirection.x < runtimeDesiredspeed.x)
			{
				_moveDirection = _moveDirection + runtimeAcceleration;
			}
			else
			{
				_moveDirection = new Vector3(runtimeDesiredspeed.x, _moveDirection.y, _moveDirection.z);
			}
			
			_moveDirection = base.transform.TransformDirection(_moveDirection);
			
			_moveDirection.y = -runtimeGravity * Time.deltaTime * 10.0f;
			
			if(!mainCharAni.isPlaying)
			{
				mainCharAni["Run"].speed=animationspeed;
				mainCharAni.Play("Run");
			}
		}
		else
		{
			this._moveDirection.y -= this.runtimeGravity * Time.deltaTime;
		}
		
		if(Time.time >= endtaumel)
		{
			currentState=PlayerStates.Running;
		}
	}
	
	protected IEnumerator Taumel_ExitState()
	{
		yield return null;
	}
	
	#endregion
	
	#region =========	AutoMove stuff =========
	
	protected IEnumerator AutoMove_EnterState()
	{
		// Velocity before auto-moving is kept in puMoveDirectionStore and restored on exit.
		puMoveDirectionStore = _moveDirection;
		
		autoMoveStart = base.gameObject.transform.position.x;
		
		// Starts from the unscaled dashforce; AutoMove_Update then uses runtimeDashforce, which
		// UpdateAttributes sets to the same value.
		this._moveDirection = dashforce;
		mainCharAni["Dash"].speed=animationspeed;
		mainCharAni.Play("Dash");
		
		base.tag="AutoMovingPlayer";
		
		if(gm.sm)
		{
			gm.sm.StartExternalSoundPlay(8);
		}

		// Holds z at -1.25; when the run is not active LateUpdate does not move the player, so the
		// position is set directly.
		lastframez = -1.25f;
		if (!isRunning)
		{
			playerT.position = new Vector3(playerT.position.x, playerT.position.y, lastframez);
		}
		
		yield return null;
	}
	
	protected void AutoMove_Update()
	{
		// percent is progress from the start x toward _autoMoveTarget; start 0 and target 100 at x
		// 50 give 0.5 and a factor of 0.25, i.e. 75 percent of dash force. AutoMoveTarget must be
		// set to an x other than the start before this state is entered.
		float totalLength = _autoMoveTarget - autoMoveStart;
		float percent = (base.gameObject.transform.position.x - autoMoveStart) / totalLength;
		
		_moveDirection = Vector3.Lerp(runtimeDashforce, Vector3.zero, percent/2 );

		// While the run is active LateUpdate moves the runner by _moveDirection.
		if (!isRunning)
		{
			// Without LateUpdate running, this state moves the controller and the camera itself.
			cc.Move(_moveDirection*Time.deltaTime);
			thecamera.DoCameraUpdate();
		}
	}
	
	protected IEnumerator AutoMove_ExitState()
	{
		lastframez = 0.0f;
		if (!isRunning)
		{
			playerT.position = new Vector3(playerT.position.x, playerT.position.y, lastframez);
		}
		
		_moveDirection = puMoveDirectionStore;
		puMoveDirectionStore = Vector3.zero;
		
		base.tag="Player";
		yield return null;
	}
	
	#endregion
	
	#region =========	RemoteControlled stuff =========
	
	protected IEnumerator RemoteControlled_EnterState()
	{
		// Entering reuses the jump start, so the bridge section begins with a jump; the flag marks
		// that jump as in progress.
		remoteControlledJumpingState = true;
		return Jumping_EnterState();
	}
	
	protected void RemoteControlled_Update()
	{
		if ( remoteControlledJumpingState )
		{
			// Same lift rule as Jumping_Update but with no touch needed, so the lift lasts the
			// full 0.4 s.
			if (Time.time < jumpEndTime)
			{
				_moveDirection.y = jumpLiftSpeed;
			}
			else
			{
				this._moveDirection.y -= this.runtimeGravity * Time.deltaTime;
				jumpEndTime = float.MinValue;
			}
			
			if (this.cc.isGrounded && Time.frameCount > jumpStartFrame)
			{
				remoteControlledJumpingState = false;
				mainCharAni["Land"].speed = animationspeed;
				mainCharAni.Play("Land");
				if(gm.sm)
				{
					gm.sm.StartExternalSoundPlay(5);
				}
			}
		}
		else
		{
			// After landing, the player runs as in Running until it leaves the bridge.
			Running_Update();
		}
	}
	
	protected IEnumerator RemoteControlled_ExitState()
	{
		return Running_ExitState();
	}
	
	protected void RemoteControlled_OnTriggerEnter(Collider hit)
	{
		// Touching the trigger with this name ends the bridge section.
		if (hit.gameObject.name == "PUTopLevelBridgeEnd")
		{
			ExitTopLevelBridge();			
		}
	}
	
	public void EnterTopLevelBridge(ObjectPool pool)
	{
		this.pool = pool;
		// pool is kept so ExitTopLevelBridge calls the matching exit on the same pool.
		pool.EnterTopLevelBridge();
		currentState = PlayerStates.RemoteControlled;
		// Holds the lane z while on the bridge; ExitTopLevelBridge restores 0.
		lastframez = -1.25f;
	}
	
	void ExitTopLevelBridge()
	{
		lastframez = 0.0f;
		pool.ExitTopLevelBridge();
		currentState = PlayerStates.Running;
	}

	#endregion
	
	
	void OnAlertViewEvent(object sender, System.EventArgs args)
	{
		// Camera following pauses while an alert view is active and resumes when it closes.
		if ( ((Shell.AlertViewEventArgs)args).IsActive )
		{
			doCameraUpdate = false;
		}
		else
		{
			doCameraUpdate = true;
		}
	}
	
	public static Player Instance
	{
		get { return Player._instance; }
	}

	public bool IsOnAnabolika
	{
		get { return _isOnAnabolika; }
		set { _isOnAnabolika = value; }
	}
	
	public bool IsOnEPO
	{
		get { return _isOnEPO; }
		set { _isOnEPO = value; }
	}
	
	public bool WillGround
	{
		get
		{
			Vector3 raycastPos = playerT.position;
			// Casts from the player's x and y at lane z 0 straight down up to 100 units and
			// reports whether anything is hit.
			raycastPos.z = 0.0f;
			return Physics.Raycast(raycastPos, -Vector3.up, 100.0f);
		}
	}
	
}
