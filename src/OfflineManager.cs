using System.Globalization;

/// <summary>
/// A score reached while offline, stored as "score|timestamp".
/// </summary>
public class OfflineScore
{
	public int Score;
	public double Timestamp;

	public string Serialize()
	{
		return Score + "|" + Timestamp.ToString(CultureInfo.InvariantCulture);
	}

	public void Deserialize(string data)
	{
		string[] parts = data.Split('|');
		Score = int.Parse(parts[0]);
		Timestamp = double.Parse(parts[1], CultureInfo.InvariantCulture);
	}
}

/// <summary>
/// Keeps the best score reached offline (through Settings) and sends it once online again.
/// </summary>
public sealed class OfflineManager
{
	private static readonly OfflineManager instance = new OfflineManager();
	public static OfflineManager Instance
	{
		get { return instance; }
	}

	public void CacheScoreSubmission(int score, double timestamp)
	{
		Settings.Instance.SaveOfflineScore(new OfflineScore { Score = score, Timestamp = timestamp });
	}

	/// <summary>
	/// Flushed before it is sent, because SubmitScore caches it again while the user is only prepared.
	/// </summary>
	public void SubmitCachedScore()
	{
		OfflineScore offlineScore = Settings.Instance.LoadOfflineScore();
		if (offlineScore == null || !Connection.InternetAvailable) return;
		Settings.Instance.FlushOfflineScore();
		ServerManager.Instance.SubmitScore(offlineScore.Score, offlineScore.Timestamp);
	}
}
