/*
 * Holds inspector-assigned references to the menu screens' root objects, text meshes, buttons and
 * sliced-sprite bars. Fields are grouped per screen, and the prefix before the underscore names
 * the group, matching the screen headings in the comments. The class has no methods; it only
 * stores these references. Array fields carry default lengths in their initializers, but Unity
 * serializes public arrays, so the length stored in the inspector replaces these defaults once the
 * component is saved in a scene or prefab.
 */
using UnityEngine;
using CydaNix;


public class referencer : MonoBehaviour
{
	//Menu 1c
	public GameObject m1c_Menu;
	public tk2dTextMesh m1c_Playername;
	public tk2dTextMesh m1c_OkButtonMainText;
	public tk2dTextMesh m1c_OkButtonDescription;
	public tk2dButtonBTR m1c_Okbutton;

	//Menu 2a - Main
	public tk2dTextMesh m2a_PlayMainText;
	public tk2dTextMesh m2a_PlayDescription;
	public tk2dButtonBTR m2a_Playbutton;
	public tk2dTextMesh m2a_HighscoreMainText;
	public tk2dTextMesh m2a_HighscoreDescription;
	public tk2dButtonBTR m2a_Highscorebutton;
	public tk2dTextMesh m2a_AttributesMainText;
	public tk2dTextMesh m2a_AttributesDescription;
	public tk2dButtonBTR m2a_Attributesbutton;
	public tk2dTextMesh m2a_QuizMainText;
	public tk2dTextMesh m2a_QuizDescription;
	public tk2dButtonBTR m2a_Quizbutton;

	//Menu 2b - Highscores
	public GameObject m2b_Menu;
	/// <summary>
	/// Ranks, Names and Points each default to ten slots, so the three arrays have the same length
	/// unless the inspector changes one of them.
	/// </summary>
	public tk2dTextMesh[] m2b_Ranks = new tk2dTextMesh[10];
	public tk2dTextMesh[] m2b_Names = new tk2dTextMesh[10];
	public tk2dTextMesh[] m2b_Points = new tk2dTextMesh[10];

	/// <summary>
	/// Worldwide and MyCountry each have a label and a button of their own.
	/// </summary>
	public tk2dTextMesh m2b_Worldwide;
	public tk2dTextMesh m2b_MyCountry;
	public tk2dButtonBTR m2b_WorldwideButton;
	public tk2dButtonBTR m2b_MyCountryButton;

	public tk2dTextMesh m2b_WebbuttonMainText;
	public tk2dTextMesh m2b_WebbuttonDescription;
	public tk2dButtonBTR m2b_Webbutton;
	public tk2dTextMesh m2b_BackbuttonMainText;
	public tk2dTextMesh m2b_BackbuttonDescription;
	public tk2dButtonBTR m2b_Backbutton;

	//Menu 3a - Before Game
	public GameObject m3a_Menu;
	/// <summary>
	/// Two position texts and one start button make up this group.
	/// </summary>
	public tk2dTextMesh m3a_WorldwidePosition;
	public tk2dTextMesh m3a_MyCountryPosition;
	public tk2dTextMesh m3a_StartbuttonMainText;
	public tk2dTextMesh m3a_StartbuttonDescription;
	public tk2dButtonBTR m3a_Startbutton;

	//Menu 3b - Game
	public GameObject m3b_Menu;
	public tk2dTextMesh m3b_Time;
	public tk2dTextMesh m3b_Dash;
	public tk2dTextMesh m3b_DistanceCounter;
	public tk2dTextMesh m3b_Distance;
	/// <summary>
	/// These two are sliced sprites rather than text meshes, unlike the other in-game fields except
	/// the pause button.
	/// </summary>
	public tk2dSlicedSprite m3b_Timebar;
	public tk2dSlicedSprite m3b_Dashpoint;
	public tk2dButtonBTR m3b_Pausebutton;

	//Menu 3c - Doping
	public GameObject m3c_Menu;
	public tk2dTextMesh m3c_DopingControl;
	public tk2dTextMesh m3c_DopingText;
	public tk2dTextMesh m3c_DopingResult;
	/// <summary>
	/// Eight bars by default, a count that appears nowhere else in this class.
	/// </summary>
	public tk2dSlicedSprite[] m3c_Visualbars = new tk2dSlicedSprite[8];

	//Menu 3d - Game Results
	public GameObject m3d_Menu;
	public tk2dTextMesh m3d_Result;

	public tk2dTextMesh m3d_MainmenuMainText;
	public tk2dTextMesh m3d_MainmenuDescription;
	public tk2dButtonBTR m3d_Mainmenu;
	public tk2dTextMesh m3d_RestartMainText;
	public tk2dTextMesh m3d_RestartDescription;
	public tk2dButtonBTR m3d_Restart;
	public tk2dTextMesh m3d_ScoresMainText;
	public tk2dTextMesh m3d_ScoresDescription;
	public tk2dButtonBTR m3d_Scores;

	//Menu 3e - Quick Highscores
	public GameObject m3e_Menu;
	public tk2dTextMesh m3e_Result;
	public tk2dTextMesh m3e_BackMainText;
	public tk2dTextMesh m3e_BackDescription;
	public tk2dButtonBTR m3e_Back;
	/// <summary>
	/// Seven rows by default, three fewer than the ten rows in the 2b highscore arrays.
	/// </summary>
	public tk2dTextMesh[] m3e_Ranks = new tk2dTextMesh[7];
	public tk2dTextMesh[] m3e_Names = new tk2dTextMesh[7];
	public tk2dTextMesh[] m3e_Points = new tk2dTextMesh[7];

