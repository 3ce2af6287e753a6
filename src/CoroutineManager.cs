using System.Collections;
using UnityEngine;

public class CoroutineManager : SinglentonMonoBehaviour<CoroutineManager>
{
    public void RunAction(System.Action action, float delay)
    {
        StartCoroutine(runAction(action, delay));
    }

    IEnumerator runAction(System.Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    /// <summary>
    /// Runs body once a frame while condition holds. Meant to be run nested in the caller's coroutine.
    /// </summary>
    public IEnumerator whileLoop(float start, System.Func<float, bool> condition, System.Func<float, float> step, System.Action<float> body)
    {
        float x = start;
        while (condition(x))
        {
            body(x);
            x = step(x);
            yield return null;
        }
    }
}
