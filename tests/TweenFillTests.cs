using UnityEngine;
using Xunit;

public class TweenFillTests : Scene
{
    [Fact]
    public void FillMovesToTheClampedTargetOverTheDurationOrAtOnce()
    {
        UISprite sprite = new GameObject("Bar").AddComponent<UISprite>();
        TweenFill tween = TweenFill.Begin(sprite, 0.5f, 0.25f);
        Run(0.25f);
        Assert.InRange(sprite.fillAmount, 0.6f, 0.65f);
        Run(0.5f);
        Assert.Equal(0.25f, sprite.fillAmount);
        Assert.False(tween.enabled);

        TweenFill.Begin(sprite, 0f, 2f);
        Assert.Equal(1f, sprite.fillAmount);
        Assert.False(tween.enabled);

        // On a widget that is no sprite the tween runs without a fill to move.
        new GameObject("Label").AddComponent<UIWidget>().gameObject.AddComponent<TweenFill>();
        Run(0.1f);
    }
}
