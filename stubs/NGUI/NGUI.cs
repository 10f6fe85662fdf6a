// Stand-in for the NGUI library (not available here): the widget, sprite fill, tweener and camera members that
// the game's scripts use. Nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
}

public class UISprite : UIWidget
{
    public float fillAmount = 1f;
}

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float mFactor;

    /// <summary>Gets or adds the tween on the object and starts it from the beginning.</summary>
    static public T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>() ?? go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.enabled = true;
        return comp;
    }

    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(factor, isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    void Update()
    {
        mFactor = duration > 0f ? Math.Min(1f, mFactor + Time.deltaTime / duration) : 1f;
        Sample(mFactor, mFactor >= 1f);
        if (mFactor >= 1f)
            enabled = false;
    }
}

public static class UICamera
{
    public static bool useGamepad;
}
