// Stand-in for the Ocean water asset's Boyant component: the simple floating a ship gets without a descriptor; the game
// only adds it, and the physics is not rebuilt.
using UnityEngine;

public class Boyant : MonoBehaviour
{
}
