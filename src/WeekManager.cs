/*
 * Derives game week numbers from the local clock by counting whole weeks since a fixed first game
 * day. When CheckForNewGameWeek sees that the stored week differs, it records the new week and
 * snapshots the current attributes as that week's baseline in Settings.
 */
using UnityEngine;
using System;
using System.Globalization;

public sealed class WeekManager {
private Settings settings;

private WeekManager() {
    Init();    
}

private static readonly WeekManager instance = new WeekManager();
public static WeekManager Instance {
	get {
		return instance;
	}
}

private static DateTime firstGameDay = new DateTime (2013, 7, 1);

void Init() {    
    settings = Settings.Instance;
}

public void CheckForNewGameWeek() {
    if(settings.CurrentGameWeek != GameWeekNumberAbsolute){
        settings.CurrentGameWeek = GameWeekNumberAbsolute;
        settings.SaveCurrentGameWeekAttributes();       
    }
}

public static int WeekOfYear {
    get{
        CultureInfo ci = new CultureInfo("de-CH");
        System.Globalization.Calendar cal = ci.Calendar;
        CalendarWeekRule cwr = ci.DateTimeFormat.CalendarWeekRule;
        DayOfWeek firstDOW = ci.DateTimeFormat.FirstDayOfWeek;
        return cal.GetWeekOfYear(DateTime.Now, cwr, firstDOW);
    }
}

public static int GameWeekNumberAbsolute{
    get
    {
        // Days is an int, so the division truncates before Floor; e.g. 20 days gives week 2.
        return (int)(Mathf.Floor((DateTime.Now - firstGameDay).Days / 7));
    }
}

public static int GameWeekNumberPerYear{
    get
    {
        // Example: absolute week 60 gives 8.
        return GameWeekNumberAbsolute % 52;
    }
}
}
