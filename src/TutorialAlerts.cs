/*
 * Tracks which of 17 in-game tutorials are still active, one PlayerPrefs int per tutorial
 * defaulting to 1, and shows them as alert views through the shell. ShowTutorial takes a chain of
 * (tutorial id, screen) pairs, shows the first if its tutorial is active, and wires the alert
 * button to continue with the rest. A tutorial is marked inactive when the chain moves to another
 * tutorial or ends.
 */
using UnityEngine;
using System;

public struct TutorialScreen{
  public int id{ get; set; }
  public int screen{ get; set; }
}

public sealed class Tutorial {
  private const bool FORCE_TUTORIAL_CLEANING = false;

  private const int NUM_TUTORIALS = 17;
  string[] tutorialKeys;
  int[] tutorialActive;

  private bool showSecondScreen = false;
  
  private Tutorial(){
    this.InitPlayerPrefs();    
  }
  
  private static readonly Tutorial instance = new Tutorial();
  public static Tutorial Instance {
      get {
          return instance;
      }
  }
  
  
  public void InitPlayerPrefs(){

    this.tutorialKeys = new string[Tutorial.NUM_TUTORIALS];
    this.tutorialActive = new int[Tutorial.NUM_TUTORIALS];
    for(int i = 0; i<Tutorial.NUM_TUTORIALS; i++){
      // Keys run from TUTORIAL_0_KEY to TUTORIAL_16_KEY, and ids index these arrays directly, so
      // an id outside 0 to 16 throws.
      this.tutorialKeys[i] = "TUTORIAL_" + i + "_KEY";   
      this.tutorialActive[i] = PlayerPrefs.GetInt(this.tutorialKeys[i], 1);          
    }
  }

  public void ShowTutorial(params int[][] tuts) {

    if(tuts.Length > 0){
      int tutId = tuts[0][0];
      int tutScreen = tuts[0][1];
      // An inactive first tutorial shows nothing and drops the rest of the chain.
      if(this.tutorialActive[tutId] == 1){
        // Icons are named by the one-based id padded to two digits, e.g. id 4 loads Tutorial05.
        String iconName = String.Format("Tutorial{0, 2:00}",(tutId + 1));
        Texture2D icon = Resources.Load(iconName) as Texture2D;

        Action<string> buttonAction = null;
        
        if(tuts.Length == 1){
          buttonAction = ((str) => { 
            DeactivateTutorial(tutId);
            HideTutorial();
          });
        } else {
          int[][] followups = new int[tuts.Length-1][];
          for(int i = 1; i < tuts.Length; i++){
            followups[i-1] = tuts[i];
          }
          bool nextIsSameTutorial = false;
          if(tuts[1][0] == tutId){
            nextIsSameTutorial = true;
          }
          if(!nextIsSameTutorial){
            buttonAction = ((str) => {
              DeactivateTutorial(tutId);
              // An inactive next id shows nothing, so the current alert is closed first.
              HideTutorial();
              this.ShowTutorial(followups);
            });
          } else {
            // When the next pair is the same tutorial, the button only advances, without
            // deactivating or hiding, so that tutorial is still active when the next call checks
            // it.
            buttonAction = ((str) => {
              this.ShowTutorial(followups);
            });
          }
        }
        // The title key ignores the screen; the body key adds 2 to it, e.g. id 2 screen 0 uses
        // INGAME_ALERT_3_1 and INGAME_ALERT_3_2.
        Shell.Instance.ShowAlertView(
          "INGAME_ALERT_" + (tutId + 1) + "_1",
          "INGAME_ALERT_" + (tutId + 1) + "_" + (tutScreen + 2),
          icon,
          buttonAction
        );
      }
    }
  }
  private void HideTutorial(){
    Shell.Instance.HideAlertView();
  }

  private void DeactivateTutorial(int tutId){
    this.tutorialActive[tutId] = 0;
    PlayerPrefs.SetInt(this.tutorialKeys[tutId], this.tutorialActive[tutId]);
  }
}
