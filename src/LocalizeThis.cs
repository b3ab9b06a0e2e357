/*
 * At start, replaces this object's tk2d text mesh text with the localized string for myID,
 * upper-cased if asked. It leaves the text untouched when myID is empty, no text mesh is present
 * or the lookup yields an empty string.
 */
using UnityEngine;

public class LocalizeThis : MonoBehaviour {
    
    public bool forceUpperCase = false;
    public string myID = string.Empty;
  
    void Start() {
        if(this.myID != string.Empty) {
        	tk2dTextMesh text = gameObject.GetComponent<tk2dTextMesh>();
        
        	string localizedString = string.Empty;
        	localizedString = Localization.LocalizationManager.getLocalizedString(this.myID, "---");
        	if(text != null && localizedString != string.Empty) {
        		text.text = forceUpperCase ? localizedString.ToUpper() : localizedString;
				text.Commit();
        	}   
        }     
    }   
}
