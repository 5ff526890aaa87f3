// The start's hand on the UI, not Unity API: clicks, sets values and points at objects as a person would.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public static class UserActions
    {
        public static void Click(GameObject target) { Release(target, Press(target)); }

        // The pointer goes down on the object and stays there, as a held finger; gives what it pressed, for Release.
        public static GameObject Press(GameObject target)
        {
            if (!Reachable(target)) return null;
            EventSystem es = EventSystem.current;
            GameObject selectGo = Handler<Selectable>(target);
            Selectable selectable = selectGo == null ? null : selectGo.GetComponents<Selectable>().FirstOrDefault(s => s.IsActive());
            if (es != null) es.SetSelectedGameObject(selectable != null && selectable.IsInteractable() ? selectGo : null);
            if (selectable is InputField field) field.ActivateInputField();
            GameObject press = Handler<IPointerDownHandler>(target);
            Execute<IPointerDownHandler>(press, h => h.OnPointerDown(Pointer()));
            return press ?? Handler<IPointerClickHandler>(target);
        }

        // The pointer comes up from what Press pressed: a click too, when the object under it still takes it there.
        public static void Release(GameObject target, GameObject pressed)
        {
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(Pointer()));
            GameObject clickGo = pressed == null ? null : Handler<IPointerClickHandler>(target);
            if (clickGo != null && pressed == clickGo) Execute<IPointerClickHandler>(clickGo, h => h.OnPointerClick(Pointer()));
        }

        /// <summary>
        /// The position comes from the mouse, not from where the target sits, because the target is
        /// picked directly rather than found by a raycast.
        /// </summary>
        static PointerEventData Pointer()
        {
            return new PointerEventData(EventSystem.current) { position = Input.mousePosition, button = PointerEventData.InputButton.Left, clickCount = 1 };
        }

        public static void Set(GameObject target, string value)
        {
            if (!Reachable(target)) return;
            Selectable s = target.GetComponents<Selectable>().FirstOrDefault(c => c.IsActive() && c.IsInteractable());
            if (s is Slider slider)
            {
                if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) slider.value = f;
            }
            else if (s is InputField field)
            {
                field.Select();
                field.ActivateInputField();
                field.text = value;
                field.EndEdit();
            }
            else if (s is Dropdown dropdown)
            {
                int i = dropdown.options.FindIndex(o => o.text == value);
                if (i >= 0 || int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) dropdown.value = i;
            }
            else if (s is Toggle toggle)
            {
                if (bool.TryParse(value, out bool b)) toggle.isOn = b;
            }
        }

        public static void Hover(GameObject target) { EventSystem.pointerOver = target; }

        /// <summary>
        /// Unlike Unity's GraphicRaycaster, nothing is cast at a screen point. Only the flags of
        /// the target and its parents count, so objects drawn over it do not block it, and a target
        /// with no Graphic counts as hit.
        /// </summary>
        static bool Reachable(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            if (!CanvasGroup.Allows(target.transform, g => g.blocksRaycasts)) return false;
            for (Transform t = target.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<Canvas>().Any(c => !c.enabled)) return false;
            Graphic[] graphics = target.GetComponents<Graphic>();
            return graphics.Length == 0 || graphics.Any(g => g.enabled && g.raycastTarget);
        }

        static bool Live(object c) { return !(c is Behaviour b) || b.isActiveAndEnabled; }

        static GameObject Handler<T>(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(c => Live(c))) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            if (go == null) return;
            foreach (T h in go.GetComponents<T>())
            {
                if (!Live(h)) continue;
                try { call(h); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
