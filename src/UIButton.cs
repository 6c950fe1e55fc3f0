/*
 * Press tweens the object to 1.2x scale and release tweens it back to 1x, each with a 0.5-second
 * elastic ease, then calls OnDown or OnUp if one is attached.
 */
using UnityEngine;

using Holoville.HOTween;

public class UIButton : MonoBehaviour {
	public delegate void MouseActionDelegate ();

	private const float ANIMATION_DURATION = .5f;
	private const EaseType ANIMATION_EASE_TYPE = EaseType.EaseOutElastic;
	
	private static Vector3 DOWN_SCALE = new Vector3(1.2f, 1.2f, 1.2f);

	public MouseActionDelegate OnDown, OnUp;
	
	/// <summary>
	/// Unity sends these messages to objects that have a collider.
	/// </summary>
	private void OnMouseDown () {
		
		HOTween.To(transform, ANIMATION_DURATION, new TweenParms().Prop("localScale", DOWN_SCALE).Ease(ANIMATION_EASE_TYPE));
		if(OnDown != null) OnDown();
		
	}

	private void OnMouseUp () {
		
		HOTween.To(transform, ANIMATION_DURATION, new TweenParms().Prop("localScale", Vector3.one).Ease(ANIMATION_EASE_TYPE));
		if(OnUp != null) OnUp();
		
	}

}
