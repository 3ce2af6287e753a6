/*
 * Fades UI hierarchies in two ways. Fade animates CanvasRenderer alpha frame by frame with scaled
 * time, and only runs while canFade is true. FadeNative hands the work to Graphic.CrossFadeAlpha
 * and schedules just a realtime callback to set the root's active state afterwards. Both skip the
 * listed exceptions. StopFade stops every coroutine on this component, including a pending
 * FadeNative activation change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeSettings
{
    public GameObject fadeGroupRoot;
    public float startAlpha;
    public float endAlpha;
    public float fadeTime;
    public CanvasRenderer[] fadeExceptions;
    public bool activateRoot;
}

public class UIFader : SinglentonMonoBehaviour<UIFader>
{
    [HideInInspector] public bool canFade = true;
    public static float standartFadeInTime = 0.2f;
    public static float standartFadeOutTime = 0.3f;

    List<Coroutine> fadingCoroutines = new List<Coroutine>();


    public void StopFade()
    {
        StopAllCoroutines();
    }

    public void Fade(FadeSettings s)
    {
        if (canFade) fadingCoroutines.Add(StartCoroutine(fade(s)));

    }

    public void FadeNative(GameObject graphicRoot, float startAlpha, float targetAlpha, float duration, bool setRootActive, List<Graphic> exceptions = null, bool ignoreTimeScale = true)
    {

        if (setRootActive) graphicRoot.SetActive(true);
        List<Graphic> graphics = new List<Graphic>(graphicRoot.GetComponentsInChildren<Graphic>());

        if(exceptions != null && graphics != null && graphics.Count > 0)
        {
            for (int i = 0; i < exceptions.Count; i++)
            {
                graphics.Remove(exceptions[i]);
            }
        }

        // With nothing left to fade, the method returns before scheduling, so a root activated
        // above stays active.
        if (graphics == null || graphics.Count == 0 ) return;
        for (int i = 0; i < graphics.Count; i++)
        {
            Color c = graphics[i].color;
            // Vertex alpha is forced to 1 so that the canvas renderer's alpha alone decides
            // visibility during the cross-fade.
            c.a = 1f;
            graphics[i].color = c;
            graphics[i].canvasRenderer.SetAlpha(startAlpha);
            graphics[i].CrossFadeAlpha(targetAlpha, duration, ignoreTimeScale);
        }

        // After duration real seconds the root stays active only when setRootActive is true; with
        // false it is hidden at the end.
        StartCoroutine(timeScaleIndependentSeconds(() => { graphicRoot.SetActive(setRootActive); }, duration));
    }

    IEnumerator timeScaleIndependentSeconds(System.Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        action?.Invoke();
    }

    IEnumerator fade(FadeSettings s)
    {

        if (s.fadeGroupRoot == null) yield break;
        s.fadeGroupRoot.SetActive(true);


        float t = 0;
        // A fadeTime of 0.2 gives speed 5, so t reaches 1 after about 0.2 seconds of scaled time;
        // Mathf.Lerp clamps t, so the last step never passes endAlpha.
        float speed = 1f / s.fadeTime;
        var renderers = new List<CanvasRenderer>(s.fadeGroupRoot.GetComponentsInChildren<CanvasRenderer>());

        if (s.fadeExceptions != null && s.fadeExceptions.Length > 0)
        {
            for (int i = 0; i < s.fadeExceptions.Length; i++)
            {
                renderers.Remove(s.fadeExceptions[i]);
            }
        }

        while (t < 1)
        {
            t += Time.deltaTime * speed;
            for (int i = 0; i < renderers.Count; i++)
            {
                // Renderers destroyed during the fade test false and are skipped.
                if (renderers[i]) { renderers[i].SetAlpha(Mathf.Lerp(s.startAlpha, s.endAlpha, t)); }
            }
            yield return null;
        }


        for (int i = 0; i < renderers.Count; i++)
        {
            if (renderers[i]) { renderers[i].SetAlpha(s.endAlpha); }
        }

        // The root ends active or inactive as activateRoot says, though it was switched on at the
        // start regardless.
        if (s.fadeGroupRoot != null) s.fadeGroupRoot.SetActive(s.activateRoot);
    }

    public void FadeCanvas()
    {

    }


}
