// Stand-in for the Ocean water asset's Buoyancy component (the floating physics is not rebuilt: it holds its settings and whether it sinks).
using UnityEngine;

public class Buoyancy : MonoBehaviour
{
    public bool correction_enabled;

    // the game's BuoyancyDescriptor (magnitude, ypos, CenterOfMassOffset, size); its class is in src, which the stubs can't name
    [SerializeField] ScriptableObject descriptor;
    [SerializeField] bool sinking;

    public void LoadFromDescriptor(ScriptableObject desc)
    {
        descriptor = desc;
    }

    public void Sink(bool sink)
    {
        sinking = sink;
    }
}
