/// <summary>
/// Reaction dope with a dope time of 15 that raises the game manager's anabolika flag and
/// permanently costs 0.3 long-time and current-week Reaction. On cleanup it clears the flag and
/// sets live Reaction to 2 below its value when applied.
/// </summary>
public class Anabolika : AbstractDope {

public Anabolika(){
}

protected override void Init(){
    this._timeDope = 15f;
    // With a zero comedown, the base class's do-while still waits one 0.25 s tick before CleanUp
    // runs.
    this._timeComedown = 0f;
}

public override void ApplyDope(ref Attributes attributes, ref Attributes longtimeAttributes){
    base.ApplyDope(ref attributes, ref longtimeAttributes);
    this.runtimeDamagedAttributes.Reaction = (this.runtimeDamagedAttributes.Reaction - 2f);
    this.refLongtimeAttributes.Reaction = (this.refLongtimeAttributes.Reaction - 0.3f);
          
    Attributes currentWeekAttributes = Settings.Instance.LoadCurrentGameWeekAttributes();
    currentWeekAttributes.Reaction = (currentWeekAttributes.Reaction - 0.3f);
    Settings.Instance.UpdateCurrentGameWeekAttributes(currentWeekAttributes);
    GameManager.Instance.SetAnabolikaFlag(true);
}

protected override void DecreaseEffect(){
}

protected override void CleanUp(){
    base.CleanUp();
    GameManager.Instance.SetAnabolikaFlag(false);
    this.refAttributes.Reaction = this.runtimeDamagedAttributes.Reaction;
}
}
