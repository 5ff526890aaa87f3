// Stand-in for the LeanTween plug-in: tweens of a GameObject's position, alpha or a plain value, run over the frames by
// a hidden "~LeanTween" object from its Update with Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween driver;

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, to, time, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z));
    }

    public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, to, time, () => t.localPosition.z, z => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z));
    }

    // A SpriteRenderer's colour, else the "_Color" of the renderers of the object and its children.
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite != null)
            return Add(gameObject, to, time, () => sprite.color.a, a => sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, a));
        return Add(gameObject, to, time,
            () => { Renderer r = gameObject.GetComponent<Renderer>(); return r != null && r.material != null ? r.material.GetColor("_Color").a : 1f; },
            a =>
            {
                foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
                {
                    if (r.material == null) continue;
                    Color c = r.material.GetColor("_Color");
                    r.material.SetColor("_Color", new Color(c.r, c.g, c.b, a));
                }
            });
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Add(gameObject, to, time, () => from, callOnUpdate);
    }

    // Stops the object's tweens where they are, without their completion.
    public static void cancel(GameObject gameObject)
    {
        tweens.RemoveAll(t => ReferenceEquals(t.gameObject, gameObject));
    }

    static LTDescr Add(GameObject gameObject, float to, float time, Func<float> from, Action<float> apply)
    {
        if (driver == null)
        {
            GameObject go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            driver = go.AddComponent<LeanTween>();
        }
        LTDescr tween = new LTDescr(gameObject, to, time, from, apply);
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween)) continue;
            // a tween whose object is gone ends with it
            if (tween.gameObject == null) { tweens.Remove(tween); continue; }
            if (tween.Advance(Time.deltaTime))
            {
                tweens.Remove(tween);
                tween.Complete();
            }
        }
    }
}
