// Stand-in for the LeanTween tweening package: scale tweens only, advanced each frame by a hidden
// "~LeanTween" runner object.
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutBack }

public class LTDescr
{
    public GameObject obj;
    public Vector3 from;
    public Vector3 to;
    public float time;
    public float elapsed;
    public LeanTweenType ease = LeanTweenType.linear;

    /// <summary>
    /// Only the ease can be set, from two types; the real LTDescr has many more ease types and
    /// setters such as setDelay and setOnComplete.
    /// </summary>
    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    // Moves the tween on by deltaTime; returns true once it has finished.
    public bool Advance(float deltaTime)
    {
        elapsed += deltaTime;
        if (time <= 0 || elapsed >= time)
        {
            obj.transform.localScale = to;
            return true;
        }
        float t = elapsed / time;
        if (ease == LeanTweenType.easeOutBack)
        {
            const float c1 = 1.70158f;
            const float c3 = c1 + 1;
            float u = t - 1;
            t = 1 + c3 * u * u * u + c1 * u * u;
        }
        obj.transform.localScale = from + (to - from) * t;
        return false;
    }
}

public static class LeanTween
{
    static LeanTweenRunner runner;
    public static List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr scale(GameObject obj, Vector3 to, float time)
    {
        if (runner == null)
        {
            runner = new GameObject("~LeanTween").AddComponent<LeanTweenRunner>();
        }
        LTDescr tween = new LTDescr();
        tween.obj = obj;
        tween.from = obj.transform.localScale;
        tween.to = to;
        tween.time = time;
        tweens.Add(tween);
        return tween;
    }
}

public class LeanTweenRunner : MonoBehaviour
{
    void Update()
    {
        for (int i = LeanTween.tweens.Count - 1; i >= 0; i--)
        {
            LTDescr tween = LeanTween.tweens[i];
            if (tween.obj == null || tween.Advance(Time.deltaTime))
            {
                LeanTween.tweens.RemoveAt(i);
            }
        }
    }
}
