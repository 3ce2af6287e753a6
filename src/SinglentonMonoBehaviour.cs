using UnityEngine;

public class SinglentonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T cached;

    /// <summary>
    /// The live T in the scene, or a new GameObject holding one when there is none.
    /// </summary>
    public static T instance
    {
        get
        {
            if (cached == null)
            {
                cached = FindObjectOfType<T>();
                if (cached == null)
                {
                    cached = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return cached;
        }
    }
}
