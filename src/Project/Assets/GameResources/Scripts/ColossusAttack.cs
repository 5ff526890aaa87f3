using UnityEngine;

// Удары колосса по морю возле игрока: Location_Load ставит AttackCount, когда рядом загружен колосс.
// Раз в collosus_attack_timer секунд - удар: круг-телеграф там, куда идёт корабль, через StrikeDelay - урон и всплеск.
// В сетевой игре удар повторяется у соседей (H_Network.Collosus -> PutCollosus)
public class ColossusAttack : MonoBehaviour
{
    const float AttackPeriod = 15f;

    public static int AttackCount = 0;                       // сколько ударов осталось
    public static float collosus_attack_timer = AttackPeriod; // до следующего удара

    public Telegraph AttackPrefab; // круговой телеграф удара
    public GameObject Colossus;    // фигура колосса, встаёт у места удара

    [SerializeField] float StrikeRadius = 3.5f;
    [SerializeField] float StrikeDelay = 2f; // от появления телеграфа до удара, сек
    [SerializeField] float LeadTime = 2f;    // упреждение по ходу корабля, сек
    [SerializeField] int DmgCase = 120;
    [SerializeField] int DmgPars = 60;
    [SerializeField] int DmgTeam = 40;
    [SerializeField] float ColossusDistance = 6f; // колосс стоит за местом удара

    void Awake()
    {
        H_Network.SynchromizeIT_collosus = this;
    }

    void Update()
    {
        if (AttackCount <= 0)
        {
            if (Colossus != null && Colossus.activeSelf) Colossus.SetActive(false);
            return;
        }

        if (T_Core.MyShip == null || T_Core.MyShip.DEFEATED || NewGlobalMap.MapShowed || Explore.ExploreMode || Explore.AbordageMode)
            return;

        collosus_attack_timer -= Time.deltaTime;
        if (collosus_attack_timer > 0f)
            return;
        collosus_attack_timer = AttackPeriod;

        Vector3 pos = T_Core.MyShip.transform.position;
        Rigidbody body = T_Core.MyShip.GetComponent<Rigidbody>();
        if (body != null)
            pos += body.velocity * LeadTime;
        pos.y = 0f;

        H_Network.CallCollosus(pos + NewGlobalMap.OFFSET, AttackCount);
        AttackCount--;
        PutCollosus(pos);
    }

    public void PutCollosus(Vector3 pos)
    {
        pos.y = 0f;

        if (Colossus != null)
        {
            // встаёт по другую сторону места удара от корабля и смотрит на него
            Vector3 away = pos - T_Core.MyShip.transform.position;
            away.y = 0f;
            if (away.sqrMagnitude < 0.01f)
                away = -T_Core.MyShip.transform.forward;
            Colossus.transform.position = pos + away.normalized * ColossusDistance;
            Colossus.transform.rotation = Quaternion.LookRotation(-away.normalized);
            Colossus.SetActive(true);
        }

        Telegraph strike = Instantiate(AttackPrefab, pos, H_math.ZeroAngle);
        strike.Linear = false;
        strike.Cone = false;
        strike.Radius = StrikeRadius;
        strike.StartVisiblity = true;
        strike.WithDamage = true;
        strike.DmgStartAfterSec = StrikeDelay;
        strike.DmgFrecSec = StrikeDelay * 10f; // один удар
        strike.DmgEndAfterSec = StrikeDelay + 0.5f;
        strike.DmdDestroyAfter = true;
        strike.DmgCase = DmgCase;
        strike.DmgPars = DmgPars;
        strike.DmgTeam = DmgTeam;
        strike.DmgFromMe = false;
        strike.DmgStartAditionalFunc = () =>
        {
            T_Core.MySelf.PutEpicWaterSplash(pos, 1.2f);
            if ((T_Core.MyShip.transform.position - pos).sqrMagnitude < StrikeRadius * StrikeRadius * 4f)
                H_camera.ShakeOnce(120f);
            else
                H_camera.ShakeOnce(60f);
        };
    }
}
