/*
 * Lets the player pick one power-up from the inventory before a run. Each box is named "Box" plus
 * a type suffix. InitScreen counts the matching PowerUp.PU instances, shows each count and
 * disables empty boxes. TK2D_SelectPU toggles a selection, highlights its frame and passes the
 * resolved type to PUManager, which is cleared when nothing is selected. CleanUpScreen removes any
 * highlight.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ScreenPUSelector : AbstractScreen
{
	// quick PU activation cheat
	private bool PU_CHEAT_ACTIVE = false;

	public GameManager gm;
	public GameObject[] puBoxes;
	private PowerUp.PUManager pum;
	private string currentSelection;

	public override void InitScreen(UI ui)
	{		
		base.InitScreen(ui);

		Tutorial.Instance.ShowTutorial(new int[][] {new int[] {15, 0}, new int[] {15, 1}});
		
		currentSelection = string.Empty;

		pum = PowerUp.PUManager.Instance;

		List<PowerUp.IPowerUp> inventory = pum.Inventory;

		int count;
		foreach (GameObject box in puBoxes) 
		{
			// Drops the first three characters, so a box named "BoxX" maps to type PowerUp.PUX.
			string puName = box.name.Substring(3);
			tk2dTextMesh countText = box.transform.Find("PUCount").GetComponent<tk2dTextMesh>();

			// count specific pu types in powerups
			count = inventory.Count((e) => e.GetType() == System.Type.GetType("PowerUp.PU" + puName));

			countText.text = count + "X";
			countText.Commit();
			box.GetComponent<tk2dButtonBTR>().enabled = (count > 0);
			GameObject disabler = box.transform.Find("Disabler").gameObject;
			disabler.SetActive((count == 0));
			box.transform.Find("CHEAT").gameObject.SetActive(PU_CHEAT_ACTIVE);
		}
	}

	public void TK2D_SelectPU(List<string> args)
	{
		string newSelection = args[0];

		// Pressing the selected box again deselects it. Pressing another box moves the highlight
		// to the new box.
		if (currentSelection == newSelection)
		{
			SetSelection(newSelection, false);
			currentSelection = string.Empty;
		}
		else
		{
			if (currentSelection != string.Empty)
			{ // deselect current
				SetSelection(currentSelection, false);
			}
			SetSelection(newSelection, true);
			currentSelection = newSelection;
		}

		if (currentSelection != string.Empty)
		{
			try
			{
				System.Type type = System.Type.GetType("PowerUp.PU" + newSelection);
				pum.SelectPU(type);
			}
			catch (System.Exception)
			{
				Debug.LogError("Found inexisting PowerUp Type : PowerUp.PU" + args[0] + ". Check tk2dButtonBTR's Message Argument");
				pum.ClearSelectedPU();
			}
		}
		else
		{
			pum.ClearSelectedPU();
		}
	}

	private void SetSelection(string puTypeString, bool active)
	{
		// The frame is found by path, so each box must sit under "Inventory" and hold a "White"
		// child. A selected frame gets a border twice as thick as an unselected one.
		GameObject whiteFrame = transform.Find("Inventory/Box"+puTypeString+"/White").gameObject;
		tk2dSlicedSprite frameSprite = whiteFrame.GetComponent<tk2dSlicedSprite>();

		if (active)
		{
			frameSprite.color = new Color(1,0.80784315f,0);
			frameSprite.SetBorder(0.03125f, 0.03125f, 0.03125f, 0.03125f);
		}
		else
		{
			frameSprite.color = Color.white;
			frameSprite.SetBorder(0.015625f, 0.015625f, 0.015625f, 0.015625f);
		}
	}

	public void TK2D_ClearSelectedPU()
	{
		pum.ClearSelectedPU();
	}

	public override void CleanUpScreen(UI ui)
	{
		if (currentSelection != string.Empty)
		{ // deselect current
			SetSelection(currentSelection, false);
			currentSelection = string.Empty;
		}
		base.CleanUpScreen(ui);
	}

	/// <summary>
	/// Adds one new instance of the named type, then refreshes that box's count and enabled state
	/// the same way InitScreen does.
	/// </summary>
	public void TK2D_PU_CHEAT(List<string> args)
	{
		string puType = args[0];
		
		System.Type type = System.Type.GetType("PowerUp.PU" + puType);
		GameObject box = GameObject.Find("Box" + puType);
		pum.CHEAT_ADD_PU((PowerUp.IPowerUp) System.Activator.CreateInstance(type));
		tk2dTextMesh countText = box.transform.Find("PUCount").GetComponent<tk2dTextMesh>();
		int count = pum.Inventory.Count(e => e.GetType() == System.Type.GetType("PowerUp.PU" + puType));
		countText.text = count + "X";
		countText.Commit();
		box.GetComponent<tk2dButtonBTR>().enabled = (count > 0);					
		GameObject disabler = box.transform.Find("Disabler").gameObject;
		disabler.SetActive((count == 0));
	}
}
