// Stand-in for Unity's GraphicRaycaster: marks a Canvas as one that pointer clicks reach.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }
}
