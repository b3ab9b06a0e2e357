// Stand-in for the GoogleAnalyticsV3 plugin: hits are recorded in GoogleAnalyticsV3.Hits, nothing is sent.
using System.Collections.Generic;
using System.Text;

public class GoogleAnalyticsV3
{
	static GoogleAnalyticsV3 instance;

	// Each logged hit, e.g. "event Game/Regular/Started", "screen Main", "social net/action/target".
	public static readonly List<string> Hits = new List<string>();
	public bool enabled = true;
	public bool SessionStarted { get; private set; }

	public static GoogleAnalyticsV3 getInstance()
	{
		return instance ?? (instance = new GoogleAnalyticsV3());
	}

	public void StartSession() { SessionStarted = true; }

	public void LogEvent(EventHitBuilder b) { Record("event " + b.category + "/" + b.action + "/" + b.label, b); }
	public void LogScreen(AppViewHitBuilder b) { Record("screen " + b.screenName, b); }
	public void LogSocial(SocialHitBuilder b) { Record("social " + b.network + "/" + b.action + "/" + b.target, b); }

	static void Record(string hit, HitBuilder b)
	{
		StringBuilder s = new StringBuilder(hit);
		foreach (KeyValuePair<int, string> d in b.dimensions) s.Append(" dim" + d.Key + "=" + d.Value);
		foreach (KeyValuePair<int, string> m in b.metrics) s.Append(" met" + m.Key + "=" + m.Value);
		lock (Hits) Hits.Add(s.ToString());
	}
}

public abstract class HitBuilder
{
	internal readonly SortedDictionary<int, string> dimensions = new SortedDictionary<int, string>();
	internal readonly SortedDictionary<int, string> metrics = new SortedDictionary<int, string>();
}

public class EventHitBuilder : HitBuilder
{
	internal string category, action, label;
	internal long value;
	public EventHitBuilder SetEventCategory(string c) { category = c; return this; }
	public EventHitBuilder SetEventAction(string a) { action = a; return this; }
	public EventHitBuilder SetEventLabel(string l) { label = l; return this; }
	/// <summary>
	/// The value is stored but never goes into the recorded hit, while the Google Analytics plugin
	/// sends it with the event.
	/// </summary>
	public EventHitBuilder SetEventValue(long v) { value = v; return this; }
}

public class AppViewHitBuilder : HitBuilder
{
	internal string screenName;
	public AppViewHitBuilder SetScreenName(string n) { screenName = n; return this; }
	public AppViewHitBuilder SetCustomDimension(int index, string value) { dimensions[index] = value; return this; }
	public AppViewHitBuilder SetCustomMetric(int index, string value) { metrics[index] = value; return this; }
}

public class SocialHitBuilder : HitBuilder
{
	internal string network, action, target;
	public SocialHitBuilder SetSocialNetwork(string n) { network = n; return this; }
	public SocialHitBuilder SetSocialAction(string a) { action = a; return this; }
	public SocialHitBuilder SetSocialTarget(string t) { target = t; return this; }
}
