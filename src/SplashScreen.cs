/*
 * Draws a splash texture scaled to cover the whole screen while keeping its aspect ratio, fades it
 * out, then destroys itself and the blocker object. Start computes the draw rectangle once. Update
 * advances a real-time timer and derives alpha from it, and a click before the fade skips straight
 * to its end. OnGUI draws the texture with that alpha.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {
	
	public Texture2D splashelladex;
	private float timer;

	public float timeforFein=4.0f;
	private const float FADE_OUT_TRIGGER= 4.0f;
	private const float FADE_OUT_TIME=0.1f;
	private float alpha;

	public GameObject blocker;
	
	private Rect aspectrect;

	
	// Use this for initialization
	void Start () {
		//adjust Gui (keep aspectratio and stretch whole screen)
		float screenaspect=(1.0f/ Screen.height * Screen.width);
		float activeSplashaspect=(1.0f/ splashelladex.height * splashelladex.width);
		// If the screen is relatively wider, the texture takes full width and overflows
		// vertically: a 1024x768 texture on 1920x1080 becomes 1920x1440 at y = -180. Otherwise it
		// takes full height and overflows the sides.
		if (activeSplashaspect <= screenaspect) {
			aspectrect = new Rect (0, Screen.height / 2f -1.0f* splashelladex.height / splashelladex.width * Screen.width / 2, Screen.width * 1.0f, 1.0f * splashelladex.height / splashelladex.width * Screen.width);
		} else {
			aspectrect = new Rect (Screen.width/2f - 1.0f * splashelladex.width / splashelladex.height * Screen.height/2 , 0, 1.0f * splashelladex.width / splashelladex.height * Screen.height,Screen.height * 1.0f);
		}
		
		timer = 0;
		alpha = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// Dividing by timeScale keeps the timer in real seconds when the game is slowed.
		timer += Time.deltaTime / Time.timeScale;
		// Alpha is 2 * (timeforFein - timer): with the default 4 it stays above 1 until 3.5 s,
		// reaches 0 at 4 s, then goes negative and triggers destruction.
		alpha = ((timeforFein)*2 - timer*2);

		if (alpha<0){
			Destroy (blocker);
			Destroy (this.gameObject);
		}
		// A click jumps the timer to timeforFein, so alpha turns negative on the next frame and
		// the splash is removed.
		if (Input.GetKeyDown(KeyCode.Mouse0) && timer<timeforFein){
			timer=timeforFein;
		}
	}
	
	void OnGUI () {
		GUI.color = new Color(1,1,1,alpha);
		GUI.DrawTexture(aspectrect , splashelladex);
	}

}
