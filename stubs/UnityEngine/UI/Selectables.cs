// Stand-ins for Unity's UI controls (Selectable, Button, Slider, Scrollbar, InputField): they hold
// their values; input comes only from code (e.g. onClick.Invoke()).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }

    // value is kept inside [0, maxValue]; lowering maxValue re-clamps the current value.
    public class Slider : Selectable
    {
        private const float m_MinValue = 0f;
        private float m_MaxValue = 1f;
        private float m_Value;

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                m_Value = Clamp(m_Value);
            }
        }

        public float value
        {
            get { return m_Value; }
            set { m_Value = Clamp(value); }
        }

        private float Clamp(float v)
        {
            // Same order as Mathf.Clamp (matters only if maxValue is below minValue).
            if (v < m_MinValue) return m_MinValue;
            if (v > m_MaxValue) return m_MaxValue;
            return v;
        }
    }

    // value is the handle position, kept inside [0, 1].
    public class Scrollbar : Selectable
    {
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }

    public class InputField : Selectable
    {
        private string m_Text = "";

        // Never null: assigning null stores an empty string.
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
