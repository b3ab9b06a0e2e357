/// <summary>
/// Speed dope that sets live Speed to 9 when applied and permanently takes 0.2 off both long-time
/// and current-week Speed. Over its 5-second comedown it eases Speed down to a baseline 0.5 below
/// the value it had when applied, and it ends at that baseline.
/// </summary>
public class Amphetamine : AbstractDope {

public Amphetamine(){
}

protected override void Init(){
    this._timeDope = 9f;
    this._timeComedown = 5f;
}

public override void ApplyDope(ref Attributes attributes, ref Attributes longtimeAttributes){
    base.ApplyDope(ref attributes, ref longtimeAttributes);
    this.runtimeDamagedAttributes.Speed = (this.runtimeDamagedAttributes.Speed - 0.5f);
    this.refLongtimeAttributes.Speed = (this.refLongtimeAttributes.Speed - 0.2f);
            
    Attributes currentWeekAttributes = Settings.Instance.LoadCurrentGameWeekAttributes();
    currentWeekAttributes.Speed = (currentWeekAttributes.Speed - 0.2f);
    Settings.Instance.UpdateCurrentGameWeekAttributes(currentWeekAttributes);
    this.refAttributes.Speed = 9f;
}

protected override void DecreaseEffect(){
    // Linear ramp from 9 down to the baseline: with a baseline of 5.5 and 4.75 of 5 seconds left,
    // Speed = 5.5 + 0.95 × 3.5 = 8.825.
    this.refAttributes.Speed = this.runtimeDamagedAttributes.Speed + (this.comedownTimer / this._timeComedown * (9f - this.runtimeDamagedAttributes.Speed));
}

protected override void CleanUp(){
    base.CleanUp();
    this.refAttributes.Speed = this.runtimeDamagedAttributes.Speed;
}
}
