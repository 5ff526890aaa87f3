using UnityEngine;

// Квест-локация на открытой карте (шаг IfVisitLocationInOpenWorld): шаг выполнен, когда корабль игрока
// подошёл к ней и квест-чудища локации (ReqToKill) побеждены. Пока рядом идёт бой с ними - ANY_MICRO_EVENT
public class MicroEvent : MonoBehaviour
{
    static int fightingCount = 0; // сколько локаций сейчас в бою с игроком

    public static bool ANY_MICRO_EVENT { get { return fightingCount > 0; } }

    public NewEvent MyEvent;
    public int MyCMDindex;
    public Ship[] ReqToKill = new Ship[0];

    const float VisitDistance = 35f;   // квадрат расстояния: дошли до локации
    const float FightDistance = 400f;  // квадрат расстояния: чудища локации в бою с игроком

    bool fighting;

    void Start()
    {
        // чудища, поставленные Location_Load как квестовые
        System.Collections.Generic.List<Ship> req = new System.Collections.Generic.List<Ship>();
        foreach (Ship s in GetComponentsInChildren<Ship>(true))
        {
            if (s.IsQwest) req.Add(s);
        }
        ReqToKill = req.ToArray();
    }

    void Update()
    {
        if (MyEvent == null || T_Core.MyShip == null || NewGlobalMap.MapShowed || T_Core.MyShip.DEFEATED)
        {
            SetFighting(false);
            return;
        }

        if (MyEvent.ENABLE.Get() != 1 || MyEvent.EXE.Get() != MyCMDindex)
        {
            SetFighting(false);
            return;
        }

        bool anyAlive = false;
        for (int i = 0; i < ReqToKill.Length; i++)
        {
            if (ReqToKill[i] != null && !ReqToKill[i].DEFEATED)
            {
                anyAlive = true;
                break;
            }
        }

        float distance = (T_Core.MyShip.transform.position - transform.position).sqrMagnitude;
        SetFighting(anyAlive && distance < FightDistance);

        if (!anyAlive && distance < VisitDistance)
        {
            MyEvent.Answer_FORVARD = true;
            Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent, true);
            enabled = false;
        }
    }

    void SetFighting(bool value)
    {
        if (fighting == value) return;
        fighting = value;
        fightingCount += value ? 1 : -1;
    }

    void OnDisable()
    {
        SetFighting(false);
    }
}
