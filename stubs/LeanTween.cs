// Stand-in for LeanTween: moveY tweens run frame by frame on a runner object, with the two eases
// the game uses, then call their completion once.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad, easeInOutQuad }

public class LTDescr
{
    internal GameObject target;
    internal float from, to, time, elapsed;
    internal LeanTweenType ease;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public class LeanTween : MonoBehaviour
{
    static List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        if (!runner)
        {
            tweens.Clear();
            runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        }
        LTDescr tween = new LTDescr { target = gameObject, from = gameObject.transform.position.y, to = to, time = time };
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            tween.elapsed += Time.deltaTime;
            float t = Mathf.Clamp(tween.elapsed / tween.time, 0, 1);
            float k = tween.ease == LeanTweenType.easeOutQuad ? t * (2 - t)
                    : tween.ease == LeanTweenType.easeInOutQuad ? (t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t)) : t;
            Vector3 p = tween.target.transform.position;
            p.y = tween.from + (tween.to - tween.from) * k;
            tween.target.transform.position = p;
            if (t >= 1)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}
