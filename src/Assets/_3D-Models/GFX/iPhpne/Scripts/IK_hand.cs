/*
 * Steers the animator's left-hand IK toward a point ahead of and slightly right of this object,
 * and aims the head just right of targ. The static WeightIK scales both effects for every instance
 * at once.
 */
using UnityEngine;

public class IK_hand : MonoBehaviour
{
    private Animator mySelf;
    public static float WeightIK = 0;

    public Transform targ;

    void Start()
    {
        mySelf = GetComponent<Animator>();
    }

    void OnAnimatorIK()
    {
        // The hand drops 0.035 units per degree that Explore.RotCZ rises above 5. The whole offset
        // is scaled by 0.476.
        mySelf.SetIKPosition(AvatarIKGoal.LeftHand,
            transform.position + new Vector3(transform.forward.x + transform.right.x * 0.15f, transform.forward.y - (Explore.RotCZ - 5) * 0.035f, transform.forward.z + transform.right.z * 0.15f) * 2 * 0.238f);
        mySelf.SetIKPositionWeight(AvatarIKGoal.LeftHand, WeightIK);

        mySelf.SetLookAtPosition(targ.position + this.transform.right * 0.02f);
        // Head look-at is kept at 55% of the hand's weight.
        mySelf.SetLookAtWeight(WeightIK * 0.55f);
    }
}
