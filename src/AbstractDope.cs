using System;
using System.Timers;

/// <summary>
/// Base for timed doping effects; ComeDown ticks every 0.25 s for _timeComedown seconds, calling
/// DecreaseEffect, then CleanUp raises CameDownEvent.
/// </summary>
public abstract class AbstractDope : IDope {
protected const float CD_INTERVAL_TIME = 0.25f;
public event EventHandler CameDownEvent;

protected Attributes runtimeDamagedAttributes;

protected float _timeDope;
protected float _timeComedown;
protected Timer timer;

protected float comedownTimer;
protected Attributes refAttributes;
protected Attributes refLongtimeAttributes;

public AbstractDope(){
    Init();
}

protected abstract void Init();

protected abstract void DecreaseEffect();

public virtual void ApplyDope(ref Attributes attributes, ref Attributes longtimeAttributes){
    refAttributes = attributes;
    refLongtimeAttributes = longtimeAttributes;
    runtimeDamagedAttributes = new Attributes(attributes);
}

public void ComeDown(){
    this.comedownTimer = this._timeComedown;
    timer = new Timer();
    timer.Interval = CD_INTERVAL_TIME*1000;
    timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
    timer.Enabled = true;
}

/// <summary>
/// System.Timers.Timer raises Elapsed on a thread-pool thread, so DecreaseEffect and CleanUp run
/// off the Unity main thread.
/// </summary>
private void OnTimedEvent(System.Object source, ElapsedEventArgs e){
    this.comedownTimer -= CD_INTERVAL_TIME;
    this.DecreaseEffect();
    // A 0 s comedown still ends after one tick; 5 s takes 20 ticks.
    if(comedownTimer <= 0f){
        this.CleanUp();  
    }
}

protected virtual void CleanUp(){
    this.timer.Enabled = false;
    this.timer.Dispose();
    if (this.CameDownEvent != null) {
		this.CameDownEvent.Invoke (this, null);
	}
}

public float GetTimeDope(){
    return this._timeDope;
}

}
