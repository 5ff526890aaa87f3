// Stand-in for Unity's EventSystem: the current one, the selected object, and whether the pointer is over the UI.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        internal static GameObject pointerOver;
        GameObject selected;

        public static EventSystem current
        {
            get { systems.RemoveAll(s => s == null); return systems.Count > 0 ? systems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (this.selected == selected) return;
            GameObject old = this.selected;
            this.selected = selected;
            if (old != null) foreach (Selectable s in old.GetComponents<Selectable>()) s.Deselected();
        }

        /// <summary>
        /// Unity asks its current input module whether the pointer is over an event system object;
        /// this stub only checks that the object UserActions.Hover last set is active in the
        /// hierarchy.
        /// </summary>
        public bool IsPointerOverGameObject() { return pointerOver != null && pointerOver.activeInHierarchy; }

        void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        void OnDisable() { systems.Remove(this); }
    }
}
