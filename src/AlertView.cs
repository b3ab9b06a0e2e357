/*
 * Fills an alert panel from localization keys and forwards its button press to a callback the
 * caller supplies. When a key has no translation, the key itself is shown. Awake pins the panel at
 * a fixed depth and sets the page title. SetContent must run before the button can be pressed,
 * because that is where buttonAction is stored and where the four renderer groups get their
 * materials.
 */
using UnityEngine;
using System;

public class AlertView : MonoBehaviour
{
	public tk2dTextMesh pageTitle, headline, text, btnTitle, btnText;
	public tk2dButtonBTR btn;
	public Renderer[] Material1Ren = new Renderer[3];
	public Renderer[] Material2Ren = new Renderer[3];
	public Renderer[] Material3Ren = new Renderer[3];
	public Renderer[] Material4Ren = new Renderer[3];
	public Renderer image;
	public Action<string> buttonAction;
	public Material Material1, Material2, Material3, Material4;

	// Use this for initialization
	void Awake ()
	{
		transform.position = new Vector3(0,0,0.01f);
		pageTitle.text = Localization.LocalizationManager.getLocalizedString("AlertView_PageTitle","***");
		pageTitle.Commit();
	}

	void OnDestroy()
	{
		
	}

	/// <summary>
	/// The headline and the button title are upper-cased after lookup. Each text mesh needs Commit
	/// before its new text shows.
	/// </summary>
	public void SetContent(string keyHeadline, string keyText, string keyBtnTitle, string keyBtnText, Texture2D img, Action<string> buttonAction)
	{
		headline.text = Localization.LocalizationManager.getLocalizedString(keyHeadline, keyHeadline).ToUpper();
		headline.Commit();

		text.text = Localization.LocalizationManager.getLocalizedString(keyText, keyText);
		text.Commit();

		btnTitle.text = Localization.LocalizationManager.getLocalizedString(keyBtnTitle, keyBtnTitle).ToUpper();
		btnTitle.Commit();

		btnText.text = Localization.LocalizationManager.getLocalizedString(keyBtnText, keyBtnText);
		btnText.Commit();

		image.material.mainTexture = img;
		this.buttonAction = buttonAction;

		for (int i = 0; i < Material1Ren.Length; i++)
		{
			Material1Ren[i].material = Material1;
		}
		for (int i = 0; i < Material2Ren.Length; i++)
		{
			Material2Ren[i].material = Material2;
		}
		for (int i = 0; i < Material3Ren.Length; i++)
		{
			Material3Ren[i].material = Material3;
		}
		for (int i = 0; i < Material4Ren.Length; i++)
		{
			Material4Ren[i].material = Material4;
		}
	}

	/// <summary>
	/// The button calls this by name and passes an empty string to the callback.
	/// </summary>
	private void TK2D_OnBtnOkPressed()
    {
        buttonAction(string.Empty);
    }
}
