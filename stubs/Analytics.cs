// Stand-in for the analytics service: each screen and event hit goes to the log.
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public static Analytics instance;

    void Awake() => instance = this;

    public void LogScreen(string title) => Debug.Log("analytics screen: " + title);

    public void LogEvent(string category, string action, string label, long value) =>
        Debug.Log("analytics event: " + category + " / " + action + " / " + label + " / " + value);
}
