/*
 * Drives a runner through a CharacterController. Each frame it speeds the character up to a target
 * horizontal speed on the ground, applies gravity in the air, overrides movement during a dash,
 * ends slides after a time limit and counts down the dash cooldown. Stat values scale jump,
 * acceleration, top speed and dash cooldown in Awake and Reset. Jump, Dash, Slide, Stumble and
 * CancelSlide are called from outside and change flags and moveDirection, which Update then
 * applies.
 */
using UnityEngine;

public class RoofRunnerChar : MonoBehaviour
{
	public CharacterController charcont;
	public Vector3 desiredspeed;
	public Vector3 acceleration;
	public Vector3 jumpforce;
	public Vector3 dashforce;
	private Vector3 newdesiredspeed;
	private Vector3 newacceleration;
	private Vector3 newjumpforce;
	private Vector3 newdashforce;
	public float speedvar=3f;
	public float agilityvar=3f;
	public float staminavar=3f;
	public float reactionvar=3f;
	
	public bool grounded;
	public bool jumping;
	public bool sliding;
	public bool dashing;
	public bool running;
	public bool awaitingHopInput;

	public bool dashavailable = true;
	public float dashtimer = 6f;
	public float dashtimemax = 6f;
	public Vector3 curdashforce;
	private float dashduration = .5f;
	private float dashdurationtimer;
	private float slidingtime = 3f;
	private float slidingtimer;
	
	public float gravity = 30.0f;
	public Vector3 moveDirection = Vector3.zero;
	
	public CollisionFlags theflags;

	void Awake()
	{
		// With agilityvar 3, each jump component becomes 0.9 + 0.3 = 1.2 times its base; speed
		// scales acceleration the same way, and desired x speed by 0.95 + 0.05 per point, which is
		// 1.1 times at 3. Stamina sets the cooldown: 2 + 0.4 * (10 - 3) = 4.8 seconds.
		newjumpforce = new Vector3(jumpforce.x*0.9f+jumpforce.x*.1f*agilityvar,jumpforce.y*0.9f+jumpforce.y*.1f*agilityvar,jumpforce.z*0.9f+jumpforce.z*.1f*agilityvar);
		newacceleration = new Vector3(acceleration.x*.9f+.1f*acceleration.x*speedvar,acceleration.y*.9f+.1f*acceleration.y*speedvar,acceleration.z*.9f+.1f*acceleration.z*speedvar);
		newdesiredspeed = new Vector3(desiredspeed.x*.95f+desiredspeed.x*.05f*speedvar,desiredspeed.y,desiredspeed.z);
		newdashforce = dashforce;
		dashtimemax = 2f+.4f*((10f-staminavar));
		dashtimer = dashtimemax;
	}
	
	void Update()
	{
		if (charcont.isGrounded == true)
		{
			grounded = true;
			// Horizontal speed grows by newacceleration each frame until it reaches
			// newdesiredspeed.x, then is held there.
			if (moveDirection.x < newdesiredspeed.x)
			{
				moveDirection = moveDirection + newacceleration;
				moveDirection = transform.TransformDirection(moveDirection);
			}
			else
			{
				moveDirection = new Vector3(newdesiredspeed.x,moveDirection.y,moveDirection.z);
				moveDirection = transform.TransformDirection(moveDirection);
			}
		}
		else
		{
			grounded = false;
			moveDirection.y -= gravity * Time.deltaTime;
		}
		
		if (dashing)
		{
			
			dashdurationtimer += Time.deltaTime;
			if (dashdurationtimer <= dashduration)
			{
				// The blend factor is timer / (2 * duration), so it only reaches 0.5 as the dash
				// ends: at 0.25 s the force is 75% of newdashforce, at 0.5 s it is 50%. While
				// dashing, moveDirection is replaced completely, gravity included.
				curdashforce = Vector3.Lerp(newdashforce,Vector3.zero,((1f/dashduration)*(dashdurationtimer/2f)));
				moveDirection = curdashforce;
			}
			else
			{
				dashing = false;
				dashdurationtimer = 0f;
				curdashforce = Vector3.zero;
			}
		}
	
		if (sliding)
		{
			slidingtimer += Time.deltaTime;
			if (slidingtimer >= slidingtime)
			{
				CancelSlide();
			}
		}
		

		theflags = charcont.Move(moveDirection * Time.deltaTime);
		// Only a pure ceiling hit matches; flags that combine it with a side hit leave vertical
		// speed unchanged.
		if (theflags == CollisionFlags.Above)
		{
			moveDirection.y = 0f;
		}
		// The cooldown runs only after the dash has ended, and then restores dashavailable with a
		// fresh dashtimemax.
		if ((dashing == false) && (dashavailable == false))
		{
			dashtimer -= Time.deltaTime;
			if (dashtimer <= 0f)
			{
				dashavailable = true;
				dashtimer = dashtimemax;
			}
		}
		
		if (transform.position.y<-28f)
		{
			moveDirection.x = 0f;
		}

		
	}
	
