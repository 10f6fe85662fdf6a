using UnityEngine;

/// <summary>
/// The loading panel; SetEndTime hides it by itself after a while.
/// </summary>
public class UILoadingUI : BaseUI
{
    private float m_endTime = -1f;

    public void SetEndTime(int seconds)
    {
        m_endTime = Time.time + seconds;
    }

    public void ClearEndTime()
    {
        m_endTime = -1f;
        Hide(true);
    }

    void Update()
    {
        if (m_endTime >= 0f && Time.time >= m_endTime)
        {
            ClearEndTime();
        }
    }
}
