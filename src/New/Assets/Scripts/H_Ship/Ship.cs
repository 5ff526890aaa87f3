/*
 * Partial Ship component that holds static flags and ship arrays shared by every ship, plus
 * per-ship helpers for damage reduction, sail appearance, aim-precision display and turning toward
 * a broadside target. The damage helpers subtract a defence value and clamp at zero. For the
 * player's ship (is_Me) that defence comes from ConfigPanel; for any other ship it comes from the
 * instance's own defence fields. LockOnTarget measures the yaw to the current target, and
 * RotateAngles turns that angle into a per-frame Ship_RotationChange. ClearShips destroys the
 * listed ships except the player's ship and towers, then calls RecalcShipList.
 */
using UnityEngine;

public partial class Ship : MonoBehaviour
{
    public enum ViewType
    {
        Zoom = -1,
        Default = 0,
        FirstPerson = 1,
        Boarding = 2,
        CaptainSkills = 3
    }

    private static float positionAround = 0;

    public static bool isDisabledWindChanging = false;
    public static bool isSearchAreaIncreased = false;
    private static int Num = 0;
    public static bool isLockedMyShipHP = false;
    public static bool isLockedEnemyShipParusHP = false;
    public static bool isLockedEnemyShipCaseHP = false;
    public static GameObject[] MapShipsArray = new GameObject[0];
    public static Ship[] ShipsArray = new Ship[0];
    public static bool isDisabledShipRam = false;
    public static bool isDisabledEnemyFiring = false;
    public static bool isDisabledAbordage = false;

    /// <summary>
    /// Example: base 12 against defence 5 gives 7, while base 3 against defence 5 gives 0 rather
    /// than a negative value that would heal.
    /// </summary>
    public int GetDmgCaseWithDefence(int baseDmgCase)
    {
        return is_Me
            ? Mathf.Max(0, baseDmgCase - ConfigPanel.__Def_case)
            : Mathf.Max(0, baseDmgCase - DefenceCase);
    }

    public int GetDmgParusWithDefence(int baseDmgParus)
    {
        return is_Me
            ? Mathf.Max(0, baseDmgParus - ConfigPanel.__Def_pars)
            : Mathf.Max(0, baseDmgParus - DefenceParus);
    }

    public int GetDmgTeamWithDefence(int baseDmgTeam)
    {
        return is_Me
            ? Mathf.Max(0, baseDmgTeam - ConfigPanel.__Def_team)
            : Mathf.Max(0, baseDmgTeam - DefenceTeam);
    }

    public void ChangeMyAimState(bool isActivate)
    {
        if (PrecisionImage)
        {
            PrecisionImage.gameObject.SetActive(isActivate);
        }
    }

    /// <summary>
    /// The material swap is optional. The texture always goes into the detail albedo slot of the
    /// main sail renderer and of the first one or two children of each ParusJunk entry. Reading
    /// Renderer.material gives each renderer its own material instance.
    /// </summary>
    private void SetSailsTextureAndMaterial(Texture texture, Material material = null)
    {
        if (ParusesRenderer)
        {
            if (material)
            {
                ParusesRenderer.material = material;
            }

            ParusesRenderer.material.SetTexture("_DetailAlbedoMap", texture);

            // Every ParusJunk entry must have a first child with a Renderer, and a second child is
            // handled only when it exists.
            for (int i = 0; i < ParusJunk.Length; i++)
            {
                var pRenderer0 = ParusJunk[i].GetChild(0).GetComponent<Renderer>();
                if (material)
                {
                    pRenderer0.material = material;
                }

                pRenderer0.material.SetTexture("_DetailAlbedoMap", texture);

                if (ParusJunk[i].childCount > 1)
                {
                    var pRenderer1 = ParusJunk[i].GetChild(1).GetComponent<Renderer>();
                    if (material)
                    {
                        pRenderer1.material = material;
                    }

                    pRenderer1.material.SetTexture("_DetailAlbedoMap", texture);
                }
            }
        }
    }

    /// <summary>
    /// Zone 0 builds precision twice as fast as frame time, zone 2 at 0.7 times, and any other zone
    /// at 1 times. At 60 fps (deltaTime about 0.0167) these give about 0.033, 0.0117 and 0.0167.
    /// </summary>
    private float GetPrecissionDelta(int targetZone)
    {
        switch (targetZone)
        {
            case 0: return Time.deltaTime * 2;
            case 2: return Time.deltaTime * 0.7f;
            default: return Time.deltaTime;
        }
    }

    private void FadePrecissionTime(ref float precissionTime, int targetZone)
    {
        precissionTime = 0;
    }

    /// <summary>
    /// lastTarget is passed by ref so that, once precision reaches zero or below, the caller's
    /// reference is cleared and that ship is no longer tracked.
    /// </summary>
    private void SetPrecisionOnLastTarget(ref Ship lastTarget, float precision)
    {
        if (precision > 0)
        {
            if (lastTarget.PrecisionImage)
            {
                lastTarget.PrecisionImage.gameObject.SetActive(true);
                lastTarget.PrecisionImage.fillAmount = precision;
            }
        }
        else
        {
            if (lastTarget.PrecisionImage)
            {
                lastTarget.PrecisionImage.gameObject.SetActive(false);
            }
            lastTarget = null;
        }
    }

    private void LockOnTarget()
    {
        // TargetLeft takes priority. It is measured from the ship's right axis, and TargetRight
        // from the opposite axis.
        if (TargetLeft != null)
        {
            Quaternion _AngleToTarget = Quaternion.FromToRotation(transform.right, TargetLeft.transform.position - transform.position);
            RotateAngles(_AngleToTarget.eulerAngles.y);
        }
        else if (TargetRight != null)
        {
            Quaternion _AngleToTarget = Quaternion.FromToRotation(transform.right * -1, TargetRight.transform.position - transform.position);
            RotateAngles(_AngleToTarget.eulerAngles.y);
        }
    }

    private void RotateAngles(float angleDifferense)
    {
        float rotationSpeed = 45;
        // FromToRotation yields yaw in 0..360. Wrapping it into -180..180 makes the ship turn the
        // short way, so 350 becomes -10.
        if (angleDifferense > 180)
        {
            angleDifferense = angleDifferense - 360;
        }

        // Small errors turn more gently: 30° gives 1, 6° gives 0.4, and 1° is held at the 0.3
        // floor. For example, 30° at deltaTime 0.02 gives 30 * 0.02 * 45 * 1 = 27.
        float multiplier = Mathf.Clamp(Mathf.Abs(angleDifferense) / 15, 0.3f, 1);
        Ship_RotationChange = angleDifferense * Time.deltaTime * rotationSpeed * multiplier;
    }

    public static void ClearShips()
    {
        // Unity's Destroy is deferred to the end of the frame, so the entries stay usable while
        // this loop runs.
        foreach (var item in ShipsArray)
        {
            if (item != T_Core.MyShip && !item.IsTower)
            {
                Destroy(item.gameObject);
            }
        }

        RecalcShipList();
    }

    /// <summary>
    /// A ship counts as junk only because it has ParusJunk sail entries, so an empty array gives
    /// false.
    /// </summary>
    public bool IsJunk()
    {
        return this.ParusJunk.Length > 0;
    }
}