	void FixedUpdate()
	{	
	}
	
	/// <summary>
	/// SetNewValues only stores stats; calling this afterwards is what rebuilds the derived forces
	/// and cooldown from them.
	/// </summary>
	public void Reset()
	{
		newjumpforce = new Vector3(jumpforce.x*0.9f+jumpforce.x*.1f*agilityvar,jumpforce.y*0.9f+jumpforce.y*.1f*agilityvar,jumpforce.z*0.9f+jumpforce.z*.1f*agilityvar);
		newacceleration = new Vector3(acceleration.x*.9f+.1f*acceleration.x*speedvar,acceleration.y*.9f+.1f*acceleration.y*speedvar,acceleration.z*.9f+.1f*acceleration.z*speedvar);
		newdesiredspeed = new Vector3(desiredspeed.x*.95f+desiredspeed.x*.05f*speedvar,desiredspeed.y,desiredspeed.z);
		newdashforce = dashforce;
		dashtimemax = 2f+.4f*((10f-staminavar));
		dashtimer = dashtimemax;
		moveDirection = Vector3.zero;
		grounded = false;
		jumping = false;
		if (sliding)
		{
			CancelSlide();
		}
		sliding = false;
		dashing = false;
		dashdurationtimer = 0f;
		running = false;
		dashavailable = true;
	}
	
	void OnCollisionEnter(Collision other)
	{
	}
	
	public void Jump()
	{
		if (sliding == true)
		{
			CancelSlide();
		}

		// A pending hop input is used up instead of jumping.
		if (awaitingHopInput)
		{
			awaitingHopInput = false;
		}
		else if (grounded == true) {
			moveDirection.y = newjumpforce.y;
			grounded = false;
		}
	}
	
	public void Dash()
	{
		if (dashavailable==true&&sliding==false)
		{
			moveDirection.y = newdashforce.y;
			dashing = true;
			dashavailable = false;
		}
	}
	
	public void Slide()
	{
		if (sliding == false && jumping == false && charcont.isGrounded == true)
		{
			sliding = true;
			transform.localScale = new Vector3(1f, .5f, 1f);
		}
	}
	
	public void CancelSlide()
	{
		slidingtimer = 0f;
		sliding = false;
		// Lifts the character by one unit as its scale returns from half to full height.
		transform.position = new Vector3(transform.position.x,transform.position.y+1f,transform.position.z);
		transform.localScale = new Vector3(1f, 1f, 1f);
	}
	
	public void Stumble()
	{
		awaitingHopInput = false;
		moveDirection.x = moveDirection.x * .4f;
	}
	
	public void SetNewValues(float speedv, float agilityv, float staminav, float reactionv)
	{
		speedvar = speedv;
		agilityvar = agilityv;
		staminavar = staminav;
		reactionvar = reactionv;
	}
	
	public void OnTriggerEnter (Collider other)
	{
	}
}
