// Stand-in for the Unity engine: UnityEngine.UI's Text, Image and Button.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        private float m_dFillAmount = 1.0f;

        // Clamped to 0..1.
        public float fillAmount
        {
            get { return m_dFillAmount; }
            set { m_dFillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Unlike Unity's UnityEvent, this event offers no way to remove listeners.
        /// </summary>
        public class ButtonClickedEvent
        {
            private Action m_Listeners;

            public void AddListener(Action listener)
            {
                m_Listeners += listener;
            }

            public void Invoke()
            {
                m_Listeners?.Invoke();
            }
        }
    }
}
