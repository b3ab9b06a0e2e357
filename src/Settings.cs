/*
 * Keeps the player's persisted state in Unity PlayerPrefs behind one eagerly built singleton: the
 * constructor reads the stored values into private fields, the properties return those fields, and
 * most setters write back, some only when the value passes a check. It also stores two serialized
 * attribute sets, the live one and a per-week snapshot that the dope classes lower, plus a single
 * offline best score guarded by an HMAC-SHA1 tag. Blocking marks the user for a fixed span, drops
 * the offline score and triggers score and server updates; reading UserBlocked clears an expired
 * block.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using CydaNix;

public sealed class Settings {
public const string APP_COUNTRY = "AT";
private const bool FORCE_PLAYERPREFS_CLEANING = false;
private const bool FORCE_ATTRIBUTES_CLEANING = false;
private const bool FORCE_BLOCK_CLEANING = false;
private const bool FORCE_SCORE_CLEANING = false;

public const int DOPING_CHECK_PROBABILITY = 15;
public const float TRAINING_INCREASE = 0.005f;
public const int MAX_FANS = 327;
private const double BLOCK_SPAN = 432000; // 60 * 60 * 24 * 5 = 5 days

public const string WEBSITE_URL = "http://www.game-site.example/";
public const string EDUCATION_URL = "http://www.game-site.example/education/";

public const int ASK_FOR_REVIEW_GAMES_PLAYED_TRIGGER = 30;
public const float ASK_FOR_REVIEW_HOURS_BETWEEN = 24 * 3;

/// <summary>
/// Store ids by two-letter country code; the AT entry is keyed through APP_COUNTRY, so changing
/// that constant changes which key holds it.
/// </summary>
public static Dictionary<string, string> APP_STORE_IDS = new Dictionary<string, string>() { 
{"CH", "APP_STORE_ID_CH"},  
{APP_COUNTRY, "APP_STORE_ID_AT"},  
{"DE", "APP_STORE_ID_DE"},  
{"ZZ", "APP_STORE_ID_ZZ"} 
};

/// <summary>
/// PlayerPrefs Keys
/// </summary>
private const int DB_VERSION = 2;
/// <summary>
/// These key strings must stay exactly as written, or values already saved under them are no longer
/// found.
/// </summary>
private const string PP_DB_VERSION_KEY = "DB_VERSION";
private const string PP_USER_ID_KEY = "USER_ID_KEY";
private const string PP_USER_NICKNAME_KEY = "USER_NICKNAME_KEY";
private const string PP_PREPARED_USER_NICKNAME_KEY = "PREPARED_USER_NICKNAME_KEY";
private const string PP_QUIZ_HIGHEST_COMBO_KEY = "QUIZ_QUIZ_HIGHEST_COMBO_KEY";
private const string PP_GAME_HIGHSCORE_KEY = "GAME_HIGHSCORE_KEY";
private const string PP_USER_BLOCKED_KEY = "USER_BLOCKED_KEY";
private const string PP_USER_BLOCKED_UNTIL_TIME_KEY = "USER_BLOCKED_UNTIL_TIME_KEY";
private const string PP_ATTRIBUTES_STORAGE_KEY = "ATTRIBUTES_STORAGE_KEY";
private const string PP_OFFLINE_SCORES_STORAGE_KEY = "OFFLINE_SCORES_STORAGE_KEY";
private const string PP_OFFLINE_SCORES_HASH_KEY = "OFFLINE_SCORES_HASH";
private const string PP_AT_LEAST_ONE_SCORE_SUBMITTED = "AT_LEAST_ONE_SCORE_SUBMITTED_KEY";
private const string PP_USER_BEEN_WARNED = "USER_BEEN_WARNDEDD_KEY";
private const string PP_ASK_FOR_REVIEW_GAMES_PLAYED = "SK_FOR_REVIEW_GAMES_PLAYED";
private const string PP_SHOW_LIVE_TUTORIAL = "SHOW_LIVE_TUTORIAL";
private const string PP_CURRENT_GAME_WEEK = "CURRENT_GAME_WEEK";
private const string PP_CURRENT_GAME_WEEK_ATTRIBUTES = "CURRENT_GAME_WEEK_ATTRIBUTES";

/// <summary>
/// Members for variables from PlayerPrefs
/// </summary>
private int _dbVersion;
private int _userId;
private string _userNickname;
private string _preparedUserNickname;
private bool _hasPreparedUser;
private int _quizHighestCombo;
private int _gameHighScore;
private int _userBlocked;
private double _userBlockedUntilTime;
private bool _atLeastOneScoreSubmitted;
private bool _userBeenWarned;
private int _askForReviewGamesPlayed;
private bool _showLiveTutorial;
private int _currentGameWeek;

private Settings() {
	this.InitPlayerPrefs();
}

/// <summary>
/// Built by the static field initializer, so InitPlayerPrefs reads PlayerPrefs when the type is
/// initialized, before any caller gets the instance.
/// </summary>
private static readonly Settings instance = new Settings();
public static Settings Instance {
	get {
		return instance;
	}
}


public void InitPlayerPrefs(){
// A missing version key is written as 0 and saved at once, so every later start finds a stored
// version.
if(PlayerPrefs.HasKey(PP_DB_VERSION_KEY)){
  this._dbVersion = PlayerPrefs.GetInt(PP_DB_VERSION_KEY);
}

else{
  this._dbVersion = 0;
  
  PlayerPrefs.SetInt(PP_DB_VERSION_KEY, this._dbVersion);
  PlayerPrefs.Save();
}

// -1 marks that no user id is stored.
this._userId = PlayerPrefs.GetInt(PP_USER_ID_KEY, -1);
this._userNickname = PlayerPrefs.GetString(PP_USER_NICKNAME_KEY, null);
this._preparedUserNickname = PlayerPrefs.GetString(PP_PREPARED_USER_NICKNAME_KEY, String.Empty);

// An empty stored prepared nickname, including an absent key, means no prepared user.
if(this._preparedUserNickname.Equals(String.Empty)) this._hasPreparedUser = false;
else this._hasPreparedUser = true;

this._userBlocked = PlayerPrefs.GetInt(PP_USER_BLOCKED_KEY, 0);
this._quizHighestCombo = PlayerPrefs.GetInt(PP_QUIZ_HIGHEST_COMBO_KEY, 0);
this._gameHighScore = PlayerPrefs.GetInt(PP_GAME_HIGHSCORE_KEY, 0);
// The block end is a Unix time in seconds, held as a double and stored as its string form; an
// absent key parses as 0.
this._userBlockedUntilTime = Double.Parse(PlayerPrefs.GetString(PP_USER_BLOCKED_UNTIL_TIME_KEY, "0"));
this._currentGameWeek = PlayerPrefs.GetInt(PP_CURRENT_GAME_WEEK, 0);

// Flags are stored as ints and any positive value reads as true; only ShowLiveTutorial defaults to
// true when unset.
this._atLeastOneScoreSubmitted = PlayerPrefs.GetInt(PP_AT_LEAST_ONE_SCORE_SUBMITTED, 0) > 0;
this._userBeenWarned = PlayerPrefs.GetInt(PP_USER_BEEN_WARNED, 0) > 0;
this._askForReviewGamesPlayed = PlayerPrefs.GetInt(PP_ASK_FOR_REVIEW_GAMES_PLAYED, 0);
this._showLiveTutorial = PlayerPrefs.GetInt(PP_SHOW_LIVE_TUTORIAL, 1) > 0;

}

public void BlockUser() {
	this._userBlocked = 1;
    PlayerPrefs.SetInt(PP_USER_BLOCKED_KEY, this._userBlocked);

    // Example: blocked at Unix time 1000000, the block ends at 1432000, which the UserBlocked
    // getter compares with the current UTC time.
    this._userBlockedUntilTime = ServerManager.GetCurrentUnixTimestampSeconds() + Settings.BLOCK_SPAN;
    PlayerPrefs.SetString(PP_USER_BLOCKED_UNTIL_TIME_KEY, this._userBlockedUntilTime.ToString());

    // The offline score is removed before the Save so its deletion is persisted together with the
    // block.
    this.FlushOfflineScore();

    PlayerPrefs.Save();

    ScoreManager.Instance.FlushAllScores();
    ServerManager.Instance.UpdateUserBlock();
}

public void DeductUserBlock(int hours) {
    // Example: 48 hours moves the end back by 172800 seconds; reading UserBlocked then clears the
    // block if that end is already past.
    this._userBlockedUntilTime -= (hours*60*60);
    this._userBlocked = (this.UserBlocked)? 1 : 0;
    AnalyticsCommon.GUAEventHit(AnalyticsCommon.GUA_EV_USER_BLOCK_DEDUCTED);
}

/// <summary>
/// Resets both the flag and the end time and saves them, so the next start reads the user as
/// unblocked.
/// </summary>
public void CleanUserBlock() {
	this._userBlocked = 0;
	PlayerPrefs.SetInt(PP_USER_BLOCKED_KEY, this._userBlocked);
    this._userBlockedUntilTime = 0;
	PlayerPrefs.SetString(PP_USER_BLOCKED_UNTIL_TIME_KEY, this._userBlockedUntilTime.ToString());
	PlayerPrefs.Save();
}

public void CleanUserData(){
  PlayerPrefs.DeleteKey(PP_USER_ID_KEY);
  PlayerPrefs.DeleteKey(PP_USER_NICKNAME_KEY);
  PlayerPrefs.Save();
  
  this._userId = -1;
  this._userNickname = null;
}

public void CleanPreparedUserName(){
  this._preparedUserNickname = null;
  PlayerPrefs.DeleteKey(PP_PREPARED_USER_NICKNAME_KEY);
  this._hasPreparedUser = false;
}

public void SaveAttributes(Attributes attributes){
    PlayerPrefs.SetString(PP_ATTRIBUTES_STORAGE_KEY, attributes.Serialize());
    PlayerPrefs.Save();
}

/// <summary>
/// Without a stored string this returns a newly constructed Attributes with whatever defaults its
/// constructor sets.
/// </summary>
public Attributes LoadAttributes(){
    Attributes attributes = new Attributes();
    if(PlayerPrefs.HasKey(PP_ATTRIBUTES_STORAGE_KEY)){
        string serializedCharacter = PlayerPrefs.GetString(PP_ATTRIBUTES_STORAGE_KEY);
        attributes.Deserialize(serializedCharacter);
    }

    return attributes;
}

/// <summary>
/// Copies the stored live attributes as this week's baseline; the dope classes then load, lower and
/// rewrite fields of this copy.
/// </summary>
public void SaveCurrentGameWeekAttributes() {
    Attributes attributes = this.LoadAttributes();
    PlayerPrefs.SetString(PP_CURRENT_GAME_WEEK_ATTRIBUTES, attributes.Serialize());
    PlayerPrefs.Save();
}

public Attributes LoadCurrentGameWeekAttributes() {
    Attributes attributes = new Attributes();
    if(PlayerPrefs.HasKey(PP_CURRENT_GAME_WEEK_ATTRIBUTES)){
        string serializedCharacter = PlayerPrefs.GetString(PP_CURRENT_GAME_WEEK_ATTRIBUTES);
        attributes.Deserialize(serializedCharacter);
    }

    return attributes;
}

public void UpdateCurrentGameWeekAttributes(Attributes attr) {
    PlayerPrefs.SetString(PP_CURRENT_GAME_WEEK_ATTRIBUTES, attr.Serialize());
    PlayerPrefs.Save();
}

/// <summary>
/// The first score is stored, then only a strictly higher one replaces it, and the hash is rewritten
/// with it so LoadOfflineScore accepts it.
/// </summary>
public void SaveOfflineScore(OfflineScore offlineScore){
    OfflineScore oldOfflineScore = LoadOfflineScore();

    // A stored score whose hash does not match has already been deleted by LoadOfflineScore and
    // counts as no score here.
    if(oldOfflineScore == null || offlineScore.Score > oldOfflineScore.Score){    
        PlayerPrefs.SetString(PP_OFFLINE_SCORES_STORAGE_KEY, offlineScore.Serialize());
        // The tag covers only score and timestamp joined by a pipe, e.g. score 120 at 1000 gives
        // 120|1000; other fields are not tagged.
        string salt = offlineScore.Score + "|" + offlineScore.Timestamp;
		PlayerPrefs.SetString(PP_OFFLINE_SCORES_HASH_KEY, this.SaltNPepper(salt));
		PlayerPrefs.Save();
    }
}

public OfflineScore LoadOfflineScore() {
    OfflineScore offlineScore = null;

    if(PlayerPrefs.HasKey(PP_OFFLINE_SCORES_STORAGE_KEY)){
        offlineScore = new OfflineScore();
        string serializedOfflineScore = PlayerPrefs.GetString(PP_OFFLINE_SCORES_STORAGE_KEY);
        offlineScore.Deserialize(serializedOfflineScore);
        string salt = offlineScore.Score + "|" + offlineScore.Timestamp;
        // An absent hash reads as a fixed word containing non-hex letters, which never equals a
        // lowercase hex digest, so the score is dropped.
        if(!String.Equals(PlayerPrefs.GetString(PP_OFFLINE_SCORES_HASH_KEY, "nohash"), this.SaltNPepper(salt))){
            this.FlushOfflineScore();
            offlineScore = null;
        }
    }

    return offlineScore;
}

public void FlushOfflineScore(){
    PlayerPrefs.DeleteKey(PP_OFFLINE_SCORES_STORAGE_KEY);
    PlayerPrefs.DeleteKey(PP_OFFLINE_SCORES_HASH_KEY);
}

/// <summary>
/// Returns the HMAC-SHA1, under a fixed key, of the input's ASCII bytes as 40 lowercase hex
/// characters; non-ASCII characters are hashed as '?'.
/// </summary>
private string SaltNPepper(string inp){
	Encoding ascii = Encoding.ASCII;
	HMACSHA1 asciiHash = new HMACSHA1(ascii.GetBytes("SCORE_HMAC_KEY_PLACEHOLDER"));
	asciiHash.Initialize();
	Byte[] dataToHash = ascii.GetBytes(inp);
	// BitConverter gives dash-separated uppercase pairs such as 0A-FF, which become 0aff.
	return BitConverter.ToString(asciiHash.ComputeHash(dataToHash)).Replace("-", string.Empty).ToLower();
}

/// <summary>
/// Getter and Setter
/// </summary>
public int DbVersion{
	get{
		return this._dbVersion;
	}
	
	set{
		this._dbVersion = value;
		PlayerPrefs.SetInt(PP_DB_VERSION_KEY, this._dbVersion);
		PlayerPrefs.Save();
	}
}

public int UserId{
	get{
		return this._userId;
	}
	set{
		// Negative ids are ignored, so the -1 no-user marker is only restored through
		// CleanUserData.
		if(value >= 0){
			this._userId = value;
			PlayerPrefs.SetInt(PP_USER_ID_KEY, this._userId);
		}
	}
}

public string UserNickname{
	get{
		return this._userNickname;
	}
	
	set{
		this._userNickname = value;
		PlayerPrefs.SetString(PP_USER_NICKNAME_KEY, this._userNickname);
	}
}

public string PreparedUserNickname{
	get{
		return this._preparedUserNickname;
	}
	
	set{
		this._preparedUserNickname = value;
		// Any assigned value marks a prepared user as present.
		PlayerPrefs.SetString(PP_PREPARED_USER_NICKNAME_KEY, this._preparedUserNickname);
		this._hasPreparedUser = true;
	}
}

public bool HasPreparedUser{
	get{
		return this._hasPreparedUser;
	}
}

public int QuizHighestCombo{
	get{
		return this._quizHighestCombo;
	}
	set{
		if(value >= 0){
			this._quizHighestCombo = value;
			PlayerPrefs.SetInt(PP_QUIZ_HIGHEST_COMBO_KEY, this._quizHighestCombo);
		}
	}
}

public int GameHighScore{
	get{
		return this._gameHighScore;
	}
	set{
		// Only a strictly higher score is kept: with 120 stored, 100 and 120 are ignored and 130
		// is written.
		if(value > this._gameHighScore){
			this._gameHighScore = value;
			PlayerPrefs.SetInt(PP_GAME_HIGHSCORE_KEY, this._gameHighScore);
		}
	}
}

public bool UserBlocked{
	get{
        if(this._userBlocked == 1)
        {
            // Once the end time has passed, the getter wipes the block and saves, so reading this
            // property can change stored state.
            if(ServerManager.DateTimeFromUnixTimestampSeconds(this._userBlockedUntilTime).CompareTo(DateTime.UtcNow) > 0){
                return true;
            } else {
                this.CleanUserBlock();
                return false;
            }
        }
        else
        {
            return false;    
        }
	}   
}

public double UserBlockedUntilTime{
	get{
		return this._userBlockedUntilTime;
	}
}

public int CurrentGameWeek {
    get{
		return this._currentGameWeek;
	}
    set{
        this._currentGameWeek = value;
        PlayerPrefs.SetInt(PP_CURRENT_GAME_WEEK, this._currentGameWeek);
    }
}

public bool AtLeastOneScoreSubmitted {
	get{
		return this._atLeastOneScoreSubmitted;
	}
	set{
        // The assigned value is not used; any set stores and returns true.
        PlayerPrefs.SetInt(PP_AT_LEAST_ONE_SCORE_SUBMITTED, 1);
		this._atLeastOneScoreSubmitted = true;
	}
}

public bool UserBeenWarned {
	get{
		return this._userBeenWarned;
	}
	set{
        // As with AtLeastOneScoreSubmitted, any set records true regardless of the value.
        PlayerPrefs.SetInt(PP_USER_BEEN_WARNED, 1);
		this._userBeenWarned = true;
	}
}

public int AskForReviewGamesPlayed{
	get{
		return this._askForReviewGamesPlayed;
	}
	set{
        this._askForReviewGamesPlayed = value;
	}
}

public bool ShowLiveTutorial{
	get{
		return this._showLiveTutorial;
	}
	set{
        PlayerPrefs.SetInt(PP_SHOW_LIVE_TUTORIAL, 0);
		this._showLiveTutorial = value;
	}
}

}
