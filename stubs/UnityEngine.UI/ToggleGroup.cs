// Stand-in for Unity's ToggleGroup: at most one of its toggles is on; with allowSwitchOff false, one always is.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        [NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

        public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }

        /// <summary>
        /// This stub does not check membership: Unity's ToggleGroup throws when the toggle is not
        /// one of its own.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in toggles.ToArray())
                if (t != toggle) t.Set(false, sendCallback);
        }

        void EnsureValidState()
        {
            toggles.RemoveAll(t => t == null);
            if (!m_AllowSwitchOff && !AnyTogglesOn() && toggles.Count != 0) toggles[0].isOn = true;
            Toggle first = toggles.Find(t => t.isOn);
            if (first != null) NotifyToggleOn(first);
        }

        void Start() { EnsureValidState(); }
        void OnEnable() { EnsureValidState(); }
    }
}
