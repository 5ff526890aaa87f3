// Stand-in for Unity's CanvasGroup: alpha and the interactable/blocksRaycasts switches its children obey.
using System;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }

        /// <summary>
        /// Not Unity API: false when an enabled parent-chain group has the flag off.
        /// </summary>
        internal static bool Allows(Transform from, Func<CanvasGroup, bool> flag)
        {
            for (Transform t = from; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !flag(g)) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }
}
