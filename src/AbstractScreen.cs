using UnityEngine;
using Localization;

/**
 * all screens must extend this class to overwrite
 * its methods and set their localization elements
 */
public class AbstractScreen : MonoBehaviour
{
	/// <summary>
	/// Each mesh's GameObject name is used as its localization key.
	/// </summary>
	public tk2dTextMesh[] localizations;	//all relevant localization gameObjects

	void Awake ()
	{
		// Routes Awake through OnAwake so subclasses can override the startup step.
		OnAwake();
	}

	public virtual void OnAwake()
	{
		InitLocalization();
	}

	public virtual void InitScreen(UI ui){}
	public virtual void CleanUpScreen(UI ui){}

	public virtual void InitLocalization()
	{
		string locString;
		foreach (tk2dTextMesh l in localizations) {
			if (l != null) {
				locString = LocalizationManager.getLocalizedString(l.name, string.Empty);
				// A missing translation leaves the text set in the editor unchanged.
				if (locString != string.Empty)
				{
					l.text = locString;
					l.Commit();
				}
			} else {
				Debug.Log("WARNING: missing linked Localization @ " +  this.name);
			}
		}
	}
}
