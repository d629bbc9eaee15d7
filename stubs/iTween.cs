// Stand-in for the iTween library: move, rotate and value tweens with sine ease-out, run by Update.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Only time is read here, and a missing time gives 0, which ends the tween at once. Easetype,
/// delay and other hash keys are ignored, and every tween eases with sine ease-out. iTween honours
/// those keys.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutSine }

    int kind;
    bool local, stopped;
    float time, elapsed;
    Vector3 from, to;
    Action<float> onupdate;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        bool l = args["islocal"] is true;
        Add(target, 0, args, l ? target.transform.localPosition : target.transform.position, (Vector3)args["position"]).local = l;
    }

    public static void RotateTo(GameObject target, Hashtable args) => Add(target, 1, args, target.transform.localEulerAngles, (Vector3)args["rotation"]);

    public static void ValueTo(GameObject target, Hashtable args) => Add(target, 2, args, new Vector3(F(args["from"]), 0, 0), new Vector3(F(args["to"]), 0, 0)).onupdate = (Action<float>)args["onupdate"];

    static float F(object o) => Convert.ToSingle(o);

    // A new tween of a kind replaces the one of that kind running on the object.
    static iTween Add(GameObject g, int kind, Hashtable args, Vector3 from, Vector3 to)
    {
        foreach (iTween old in g.GetComponents<iTween>())
        {
            if (old.kind == kind && !old.stopped)
            {
                old.stopped = true;
                Destroy(old);
            }
        }
        iTween w = g.AddComponent<iTween>();
        w.kind = kind;
        w.time = F(args["time"]);
        w.from = from;
        w.to = to;
        return w;
    }

    void Update()
    {
        if (stopped)
            return;
        elapsed += Time.deltaTime;
        float p = time > 0 ? Math.Min(elapsed / time, 1f) : 1f;
        Vector3 v = p < 1 ? from + (to - from) * (float)Math.Sin(p * Math.PI / 2) : to;
        if (kind == 2)
            onupdate?.Invoke(v.x);
        else if (kind == 1)
            transform.localEulerAngles = v;
        else if (local)
            transform.localPosition = v;
        else
            transform.position = v;
        if (p >= 1)
        {
            stopped = true;
            Destroy(this);
        }
    }
}
