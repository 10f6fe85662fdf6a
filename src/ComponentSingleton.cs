using UnityEngine;

/// <summary>
/// The one T of the scene, made on first use on a GameObject named after T.
/// </summary>
public static class ComponentSingleton<T> where T : Component
{
    public static T Ins
    {
        get
        {
            GameObject go = GameObject.Find(typeof(T).Name) ?? new GameObject(typeof(T).Name);
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }
}
