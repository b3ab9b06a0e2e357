/// <summary>
/// Stamina dope with a dope time of 10 that raises the game manager's EPO flag and permanently
/// costs 0.5 long-time and current-week Stamina. On cleanup it clears the flag and sets live
/// Stamina to 1.5 below its value when applied.
/// </summary>
public class EPO : AbstractDope {

public EPO(){
}

protected override void Init(){
    this._timeDope = 10f;
    this._timeComedown = 0f;
}

public override void ApplyDope(ref Attributes attributes, ref Attributes longtimeAttributes){
    base.ApplyDope(ref attributes, ref longtimeAttributes);
    this.runtimeDamagedAttributes.Stamina = (this.runtimeDamagedAttributes.Stamina - 1.5f);
    this.refLongtimeAttributes.Stamina = (this.refLongtimeAttributes.Stamina - 0.5f);
            
    Attributes currentWeekAttributes = Settings.Instance.LoadCurrentGameWeekAttributes();
    currentWeekAttributes.Stamina = (currentWeekAttributes.Stamina - 0.5f);
    Settings.Instance.UpdateCurrentGameWeekAttributes(currentWeekAttributes);
    GameManager.Instance.SetEPOFlag(true);
}

protected override void DecreaseEffect(){
}

protected override void CleanUp(){
    base.CleanUp();
    GameManager.Instance.SetEPOFlag(false);
    this.refAttributes.Stamina = this.runtimeDamagedAttributes.Stamina;
    // The dash refill time is recomputed from the lowered Stamina only after that Stamina has been
    // written.
    GameManager.Instance.UpdateDashRefillTime(this.refAttributes.Stamina);
}
}
