// Stand-in for Unity's UI (UnityEngine.UI), event system (UnityEngine.EventSystems) and scene
// manager (UnityEngine.SceneManagement): the members the game's scripts and the host call.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Material material;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Text : Graphic { public string text; }
    public class Image : Graphic { public Sprite sprite; }
    public class Slider : Behaviour { public float value, minValue, maxValue; }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke() => calls.ForEach(c => c());
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
        public Animator animator => GetComponent<Animator>();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }
        void Awake() => current = this;

        /// <summary>True when this frame's touch is on a UI element (a button), not on the screen.</summary>
        public bool IsPointerOverGameObject(int pointerId) => Input.overUI;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
