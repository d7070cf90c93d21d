// Stand-in for the iTween animation library: MoveTo moves an object to a point over a time.
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        foreach (var old in target.components.OfType<iTween>()) Destroy(old);
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = position;
        tween.time = time;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.position = Vector3.Lerp(from, to, elapsed / time);
        if (elapsed >= time) Destroy(this);
    }
}
