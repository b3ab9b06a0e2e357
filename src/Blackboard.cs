/*
 * Shows a highscore list, global or domestic, on a fixed set of child rows. It registers with
 * ScoreManager in Start and redraws from the event's list and type whenever UpdatedScores fires.
 * ShowScores redraws from the lists ScoreManager already holds. Each redraw sets the tab sprites,
 * clears every row, then fills rows from the top.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Blackboard : MonoBehaviour
{
	private ScoreManager scoreManager;
	public BlackboardRow[] rows;
	public tk2dSlicedSprite globalButton, domesticButton;
	public tk2dTextMesh domesticButtonLabel;
	private HighscoreType displayedType;

	/// <summary>
	/// Sorts rows by case-insensitive GameObject name, so the order in which rows are filled
	/// depends only on their names.
	/// </summary>
	public class RowNameComparer : System.Collections.IComparer
	{
	    int System.Collections.IComparer.Compare( System.Object x, System.Object y )  
	    {
	        return new System.Collections.CaseInsensitiveComparer().Compare(((x as BlackboardRow).gameObject).name, ((y as BlackboardRow).gameObject).name);
	    }
	}

	// Use this for initialization
	void Awake ()
	{
		rows = gameObject.GetComponentsInChildren<BlackboardRow>();
		System.Array.Sort(rows, new RowNameComparer());
		domesticButtonLabel.text = Localization.LocalizationManager.getLocalizedString("COUNTRY_AT","AT");
    	domesticButtonLabel.Commit();
	}

	// Use this for initialization
	void Start ()
	{
		scoreManager = ScoreManager.Instance;
		scoreManager.RegisterBlackboard(this);
		Clean();
		displayedType = HighscoreType.Global;
		ScoreManager.Instance.UpdatedScores += new System.EventHandler(UpdateBoard);
	}

	void OnDestroy()
	{
		rows = null;
	}
	
	private void Clean()
	{
		foreach (BlackboardRow row in rows) row.CleanRow();
	}
	
	void Build(List<PlayerScore> scores)
	{
		int start = 0;

		// With fewer than ten rows and more than eight scores, the list is shifted to keep the
		// user's entry visible. A user at index 0 to 2 starts the list at 0, and a user at index 7
		// or later starts it at 2. A user at index 3 to 6, or one not found, starts it at 1. For
		// example, a user at index 8 starts the list at index 2.
		if (rows.Length < 10 && scores.Count > 8)
		{
			int idx = -1;
			for (int i = 0; i < scores.Count; i++)
			{
				if (scores[i].Id == Settings.Instance.UserId)
				{
					idx = i;
					break;
				}
			}

			if (idx < 0)
				start = 1;
			else if (idx <= 2)
			{
				start = 0;
			}
			else if (idx >= 7)
			{
				start = 2;
			}
			else
			{
				start = 1;
			}
		}

		int rank, j = 0;
		for (int i = start; i < scores.Count; i++)
		{
			// The Domestic view shows Rank and other views show RankGlobal. Scores past the last
			// row are skipped.
			rank = displayedType == HighscoreType.Domestic ? scores[i].Rank : scores[i].RankGlobal;
			if (j < rows.Length)
				rows[j++].SetRow(scores[i].Nickname, rank, scores[i].Score);
		}
	}

	public void UpdateBoard(object sender, System.EventArgs e)
	{
		UpdatedScoresEventArgs scoresArgs = (UpdatedScoresEventArgs)e;
		UpdateTabButtons(scoresArgs.Type);
		Clean();
		Build(scoresArgs.Scores);
	}

	public void ShowScores(HighscoreType type)
	{
		UpdateTabButtons(type);
		Clean();
		if (type == HighscoreType.Global)
			Build(ScoreManager.Instance.GlobalScores);
		else
			Build(ScoreManager.Instance.DomesticScores);
	}

	void UpdateTabButtons(HighscoreType type)
	{
		displayedType = type;
		if (type == HighscoreType.Domestic)
		{
			domesticButton.spriteId = domesticButton.GetSpriteIdByName("ExpandableBlueNF");
			globalButton.spriteId = globalButton.GetSpriteIdByName("ExpandableGrey");
		}
		else if (type == HighscoreType.Global)
		{
			globalButton.spriteId = globalButton.GetSpriteIdByName("ExpandableBlueNF");
			domesticButton.spriteId = domesticButton.GetSpriteIdByName("ExpandableGrey");
		}
	}
}
