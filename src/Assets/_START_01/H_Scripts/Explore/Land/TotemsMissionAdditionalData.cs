using UnityEngine;

// On the root of LOCATION_LAND: the scene parts ExploreLandingTotems switches and spawns
public class TotemsMissionAdditionalData : MonoBehaviour
{
	public GameObject[] LevelTYPE;	//one per Explore.Level_Type; [0].child 0 holds the 24 counters of living skeletons
	public GameObject[] CentralBG;	//one per Explore.LocationBG_Type; the last child is the opened gate
	public GameObject TrapCircMud, TrapCirc, TrapMud, Trap;
	public GameObject[] Azt_complx;	//aztec complexes (12)
	public Transform[] HousesCheckAsAztectNoFoliage;	//level 6: no skeletons near these houses
	public Totem TotLinkL, TotLinkR;	//Childs: 36 pieces, 0-19 fall first
	public GameObject[] TotFxL, TotFxR;	//4 steps of the totem breaking
	public GameObject[] FortDestr, FortUnDestr;	//level 8: fort after / before it falls
}
