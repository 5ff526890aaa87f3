// Stand-in for Unity's UI InputField: keeps its text (cut to characterLimit), focus, onValueChanged and onEndEdit.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [NonSerialized] bool focused;

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
        public bool isFocused { get { return focused; } }

        public string text
        {
            get { return m_Text; }
            set
            {
                string v = (value ?? "").Replace("\0", "");
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        public void ActivateInputField()
        {
            // Focus is taken at once here, where Unity's InputField takes it on its next update
            // and isFocused stays false until then.
            if (IsActive() && IsInteractable()) focused = true;
        }

        internal void EndEdit()
        {
            focused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        internal override void Deselected() { if (focused) EndEdit(); }
        void OnDisable() { focused = false; }
    }
}
