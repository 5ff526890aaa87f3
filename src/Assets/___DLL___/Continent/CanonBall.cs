using UnityEngine;

// Ядро: летит по дуге от пушки к цели (FlyTo) или в воду (FlyToMiss), при попадании бьёт корабль уроном своего снаряда
public class CanonBall : MonoBehaviour
{
    public Ship Owner;                  // кто стрелял
    public Tovar CanonTovar;            // чем стреляли: урон _damage_case / _parus / _team
    public Transform FlyTo;             // точка на цели, за ней ядро следит в полёте
    public Vector3 FlyToMiss;           // куда падает при промахе
    public bool ToWater;                // промах: летит в FlyToMiss и падает в воду
    public bool ToWaterNoSoundOrFx;     // падение без брызг (эффект делает стрелявший)
    public GameObject target;
    public Ship targetAsShip;
    public GameObject HitFX_layer1;     // эффекты попадания, null - без них
    public GameObject HitFX_layer2;
    public GameObject HitFX_layer3;

    [SerializeField] float FlyTime = 0.4f;          // секунд в полёте
    [SerializeField] float ArcHeight = 0.08f;       // высота дуги на единицу дальности
    [SerializeField] float WaterSplashSize = 0.15f;
    [SerializeField] int CritChance = 10;           // % критического попадания

    Vector3 startPos;
    Vector3 endPos;
    float flyTimer;

    void Start()
    {
        startPos = transform.position;
        endPos = FlyToMiss;
        if (!ToWater && FlyTo != null)
            endPos = FlyTo.position;
    }

    void Update()
    {
        // цель движется - ядро доворачивает к ней; цель пропала - падает туда, где она была
        if (!ToWater && FlyTo != null)
            endPos = FlyTo.position;

        flyTimer += Time.deltaTime;
        float t = Mathf.Clamp01(flyTimer / FlyTime);

        Vector3 pos = startPos + (endPos - startPos) * t;
        pos.y += Mathf.Sin(t * Mathf.PI) * ArcHeight * H_math.FindDistance3D(startPos, endPos);
        transform.position = pos;

        if (t >= 1f)
            Arrive();
    }

    void Arrive()
    {
        Ship ship = targetAsShip;
        if (ship == null && target != null)
            ship = target.GetComponent<Ship>();

        if (ToWater || ship == null || ship.DEFEATED)
        {
            if (!ToWaterNoSoundOrFx)
                T_Core.MySelf.PutEpicWaterSplash(endPos, WaterSplashSize);
        }
        else
        {
            HitShip(ship);
        }

        Destroy(gameObject);
    }

    void HitShip(Ship ship)
    {
        if (CanonTovar != null)
        {
            if (Owner != null)
                ship.lastHitedBy = Owner;

            float rot = H_math.GetAngle2D(startPos.x, startPos.z, endPos.x, endPos.z) * Mathf.Rad2Deg;
            ship.DamageShip(
                CanonTovar._damage_case,
                CanonTovar._damage_parus,
                CanonTovar._damage_team,
                rot,
                Random.Range(0, 100) < CritChance,
                Owner != null && Owner.is_Me);
        }

        if (HitFX_layer1 != null) Instantiate(HitFX_layer1, endPos, H_math.ZeroAngle);
        if (HitFX_layer2 != null) Instantiate(HitFX_layer2, endPos, H_math.ZeroAngle);
        if (HitFX_layer3 != null) Instantiate(HitFX_layer3, endPos, H_math.ZeroAngle);

        if (HitFX_layer1 != null || HitFX_layer2 != null || HitFX_layer3 != null)
        {
            H_light.PutLight(endPos, 0.5f, Random.Range(5, 9), H_light.colorSparks);
            H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[Random.Range(0, T_Core.MySelf.Hit.Length)], endPos, 1f, 1.5f, 15f);
        }

        if (ship.is_Me)
            H_camera.ShakeOnce(3f);
    }
}