	//Menu 3f - Pause Screen
	public GameObject m3f_Menu;
	public tk2dTextMesh m3f_CurrentPosition;
	public tk2dTextMesh m3f_GamePaused;

	public tk2dTextMesh m3f_ResumeMainText;
	public tk2dTextMesh m3f_ResumeDescription;
	public tk2dButtonBTR m3f_Resume;
	public tk2dTextMesh m3f_RestartMainText;
	public tk2dTextMesh m3f_RestartDescription;
	public tk2dButtonBTR m3f_Restart;
	public tk2dTextMesh m3f_QuitMainText;
	public tk2dTextMesh m3f_QuitDescription;
	public tk2dButtonBTR m3f_Quit;

	//Menu 4a - Informations
	public GameObject m4a_Menu;
	public tk2dTextMesh m4a_RankText;
	public tk2dTextMesh m4a_Rank;
	public tk2dTextMesh m4a_PlayernameText;
	public tk2dTextMesh m4a_Playername;
	public tk2dTextMesh m4a_FansText;
	public tk2dTextMesh m4a_Fans;
	public tk2dTextMesh m4a_AtributeSpeed;
	public tk2dTextMesh m4a_AtributeReaction;
	public tk2dTextMesh m4a_AtributeStamina;
	public tk2dTextMesh m4a_AtributeAgility;
	public tk2dTextMesh m4a_AtributeEducation;
	/// <summary>
	/// Bars, maximum bars and value texts each default to five slots, the same count as the five
	/// attribute labels above.
	/// </summary>
	public tk2dSlicedSprite[] m4a_Attributebars = new tk2dSlicedSprite[5];
	public tk2dSlicedSprite[] m4a_AttributebarsMax = new tk2dSlicedSprite[5];
	public tk2dTextMesh[] m4a_AttributeValues = new tk2dTextMesh[5];

	public tk2dTextMesh m4a_TrainingMainText;
	public tk2dTextMesh m4a_TrainingDescription;
	public tk2dButtonBTR m4a_Training;
	public tk2dTextMesh m4a_EducateMainText;
	public tk2dTextMesh m4a_EducateDescription;
	public tk2dButtonBTR m4a_Educate;

	public tk2dTextMesh m4a_BackMainText;
	public tk2dTextMesh m4a_BackDescription;
	public tk2dButtonBTR m4a_Back;

	//Menu 4b - Training In Game
	public GameObject m4b_Menu;
	public tk2dTextMesh m4b_Collected;
	public tk2dTextMesh m4b_Dash;

	/// <summary>
	/// Four counters, one for each powerup slot on the training screen.
	/// </summary>
	public tk2dTextMesh m4b_Powerup1Counter;
	public tk2dTextMesh m4b_Powerup2Counter;
	public tk2dTextMesh m4b_Powerup3Counter;
	public tk2dTextMesh m4b_Powerup4Counter;

	public tk2dSlicedSprite m4b_Dashpoint;
	public tk2dButtonBTR m4b_Pausebutton;

	//4c - Training Results
	public GameObject m4c_Menu;
	public tk2dTextMesh m4c_RankText;
	public tk2dTextMesh m4c_Rank;
	public tk2dTextMesh m4c_WeeklyImprovement;

	public tk2dTextMesh m4c_CounterSpeedPowerups;
	public tk2dTextMesh m4c_CounterReactionPowerups;
	public tk2dTextMesh m4c_CounterStaminaPowerups;
	public tk2dTextMesh m4c_CounterAgilityPowerups;
	public tk2dTextMesh m4c_Total;

	/// <summary>
	/// Four slots by default, one fewer than in 4a, and the same count as the four powerup counters
	/// above.
	/// </summary>
	public tk2dSlicedSprite[] m4c_WeeklyAttributebars = new tk2dSlicedSprite[4];
	public tk2dTextMesh[] m4c_WeeklyAttributeValues = new tk2dTextMesh[4];

	public tk2dSlicedSprite[] m4c_Attributebars = new tk2dSlicedSprite[4];
	public tk2dSlicedSprite[] m4c_AttributebarsMax = new tk2dSlicedSprite[4];
	public tk2dTextMesh[] m4c_AttributeValues = new tk2dTextMesh[4];

	public tk2dTextMesh m4c_ReplayMainText;
	public tk2dTextMesh m4c_ReplayDescription;
	public tk2dButtonBTR m4c_Replay;
	public tk2dTextMesh m4c_BackMainText;
	public tk2dTextMesh m4c_BackDescription;
	public tk2dButtonBTR m4c_Back;

	//xx - Info message
	public GameObject mXX_Menu;
	/// <summary>
	/// A plain Renderer rather than a tk2d type, unlike the text and button fields around it.
	/// </summary>
	public Renderer mXX_Notification;
	public tk2dTextMesh mXX_HeaderText;
	public tk2dTextMesh mXX_InforText;

	public tk2dTextMesh mXX_OkMainText;
	public tk2dTextMesh mXX_OkDescription;
	public tk2dButtonBTR mXX_Ok;


}
