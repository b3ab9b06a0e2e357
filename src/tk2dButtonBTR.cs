using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's button: a press sends messageName with messageArguments to targetObject and, when
/// messageShowScreen is set, shows that screen first.
/// </summary>
public class tk2dButtonBTR : tk2dButton
{
	public List<string> messageArguments = new List<string>();
	public UI.Screens messageShowScreen = UI.Screens.NONE;

	public override void Press()
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		// Through TK2D_ShowScreen, so the screen hit is counted as for any other screen change.
		if (messageShowScreen != UI.Screens.NONE)
		{
			UI.Instance.TK2D_ShowScreen(((int)messageShowScreen).ToString());
		}
		if (targetObject != null && !string.IsNullOrEmpty(messageName))
		{
			targetObject.SendMessage(messageName, messageArguments);
		}
	}
}
