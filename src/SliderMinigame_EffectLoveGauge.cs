/*
 * Pulses an NGUI widget's alpha with a TweenAlpha as a danger cue; both calls first reset the
 * widget to opaque white.
 */
using UnityEngine;

public class EffectDangerLoveGauge : MonoBehaviour {
	
	public TweenAlpha	tweenAlpha;
	public UIWidget		uiWidget;
	
	private void Init()
	{
		uiWidget.color = Color.white;
	}
	
	public void PlayDanger()
	{
		Init();
		tweenAlpha.enabled = true;
	}
	
	public void Stop()
	{
		Init();
		tweenAlpha.enabled = false;
	}
}
