// Stands in for Unity UI (UnityEngine.UI), UnityEvent (UnityEngine.Events), the pointer events
// (UnityEngine.EventSystems) and CanvasGroup: plain holders of what a player would see and press.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
                listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Material material;
    }

    public class Image : Graphic
    {
        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        public enum Origin360
        {
            Bottom,
            Right,
            Top,
            Left
        }

        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Image image;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();

        /// <summary>
        /// A click invokes onClick when the button is active and interactable and no CanvasGroup
        /// above it has interactable off.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            // eventData is not read, so any pointer button clicks, while Unity's Button answers
            // only the left one.
            if (!isActiveAndEnabled || !interactable)
                return;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable)
                    return;
            }
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// text is a plain field here, so setting it raises nothing, unlike Unity, whose text
        /// setter raises onValueChanged.
        /// </summary>
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
