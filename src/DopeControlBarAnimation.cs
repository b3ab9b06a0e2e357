/*
 * Makes a sliced sprite's height wander like a jittering bar. Each step picks a random target
 * height and duration. Update lerps from the step's starting height toward that target, then
 * chains a new step, until StopAnimation is called.
 */
using System;
using UnityEngine;

public class DopeControlBarAnimation : MonoBehaviour
{
	private tk2dSlicedSprite sprite;

	private bool animate;

	private float passedTime;
	private float stepTime;

	private float oldY;
	private float newY;

    private void Awake()
    {
        sprite = gameObject.GetComponent<tk2dSlicedSprite>();
    }

    private void Update ()
	{
	    if(animate)
	    {
	        if (passedTime >= stepTime)
	        {
	            InitNextStep();
	        }
	        else
	        {
	            float fraction = passedTime / stepTime;
	            sprite.dimensions = new Vector2(sprite.dimensions.x, Mathf.Lerp(oldY, newY, fraction));
	        }

	        passedTime += Time.deltaTime;
	    }
	}

	public void StartAnimation()
	{
	    InitNextStep();
	    animate = true;
	}

    public void StopAnimation()
	{
	    animate = false;
	}

    private void InitNextStep()
    {
        oldY = sprite.dimensions.y;
        // Targets fall between 10 and 110, and steps last 0.5 to 1 second. oldY captures the live
        // height, so each step starts where the last one ended, with no jump.
        newY = UnityEngine.Random.Range(10f, 110f);
        passedTime = 0f;
        stepTime = UnityEngine.Random.Range(0.5f, 1f);
    }
}
