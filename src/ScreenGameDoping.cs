/*
 * Plays a timed doping-test sequence. Lines of a localized text are printed one at a time at
 * random intervals while the bars animate. When the queue is empty, the bars stop and a verdict
 * based on GameManager.HasDoped appears. After a fixed delay, a positive result switches to the
 * main screen and a negative one to the results screen. Update does nothing until InitScreen sets
 * showEvaluation and fills the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenGameDoping : AbstractScreen
{
	private const float MIN_SAMPLE_TIME = 0.5f;
	private const float MAX_SAMPLE_TIME = 2.0f;
	private const float POSITIVE_DELAY = 3.0f;
	private const float NEGATIVE_DELAY = 3.0f;

	public tk2dTextMesh console;
	public Transform barsParent;
	public tk2dTextMesh verdict;
	private DopeControlBarAnimation[] bars;
	
	private bool  showEvaluation;
	private Queue<string> messageQ;
	private float passedTime;
	private float stepTime;
	
	public override void InitScreen(UI ui)
	{
		base.InitScreen(ui);

		console.text = string.Empty;
    	console.Commit();
    	verdict.text = string.Empty;
    	verdict.Commit();

		// get control bars
    	bars = barsParent.GetComponentsInChildren<DopeControlBarAnimation>();

    	// init queue
    	var txt = Localization.LocalizationManager.getLocalizedString("3c_Gibberish", "---");
    	// Each newline-separated line becomes one console step, and the "---" fallback gives a
    	// single step.
    	var messages = txt.Split('\n');

    	messageQ = new Queue<string>(messages);
    	InitNextStep();
    	stepTime = 0;
    	
    	Tutorial.Instance.ShowTutorial(new int[][] {new int[] {8, 0}});
    	
		showEvaluation = true;
		foreach (var bar in bars)
		{
			bar.StartAnimation();
		}
	}
	
	public override void CleanUpScreen(UI ui)
	{
		console.text = string.Empty;
    	console.Commit();
    	
		verdict.text = string.Empty;
    	verdict.Commit();

		base.CleanUpScreen(ui);
	}

	void Update()
	{
		if (showEvaluation)
		{
			// Time accumulates only in frames where no line is printed, and each print resets the
			// timer to a new random 0.5 to 2 second wait.
			if (passedTime >= stepTime)
			{
				if (messageQ.Count > 0) 
				{ // present next line
					console.text += messageQ.Dequeue() + "\n";
			    	console.Commit();
					InitNextStep();
				}
				else
				{ // done w/ message, show verdict
	    			// The flag is cleared first, so the verdict and its coroutine start only once.
	    			showEvaluation = false;

					foreach (var bar in bars)
					{
						bar.StopAnimation();
					}

	    			ShowVerdict();
				}
			}
			else // waiting for next step
			{
				passedTime += Time.deltaTime;			
			}
		}
	}

	void ShowVerdict()
	{
		if (GameManager.Instance.HasDoped)
		{
			Tutorial.Instance.ShowTutorial(new int[][] {new int[] {9, 0}});
			verdict.text = Localization.LocalizationManager.getLocalizedString("3c_Positive", "---");
			StartCoroutine(ProceedPositive());
		}
		else
		{
			Tutorial.Instance.ShowTutorial(new int[][] {new int[] {10, 0}});
			verdict.text = Localization.LocalizationManager.getLocalizedString("3c_Negative", "---");
			StartCoroutine(ProceedNegative());
		}
		verdict.Commit();
	}

	void InitNextStep()
	{
		passedTime = 0;
		stepTime = Random.Range(MIN_SAMPLE_TIME, MAX_SAMPLE_TIME);
	}
	
	IEnumerator ProceedNegative()
	{
		yield return new WaitForSeconds(NEGATIVE_DELAY);
		UI.Instance.ShowScreen(UI.Screens.GameResults);
	}

	IEnumerator ProceedPositive()
	{
		yield return new WaitForSeconds(POSITIVE_DELAY);
		UI.Instance.ShowScreen(UI.Screens.Main);
	}
	
	
	
	
}
