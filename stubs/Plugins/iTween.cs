// Stand-in for the iTween plug-in: MoveTo and ScaleTo move or scale an object to its target over
// the given time, frame by frame, with linear easing.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutSine,
    }

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        // Keys other than time, path, position and scale, such as easetype, are ignored here;
        // iTween reads them.
        var time = System.Convert.ToSingle(args["time"] ?? 1f);
        Vector3[] path;
        if (args["path"] is Vector3[] points) path = points;
        else if (args["position"] is Transform t) path = new[] { t.position };
        else path = new[] { (Vector3)args["position"] };
        Run(target, Move(target.transform, path, time));
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Run(target, Scale(target.transform, scale, time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        ScaleTo(target, (Vector3)args["scale"], System.Convert.ToSingle(args["time"] ?? 1f));
    }

    static void Run(GameObject target, IEnumerator tween)
    {
        var runner = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        runner.StartCoroutine(tween);
    }

    static IEnumerator Move(Transform transform, Vector3[] path, float time)
    {
        // Each point gets an equal share of the time on a straight leg; iTween instead moves along
        // one curve through all the points.
        var legTime = time / path.Length;
        foreach (var goal in path)
        {
            var start = transform.position;
            for (float t = 0; t < legTime; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(start, goal, t / legTime);
                yield return null;
            }
            transform.position = goal;
        }
    }

    static IEnumerator Scale(Transform transform, Vector3 scale, float time)
    {
        var start = transform.localScale;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            transform.localScale = Vector3.Lerp(start, scale, t / time);
            yield return null;
        }
        transform.localScale = scale;
    }
}
