// A small working replacement for iTween, written from the game's calls: each tween is a
// component on its target that runs over its time in the frame loop, then sends "oncomplete".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    string kind;
    Vector3 from, to;
    float time, elapsed;
    bool integers, finished;
    string onComplete, onUpdate;
    GameObject onCompleteTarget, onUpdateTarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Add(target, "move", target.transform.position, position, time, null);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Add(target, "scale", target.transform.localScale, scale, time, null);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Add(target, "scale", target.transform.localScale, (Vector3)args["scale"], Convert.ToSingle(args["time"]), args);
    }

    /// <summary>Swings the scale by amount and ends at the scale it began with.</summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Add(target, "punch", target.transform.localScale, amount, time, null);
    }

    /// <summary>Sends "onupdate" with the value each frame; ints stay ints.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = Add(target, "value", new Vector3(Convert.ToSingle(args["from"]), 0), new Vector3(Convert.ToSingle(args["to"]), 0), Convert.ToSingle(args["time"]), args);
        tween.integers = args["from"] is int;
    }

    /// <summary>A new tween replaces a running one of its kind on the target; a punch keeps the
    /// scale that the one before it began with.</summary>
    static iTween Add(GameObject target, string kind, Vector3 from, Vector3 to, float time, Hashtable args)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.kind == kind && !running.finished)
            {
                from = kind == "punch" ? running.from : from;
                running.finished = true;
                Destroy(running);
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.from = from;
        tween.to = to;
        tween.time = time;
        tween.onComplete = args?["oncomplete"] as string;
        tween.onCompleteTarget = args?["oncompletetarget"] as GameObject ?? target;
        tween.onUpdate = args?["onupdate"] as string;
        tween.onUpdateTarget = args?["onupdatetarget"] as GameObject ?? target;
        return tween;
    }

    void Update()
    {
        if (finished)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1 : Math.Min(1, elapsed / time);
        Vector3 value = from + (to - from) * t;
        switch (kind)
        {
            case "move": transform.position = value; break;
            case "scale": transform.localScale = value; break;
            case "punch": transform.localScale = from + to * ((float)Math.Sin(t * Math.PI * 2) * (1 - t)); break;
            case "value":
                object current = integers ? (object)(int)Math.Round(value.x) : value.x;
                if (onUpdate != null)
                {
                    onUpdateTarget.SendMessage(onUpdate, current);
                }
                break;
        }
        if (t >= 1)
        {
            finished = true;
            Destroy(this);
            if (onComplete != null)
            {
                onCompleteTarget.SendMessage(onComplete);
            }
        }
    }
}
