using System;
using System.Collections.Generic;
using UnityEngine;

public enum HighscoreType
{
	None,
	Global,
	Domestic
}

public class PlayerScore
{
	public int Id;
	public string Nickname;
	public int Score;
	public int Rank;
	public int RankGlobal;
}

public class UpdatedScoresEventArgs : EventArgs
{
	public HighscoreType Type;
	public List<PlayerScore> Scores;
}

/// <summary>
/// Holds the player's scores and ranks and the highscore lists loaded from the server. Made on first
/// use; made again once the engine has destroyed it.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	private static ScoreManager _instance;

	public static ScoreManager Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = new GameObject("ScoreManager").AddComponent<ScoreManager>();
				DontDestroyOnLoad(_instance);
			}
			return _instance;
		}
	}

	public event EventHandler UpdatedScores;
	public event EventHandler PlayerRanksUpdated;

	public int LastScore { get; private set; }
	public int GlobalRank { get; set; }
	public int LocalRank { get; set; }
	public List<PlayerScore> GlobalScores = new List<PlayerScore>();
	public List<PlayerScore> DomesticScores = new List<PlayerScore>();

	public int CurrentScore
	{
		get { return Settings.Instance.GameHighScore; }
	}

	/// <summary>
	/// Returns whether the run is a new highscore. A caught player is blocked and nothing is recorded;
	/// a new highscore is submitted, or cached while offline.
	/// </summary>
	public bool GameFinishedWith(int score, double timestamp, bool caught)
	{
		if (caught)
		{
			Settings.Instance.BlockUser();
			return false;
		}
		LastScore = score;
		if (score <= Settings.Instance.GameHighScore) return false;
		Settings.Instance.GameHighScore = score;
		PlayerPrefs.Save();
		if (Connection.InternetAvailable) ServerManager.Instance.SubmitScore(score, timestamp);
		else OfflineManager.Instance.CacheScoreSubmission(score, timestamp);
		return true;
	}

	/// <summary>
	/// Reads the server's answer: "scores" (the list of that type; None is the global one) and
	/// "player" (the player's own entry or null). After None the domestic list is asked for.
	/// </summary>
	public void UpdateScores(Dictionary<string, object> dict, HighscoreType type)
	{
		if (dict == null || !dict.ContainsKey("scores")) return;
		List<PlayerScore> scores = new List<PlayerScore>();
		foreach (object o in (List<object>)dict["scores"]) scores.Add(ToPlayerScore((Dictionary<string, object>)o));
		if (type == HighscoreType.Domestic) DomesticScores = scores;
		else GlobalScores = scores;

		Dictionary<string, object> me = dict.ContainsKey("player") ? dict["player"] as Dictionary<string, object> : null;
		if (me != null)
		{
			PlayerScore own = ToPlayerScore(me);
			GlobalRank = own.RankGlobal;
			LocalRank = own.Rank;
		}
		if (PlayerRanksUpdated != null) PlayerRanksUpdated(this, EventArgs.Empty);
		if (type == HighscoreType.None) ServerManager.Instance.LoadScores(HighscoreType.Domestic);
		// Boards open on the global list, so an update shows that one.
		if (UpdatedScores != null) UpdatedScores(this, new UpdatedScoresEventArgs { Type = HighscoreType.Global, Scores = GlobalScores });
	}

	private static PlayerScore ToPlayerScore(Dictionary<string, object> d)
	{
		return new PlayerScore { Id = Convert.ToInt32(d["id"]), Nickname = (string)d["nickname"], Score = Convert.ToInt32(d["score"]),
			Rank = Convert.ToInt32(d["rank"]), RankGlobal = Convert.ToInt32(d["rank_global"]) };
	}

	public void FlushAllScores()
	{
		GlobalScores = new List<PlayerScore>();
		DomesticScores = new List<PlayerScore>();
		GlobalRank = 0;
		LocalRank = 0;
		if (UpdatedScores != null) UpdatedScores(this, new UpdatedScoresEventArgs { Type = HighscoreType.Global, Scores = GlobalScores });
	}

	/// <summary>
	/// A board cleans itself when it starts, so fresh lists are asked for to fill it.
	/// </summary>
	public void RegisterBlackboard(Blackboard board)
	{
		ServerManager.Instance.LoadScores(HighscoreType.None);
	}

	/// <summary>
	/// Rank category 1..9: the whole part of the average attribute.
	/// </summary>
	public string GetCharGradeRank(float average)
	{
		return Localization.LocalizationManager.getLocalizedString("RANK_CAT_" + Math.Min(9, Math.Max(1, (int)average)), "---");
	}
}
