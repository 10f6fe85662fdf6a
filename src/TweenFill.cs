/*
 * Tweens the fill amount of the UISprite on this GameObject, blending linearly between from and
 * to. Begin starts a tween from the sprite's current fill, and a non-positive duration applies the
 * end value at once.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Fill")]
[RequireComponent(typeof (UIWidget))]
public class TweenFill : UITweener
{
	public float to;
	public float from = 1;

	UISprite _sprite;

	public UISprite cachedSprite { get { if (_sprite == null) _sprite = GetComponent<UISprite>(); return _sprite; } }

	/// <summary>
	/// Without a UISprite, this reads 0 and ignores writes.
	/// </summary>
	public float value { get { return cachedSprite != null ? cachedSprite.fillAmount : 0f; } set { if (cachedSprite != null) cachedSprite.fillAmount = value; } }

	/// <summary>
	/// For example, from 1 and to 0 at factor 0.25 gives 0.75.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	static public TweenFill Begin (UISprite sprite, float duration, float endFill)
	{
		// Only the target is clamped, so 1.4 becomes 1; from keeps the sprite's current fill.
		float clampedFill = Mathf.Clamp(endFill, 0,1f);
		TweenFill component = UITweener.Begin<TweenFill> (sprite.gameObject, duration);
		component.from = sprite.fillAmount;
		component.to = clampedFill;
		// For zero or negative durations, the end value is applied and the tween stops.
		if (duration <= 0)
		{
			component.Sample (1f, true);
			component.enabled = false;
		}
		return component;
	}
}
