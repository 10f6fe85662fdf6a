using UnityEngine;

/// <summary>
/// A UI panel: shown and hidden by activating its object.
/// </summary>
public class BaseUI : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide(bool immediately)
    {
        gameObject.SetActive(false);
    }
}
