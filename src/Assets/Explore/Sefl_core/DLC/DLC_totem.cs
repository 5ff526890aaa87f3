/*
 * Runs a totem ritual while the hero stands within a squared distance of 0.0032. totemFill rises
 * 1.2 per second and is shown on a slider, and crossing 7, 14 and 21 each spawns three skeleton
 * crew beside the totem and lights more lamps. The second stage also shakes the camera and lets
 * the Kuski pieces fall as physics bodies. The third enables MyTotem, sets an Exp totem buff and
 * hides this object. Stepping away hides the totem UI but keeps totemFill, so progress resumes on
 * return.
 */
using UnityEngine;

public class DLC_totem : MonoBehaviour
{
    public Totem MyTotem;
    public GameObject Light1;
    public GameObject Light2;
    public GameObject Light3;
    public GameObject Light4;
    public GameObject[] Kuski; //20 pieces
    float totemFill;
    [SerializeField]
    private GameObject totem;
    [SerializeField]
    private UnityEngine.UI.Slider totemSlider;

    // Use this for initialization
    void Start()
    {
        // The Totem stays disabled until the third stage turns it on.
        MyTotem.EnabledByQwest = false;
    }

    // Update is called once per frame
    void Update()
    {
        float dist = (transform.position - Explore.Singletone.Personague.position).sqrMagnitude;

        if (dist < 0.0032f)
        {
            if (totem != null && !totem.activeSelf)
            {
                totem.SetActive(true);
            }

            MyTotem.ProcIT = true;

            H_camera.ShakeRegular(3f);
            totemFill += 1.2f * Time.deltaTime;
            totemSlider.value = totemFill;

            // Fill passes 7 after about 5.8 s of standing. Jumping to 8 moves it out of the
            // window, so this stage runs once.
            if (totemFill > 7f && totemFill < 8f)
            {
                totemFill = 8;

                Explore.SpounSFX = true; Explore.SpounFX = true;
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;

                // Refreshed after spawning so that the new skeletons are in the list.
                Explore.AllEnemOrAllay = GameObject.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];

                Light1.SetActive(true);
            }

            if (totemFill > 14f && totemFill < 15f)
            {
                totemFill = 15;

                Explore.SpounSFX = true; Explore.SpounFX = true;
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);
                Explore.SpounFX = false;

                Explore.AllEnemOrAllay = GameObject.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];

                Light2.gameObject.SetActive(true);

                H_Sound_Music.PlayClipAt(T_Core.MySelf.AllLandingFX[21], MyTotem.transform.position, 1f, 0.5f, 2f);

                H_camera.ShakeOnce(40f);
                // Needs at least 20 Kuski entries. Each piece is unparented and made non-kinematic
                // so it falls freely, then destroyed 60 s later.
                for (int i = 0; i < 20; i++)
                {
                    Kuski[i].GetComponent<Rigidbody>().isKinematic = false;
                    Kuski[i].transform.parent = null;
                    Destroy(Kuski[i], 60f);
                }
            }

            if (totemFill > 21f && totemFill < 22f)
            {
                // Deactivating this object stops later Update calls, while the rest of this block
                // still runs this frame.
                gameObject.SetActive(false);

                MyTotem.EnabledByQwest = true;

                totemFill = 22;
                Explore.SpounSFX = true; Explore.SpounFX = true;
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, 0.1f), H_math.ZeroAngle);
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, 0f), H_math.ZeroAngle);
                Instantiate(Explore.Singletone.CrewPrefabSkel, transform.position + new Vector3(-0.1f, -0.02f, -0.1f), H_math.ZeroAngle);

                Explore.AllEnemOrAllay = GameObject.FindObjectsOfType(typeof(Skeleton)) as Skeleton[];

                Light3.gameObject.SetActive(true);
                Light4.gameObject.SetActive(true);

                // Sets the Exp totem buff to 140, then refreshes the config panel so the change is
                // shown.
                SavesManager.Profile.totemBuffs[(int)MainStatsEnum.Exp].Set(140);
                ConfigPanel.Singleton.RefreshBufs();
                totem.SetActive(false);
            }
        }
        else
        {
            // Leaving the area hides the totem UI without resetting totemFill.
            if(totem!=null && totem.activeSelf)
                totem.SetActive(false);
        }
    }
}
