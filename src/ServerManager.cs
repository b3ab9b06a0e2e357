/*
 * Talks to a game server for player registration, user checks, score submission, highscore lists
 * and ban updates, and reports results through events and UI screens. Each request runs as a
 * coroutine through GetFromServer or PostToServer, which hand the caller null when offline, on an
 * error or after a 40 second timeout; the calling coroutine then parses the JSON answer. Flows
 * such as CheckUser attach handlers to the user events before starting a request, and each handler
 * detaches both of its pair. A nickname registered while offline is kept as a prepared name, and
 * the next check, score submission or ban update registers it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Localization;
using MiniJSON;
using UnityEngine;

public static class Connection
{
	public static bool InternetAvailable
	{
		get
		{
			// Any reachability other than NotReachable counts as available, so this says nothing
			// about whether the server answers.
			if (Application.internetReachability == NetworkReachability.NotReachable)
				return false;
			return true;
		}
	}
}

public class ServerManager : MonoBehaviour
{
	private const string SECRET = "YOUR_API_SECRET";
	/// <summary>
	/// The base URL can be set through an environment variable; every endpoint path is appended to
	/// it.
	/// </summary>
	private static string SERVER { get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://api.game-server.example/api/v1/"; } }
	private const string API_PLAYER = "player/";
	private const string API_HIGHSCORE = "highscore/";
	
	private const float SERVER_TIMEOUT = 40.0f;

	private static ServerManager _instance;

	public static ServerManager Instance
	{
		get { return _instance; }
	}

	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public event EventHandler UserDataUpdated;
	public event EventHandler UserDataUpdateFailed;
	public event EventHandler UserCreated;
	public event EventHandler UserCreationFailed;

	void Awake()
	{
		// The last instance to wake becomes the shared one and survives scene loads.
		_instance = this;
		DontDestroyOnLoad(this);
	}

	public void CheckUser()
	{
		// A stored id of zero or more together with a nickname counts as registered; otherwise the
		// player either registers on screen or a prepared offline nickname is registered now.
		if (Settings.Instance.UserId >= 0 && Settings.Instance.UserNickname != null)
		{
			UserDataUpdated+= OnUserCheckSuccess;
			UserDataUpdateFailed += OnUserCheckFailed;
			UpdateUserData();
		}
		else
		{
			if (!Settings.Instance.HasPreparedUser) UI.Instance.ShowScreen(UI.Screens.Register);
			else
			{
				string nickname = Settings.Instance.PreparedUserNickname;
				Settings.Instance.CleanPreparedUserName();
				UserCreated+=OnUserCreatedFromCheckUser;
				UserCreationFailed+=OnUserCreationFailedFromCheckUser;
				CreateUserFromRegistration(nickname);
			}
		}
	}

	public void UpdateUserData()
	{
		// Offline, or without a registered user, success is raised at once so waiting flows carry
		// on without a server check.
		if (Settings.Instance.UserId >= 0 && Settings.Instance.UserNickname != null)
		{
			if (Connection.InternetAvailable)
				StartCoroutine(ExecUpdateUserData());
			else
			{
				if (UserDataUpdated != null)
					UserDataUpdated(this, null);
			}
		}
		else
		{
			if (UserDataUpdated != null) UserDataUpdated(this, null);
		}
			
	}

	private void OnUserCheckSuccess(object sender, EventArgs e)
	{
		// Both handlers come off together, so a later CheckUser does not attach a second copy of
		// either.
		UserDataUpdated -= OnUserCheckSuccess;
		UserDataUpdateFailed -= OnUserCheckFailed;
		LoadScores(HighscoreType.None);
		UI.Instance.ShowScreen(UI.Screens.Main);
	}


	private void OnUserCheckFailed(object sender, EventArgs e)
	{
		UserDataUpdated -= OnUserCheckSuccess;
		UserDataUpdateFailed -= OnUserCheckFailed;
		// After a failure the check starts over; if the alert cleared the user data, this leads to
		// registration.
		CheckUser();
	}

	private IEnumerator ExecUpdateUserData()
	{
		// The player id goes into the path, so id 42 appends "player/42/" to the base URL.
		var url = SERVER + API_PLAYER + Settings.Instance.UserId + "/";
		var response = string.Empty;

		Action<string> updatedResponseValue = (value) =>
		{
			response = value;
		};

		// wait for request to finish
		yield return StartCoroutine(GetFromServer(url, updatedResponseValue));

		// A missing answer and an answer with an "error" key both show the same alert, and its
		// button decides what happens next.
		if (response != null && response.Length > 0)
		{
			Dictionary<string, object> dict = Json.Deserialize(response) as Dictionary<string, object>;
			if (!dict.ContainsKey("error"))
			{
				if (UserDataUpdated != null) UserDataUpdated(this, null);
			}
			else
			{
				string title = LocalizationManager.getLocalizedString("SYS_SERV_ERR_TITLE", "---");
				string text = LocalizationManager.getLocalizedString("SYS_SERV_ERR_TEXT", "---");
				string btnLater = LocalizationManager.getLocalizedString("SYS_BTN_LATER", "---");
				string btnReregister = LocalizationManager.getLocalizedString("SYS_BTN_REREGISTER", "---");
				
				// The handler is attached before the alert opens so the button press reaches it;
				// it detaches itself when called.
				EtceteraAndroidManager.alertButtonClickedEvent += ExecUpdateUserDataAlertButtonClicked;
				EtceteraAndroid.showAlert(title, text, btnLater, btnReregister);
			}
		}
		else
		{
			string title = LocalizationManager.getLocalizedString("SYS_SERV_ERR_TITLE", "---");
			string text = LocalizationManager.getLocalizedString("SYS_SERV_ERR_TEXT", "---");
			string btnLater = LocalizationManager.getLocalizedString("SYS_BTN_LATER", "---");
			string btnReregister = LocalizationManager.getLocalizedString("SYS_BTN_REREGISTER", "---");
			
			EtceteraAndroidManager.alertButtonClickedEvent += ExecUpdateUserDataAlertButtonClicked;
			EtceteraAndroid.showAlert(title, text, btnLater, btnReregister);
		}
	}

	public void ExecUpdateUserDataAlertButtonClicked(string text)
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= ExecUpdateUserDataAlertButtonClicked;

		// The pressed button is identified by comparing its label with the localized reregister
		// label.
		if (text.Equals(LocalizationManager.getLocalizedString("SYS_BTN_REREGISTER", "---")))
		{
			Settings.Instance.CleanUserData();
		}
		
		// Whichever button is pressed, the failure event follows, and CheckUser's handler then
		// starts the check over.
		if (UserDataUpdateFailed != null) UserDataUpdateFailed(this, null);
	}

	public void SubmitScore(int score, double timestamp)
	{
		// With a prepared offline nickname, the score is cached and registration is attempted
		// instead of submitting now; the handlers for that path only detach themselves.
		if (!Settings.Instance.HasPreparedUser)
		{
			StartCoroutine(ExecSubmitScore(score, timestamp));
		}
		else
		{
			Debug.Log("Has Prepared User was true");
			OfflineManager.Instance.CacheScoreSubmission(score, timestamp);
			string nickname = Settings.Instance.PreparedUserNickname;
			Settings.Instance.CleanPreparedUserName();
			UserCreated+=OnUserCreatedFromSubmitScore;
			UserCreationFailed+=OnUserCreationFailedFromSubmitScore;
			CreateUserFromRegistration(nickname);
		}
	}

	public void LoadScores(HighscoreType type)
	{
		StartCoroutine(ExecLoadScores(type));
	}

	public void CreateUserFromRegistration(string nickname)
	{
		Debug.Log("CreateUserFromRegistration " + nickname);
		Debug.Log("checking for internet connection " + Connection.InternetAvailable);
		if (Connection.InternetAvailable) StartCoroutine(CreateUser(nickname));
		else
		{
			// Offline, the nickname is kept as prepared and UserCreated is still raised, so
			// listeners carry on as if registration worked.
			Settings.Instance.PreparedUserNickname = nickname;
			if (UserCreated != null) UserCreated(this, null);
		}
	}

	private void OnUserCreatedFromCheckUser(object sender, EventArgs e)
	{
		UserCreated -= OnUserCreatedFromCheckUser;
		UserCreationFailed -= OnUserCreationFailedFromCheckUser;
		LoadScores(HighscoreType.None);
		UI.Instance.ShowScreen(UI.Screens.Main);
	}

	private void OnUserCreationFailedFromCheckUser(object sender, EventArgs e)
	{
		UserCreated -= OnUserCreatedFromCheckUser;
		UserCreationFailed -= OnUserCreationFailedFromCheckUser;
		// Registration failed, so the player returns to the register screen and the prepared name
		// is cleared.
		UI.Instance.ShowScreen(UI.Screens.Register);
		Settings.Instance.CleanPreparedUserName();
	}

	private void OnUserCreatedFromSubmitScore(object sender, EventArgs e)
	{
		UserCreated -= OnUserCreatedFromSubmitScore;
		UserCreationFailed -= OnUserCreationFailedFromSubmitScore;
	}

	private void OnUserCreationFailedFromSubmitScore(object sender, EventArgs e)
	{
		UserCreated -= OnUserCreatedFromSubmitScore;
		UserCreationFailed -= OnUserCreationFailedFromSubmitScore;
	}

	private IEnumerator CreateUser(string nickname)
	{
		var url = SERVER + API_PLAYER;
		var response = string.Empty;

		var form = new WWWForm();
		form.AddField("country", "AT");
		form.AddField("nickname", nickname);

		// Only nickname and country have to match the request signature
		var query = "country=AT&nickname=" + WWW.EscapeURL(nickname).ToUpper();
		var signature = SignRequest(query);
		form.AddField("signature", signature);

		Action<string> setResponse = (value) =>
		{
			response = value;
		};
		yield return StartCoroutine(PostToServer(url, form, setResponse));

		Dictionary<string, object> dict = null;
		if (response != null && response.Length > 0) dict = Json.Deserialize(response) as Dictionary<string, object>;
		// Only an answer carrying an "id" is a success; an error answer fails as no answer does.
		if (dict != null && dict.ContainsKey("id"))
		{
			// The server's id together with the chosen nickname makes the user count as registered
			// for CheckUser and UpdateUserData.
			Settings.Instance.UserId = Convert.ToInt32(dict["id"]);
			Settings.Instance.UserNickname = nickname;
			
			if (UserCreated != null)
				UserCreated(this, null);
		}
		else
		{
			EtceteraAndroid.showAlert("ERROR", "Sorry, a server error occured. Please try again later.", "OK");
			if (UserCreationFailed != null) UserCreationFailed(this, null);
		}
	}

	private IEnumerator ExecSubmitScore(int score, double timestamp)
	{
		var url = SERVER + API_HIGHSCORE;
		var response = string.Empty;

		var form = new WWWForm();
		form.AddField("player", Settings.Instance.UserId);
		form.AddField("score", score);
		form.AddField("timestamp", timestamp.ToString());

		// The signed query repeats the form fields with the same values and formatting, the
		// timestamp included through ToString.
		var query = "player=" + Settings.Instance.UserId;
		query += "&score=" + score;
		query += "&timestamp=" + timestamp.ToString();
		
		var signature = SignRequest(query);
		form.AddField("signature", signature);

		Action<string> setResponse = (value) =>
		{
			response = value;
		};
		yield return StartCoroutine(PostToServer(url, form, setResponse));

		Dictionary<string, object> dict = null;
		if (response != null && response.Length > 0) dict = Json.Deserialize(response) as Dictionary<string, object>;
		// Set only on an answer with the ranks. A failure or an error answer leaves the flag and
		// both ranks untouched.
		if (dict != null && dict.ContainsKey("rank_global"))
		{
			Settings.Instance.AtLeastOneScoreSubmitted = true;
			ScoreManager.Instance.GlobalRank = Convert.ToInt32(dict["rank_global"]);
			ScoreManager.Instance.LocalRank = Convert.ToInt32(dict["rank"]);
			LoadScores(HighscoreType.None);
		}
	}

	private IEnumerator ExecLoadScores(HighscoreType type = HighscoreType.Global)
	{
		var url = SERVER + API_HIGHSCORE;
		var queryParams = new Dictionary<string, object>();
		queryParams.Add("player", Settings.Instance.UserId);
		queryParams.Add("limit", 20);
		// Domestic lists add a country filter; every other type asks for the list without it,
		// limited to 20 entries.
		if (type == HighscoreType.Domestic)
		{
			queryParams.Add("country", "AT");
		}
		url += "?" + ToQueryString(queryParams);

		var response = string.Empty;
		Action<string> setResponse = (value) =>
		{
			response = value;
		};
		yield return StartCoroutine(GetFromServer(url, setResponse));

		if (response != null && response.Length > 0)
		{
			Dictionary<string, object> dict = null;
			// dict stays null when the answer is not a JSON object, and ScoreManager receives it
			// that way.
			if (response != string.Empty) dict = Json.Deserialize(response) as Dictionary<string, object>;
			
			ScoreManager.Instance.UpdateScores(dict, type);
		}
	}
    
    private IEnumerator ExecUpdateUserBlock(double blockedUntil)
	{
		// Unix seconds become a UTC DateTime, formatted as year-month-day and time, and sent both
		// plainly and, for signing, escaped and upper-cased.
		DateTime dt = DateTimeFromUnixTimestampSeconds(blockedUntil);
		
		string dateString = dt.ToString("yyyy-MM-dd HH:mm:ss");
		var url = SERVER + API_PLAYER + Settings.Instance.UserId + '/';
		var response = string.Empty;

		var form = new WWWForm();

		form.AddField("banned_until", dateString);

		var query = "banned_until=" + WWW.EscapeURL(dateString).ToUpper();
		var signature = SignRequest(query);
		form.AddField("signature", signature);
		
		Action<string> setResponse = (value) =>
		{
			response = value;
		};
		yield return StartCoroutine(PostToServer(url, form, setResponse));
	}
	
	public void UpdateUserBlock()
	{
		// A ban is only sent for a registered id; a prepared nickname is registered first, and the
		// created handler then retries this call.
		if (!Settings.Instance.HasPreparedUser)
		{
			double blockedUntil = Settings.Instance.UserBlockedUntilTime;
			if (Settings.Instance.UserId >= 0)
			{
				StartCoroutine(ExecUpdateUserBlock(blockedUntil));
			}
		}
		else
		{
			Debug.Log("Has Prepared User was true");
			string nickname = Settings.Instance.PreparedUserNickname;
			Settings.Instance.CleanPreparedUserName();
			UserCreated+=OnUserCreatedFromUpdateUserBlock;
			UserCreationFailed+=OnUserCreationFailedFromUpdateUserBlock;
			CreateUserFromRegistration(nickname);
		}
	}

	private void OnUserCreatedFromUpdateUserBlock(object sender, EventArgs e)
	{
		UserCreated -= OnUserCreatedFromUpdateUserBlock;
		UserCreationFailed -= OnUserCreationFailedFromUpdateUserBlock;
		// Offline the nickname is kept as prepared again, and a retry would register it once more.
		if (!Settings.Instance.HasPreparedUser) UpdateUserBlock();
	}

	private void OnUserCreationFailedFromUpdateUserBlock(object sender, EventArgs e)
	{
		UserCreated -= OnUserCreatedFromUpdateUserBlock;
		UserCreationFailed -= OnUserCreationFailedFromUpdateUserBlock;
	}

	private IEnumerator GetFromServer(string url, Action<string> result)
	{
		if (Connection.InternetAvailable)
		{
			Hashtable headers = new Hashtable();
			headers.Add("Accept", "application/json");

			WWW www = new WWW(url, null, headers);
			
			// The timeout adds up Time.deltaTime each frame, so it follows game time; a request
			// still running past 40 seconds is abandoned.
			float elapsedTime = 0.0f;
			while (!www.isDone) 
			{
				elapsedTime += Time.deltaTime;
				if (elapsedTime > SERVER_TIMEOUT) break;
				yield return null;
			}

			// Unfinished, failed and offline requests all yield null, which callers treat like an
			// empty answer.
			if (!www.isDone || !string.IsNullOrEmpty(www.error))
			{
				result(null);
			}
			else
			{
				result(www.text);
			}
		}
		else
		{
			result(null);
		}
	}

	private IEnumerator PostToServer(string url, WWWForm form, Action<string> result)
	{
		if (Connection.InternetAvailable)
		{
			string urlAddon = string.Empty;
			// Posts ask for JSON through a format parameter unless the URL already has a query, in
			// which case an error is logged and the URL is sent unchanged.
			if (url.Contains("?"))
				Debug.LogError("url contains already a question mark, ");
			else
				urlAddon = "?format=json";
			// A WWW built with a form sends a POST.
			var www = new WWW(url + urlAddon, form);

			
			float elapsedTime = 0.0f;
			while (!www.isDone) 
			{
				elapsedTime += Time.deltaTime;
				if (elapsedTime > SERVER_TIMEOUT) break;
				yield return null;
			}
			
			if (!www.isDone || !string.IsNullOrEmpty(www.error))
			{
				result(null);
			}
			else
			{
				result(www.text);
			}
		}
		else
		{
			result(null);
		}
	}

	private string SignRequest(string signatureString)
	{
		var encoder = new ASCIIEncoding();
		var hmac = new HMACSHA1(encoder.GetBytes(SECRET));
		hmac.Initialize();

		var buffer = encoder.GetBytes(signatureString);

		// Gives the HMAC-SHA1 of the ASCII query under the shared key as 40 lowercase hex digits.
		var hash = BitConverter.ToString(hmac.ComputeHash(buffer)).Replace("-", string.Empty).ToLower();

		return hash;
	}

	public string ToQueryString(Dictionary<string, object> dict)
	{
		// Pairs are joined as key=value with '&' between them and no escaping, so player 5 and
		// limit 20 give "player=5&limit=20"; an empty dictionary gives an empty string.
		if (dict.Count <= 0)
			return string.Empty;

		var sb = new StringBuilder();

		var i = 0;
		var last = false;
		foreach (var key in dict.Keys)
		{
			if (i == dict.Count-1)
				last = true;

			if (last)
				sb.AppendFormat("{0}={1}", key, dict[key]);
			else
				sb.AppendFormat("{0}={1}&", key, dict[key]);

			i++;
		}
		return sb.ToString();
	}

	public static double GetCurrentUnixTimestampSeconds()
	{
		// Seconds since the Unix epoch in UTC, with the fraction kept.
		return (DateTime.UtcNow - UnixEpoch).TotalSeconds;
	}

	public static DateTime DateTimeFromUnixTimestampSeconds(double seconds)
	{
		return UnixEpoch.AddSeconds(seconds);
	}
}
