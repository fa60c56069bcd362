using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Ricimi
{
    // An extension of the Unity's default Button class that can be used in order to play 
    // an animation at button press with the help of animations defined in a mecanim 
    // animation controller using a trigger parameter. This trigger parameter needs to be 
    // called "Pressed". Such an animation controller (AnimatedButton.controller) is provided
    // with the package so you can either use it as is or alter it to your liking.
    // WARNING: A delay in the invocation of the attached behaviour was introduced in order
    // for the button press animation to have a chance to play before changing potentially
    // the scene or some other effect that might happend onClick.
    public class AnimatedButton : UIBehaviour, IPointerDownHandler
    {
        private Animator m_animator;

        protected override void Start()
        {
            base.Start();
            m_animator = GetComponent<Animator>();
        }

        // Sets the callback that is going be triggered when the button is clicked.
        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>
        /// When false, presses are ignored without playing the animation.
        /// </summary>
        public bool interactable = true;

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Ignore the event if it doesn't come from a left-click or if it can't be returned by the Select UIHandler.
            if (eventData.button != PointerEventData.InputButton.Left || !interactable)
                return;

            Press();
        }

        private void Press()
        {
            // Inactive or disabled buttons neither animate nor fire.
            if (!IsActive())
                return;

            // Play an animation using the Animator Trigger "Pressed" that needs to be defined in the animator inspector.
            m_animator.SetTrigger("Pressed");
            // The 0.1 s delay lets the press animation start before the click handler acts; the
            // handler runs even if the button becomes non-interactable within that time.
            Invoke("InvokeOnClickAction", 0.1f);
        }

        private void InvokeOnClickAction()
        {
            m_OnClick.Invoke();
        }

        [System.Serializable]
        public class ButtonClickedEvent : UnityEvent
        {}
    }
}
