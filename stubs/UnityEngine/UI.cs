// Stand-in for Unity's engine (UI, events, event system, scene management): images and texts hold
// what they show, buttons call the methods the scene wired to them, and the event system remembers
// the selection.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void Invoke()
        {
            foreach (PersistentCall call in calls.ToArray())
            {
                if (call.target == null) continue;
                // Only public methods with no parameters are looked up, whereas Unity's persistent
                // calls may also pass one serialized argument.
                MethodInfo m = call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
                World.Call(call.target, m);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : Behaviour
    {
        public virtual void Select()
        {
            // Like Unity, an inactive object can be selected; it shows as selected once active.
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped, whereas Unity keeps it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }

    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class EventSystem : Behaviour
    {
        public GameObject firstSelectedGameObject;
        GameObject selected;
        internal GameObject hovered;

        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject => selected != null && selected.activeInHierarchy ? selected : null;

        public void SetSelectedGameObject(GameObject selection) => selected = selection;

        public bool IsPointerOverGameObject() => hovered != null && hovered.activeInHierarchy;

        internal override void EngineAwake()
        {
            current = this;
            selected = firstSelectedGameObject;
        }
    }
}

namespace UnityEngine.UIElements
{
    public class VisualElement { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => World.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => World.pendingScene = Host.SceneName(sceneBuildIndex);
        public static Scene GetActiveScene() => World.activeScene;
    }
}
