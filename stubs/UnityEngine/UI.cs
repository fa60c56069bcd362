// Stand-in for Unity's UI (Image, Text, Slider), events, the pointer interface and scene loading.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class PointerEventData
    {
        public enum InputButton { Left, Right, Middle }

        public InputButton button;
    }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public enum HorizontalWrapMode { Wrap, Overflow }

    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public HorizontalWrapMode horizontalOverflow;
    }

    public class Slider : EventSystems.UIBehaviour
    {
        public class SliderEvent : Events.UnityEvent<float> { }

        /// <summary>
        /// These are plain fields: changing minValue, maxValue or wholeNumbers leaves value as it
        /// stands, whereas Unity re-clamps it at once.
        /// </summary>
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        float current;

        /// <summary>
        /// Kept within min and max (whole when wholeNumbers); a change is sent to onValueChanged.
        /// </summary>
        public float value
        {
            get => current;
            set
            {
                var v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Destroys the scene's objects and instantiates the layout of that name from Resources.
        /// </summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
