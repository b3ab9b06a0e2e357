/*
 * Agility dope that sets live Agility to 9, slows global time to 0.75, and permanently takes 0.25
 * off long-time and current-week Agility. After a one-second comedown it sets Agility to 1 below
 * its value when applied.
 */
using UnityEngine;

public class Narcotic : AbstractDope {
private const float NARCOTIC_TIMESCALE = 0.75f;

public Narcotic(){
}

protected override void Init(){
    this._timeDope = 10f;
    this._timeComedown = 1f;
}

public override void ApplyDope(ref Attributes attributes, ref Attributes longtimeAttributes){
    base.ApplyDope(ref attributes, ref longtimeAttributes);
    this.runtimeDamagedAttributes.Agility = (this.runtimeDamagedAttributes.Agility - 1);
    this.refLongtimeAttributes.Agility = (this.refLongtimeAttributes.Agility - 0.25f);
    
    Attributes currentWeekAttributes = Settings.Instance.LoadCurrentGameWeekAttributes();
    currentWeekAttributes.Agility = (currentWeekAttributes.Agility - 0.25f);
    Settings.Instance.UpdateCurrentGameWeekAttributes(currentWeekAttributes);
    // Time.timeScale also stretches the base class's comedown ticks, since WaitForSeconds counts
    // scaled time.
    Time.timeScale = NARCOTIC_TIMESCALE;
    this.refAttributes.Agility = 9f;
}

protected override void DecreaseEffect(){
}

protected override void CleanUp(){
    base.CleanUp();
    this.refAttributes.Agility = runtimeDamagedAttributes.Agility;
}
}
