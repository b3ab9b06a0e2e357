using System;
using System.Collections;
using UnityEngine;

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
    GameManager.Instance.StartCoroutine(TickComeDown());
}

/// <summary>
/// Ticks as a coroutine of the game manager, in scaled seconds, so DecreaseEffect and CleanUp run
/// on the Unity main thread with the game code they change.
/// </summary>
private IEnumerator TickComeDown(){
    do {
        yield return new WaitForSeconds(CD_INTERVAL_TIME);
        this.comedownTimer -= CD_INTERVAL_TIME;
        this.DecreaseEffect();
    // A 0 s comedown still ends after one tick; 5 s takes 20 ticks.
    } while(comedownTimer > 0f);
    this.CleanUp();
}

protected virtual void CleanUp(){
    if (this.CameDownEvent != null) {
		this.CameDownEvent.Invoke (this, null);
	}
}

public float GetTimeDope(){
    return this._timeDope;
}

}
