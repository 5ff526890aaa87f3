using UnityEngine;
using AWE_global;

// Форт на открытой карте (NewGlobalMap вешает на загруженную локацию форта).
// Раз в секунду: башни форта враждебны игроку, если его репутация у фракции форта ниже допуска в порт;
// когда все башни разбиты - форт засчитывается в шагах IfDestroyedForts
public class FortDetector : MonoBehaviour
{
	public float timer;
	public int Fraction;

	Ship[] towers = new Ship[0];
	bool counted;

	void Start()
	{
		System.Collections.Generic.List<Ship> found = new System.Collections.Generic.List<Ship>();
		foreach (Ship s in GetComponentsInChildren<Ship>(true))
		{
			if (s.IsTower) found.Add(s);
		}
		towers = found.ToArray();
	}

	void Update()
	{
		if (H_Network.TournamentSpectator || NewGlobalMap.MapShowed || T_Core.MyShip == null) return;

		timer += Time.deltaTime;
		if (timer < 1f) return;
		timer = 0f;

		bool hostile = Fraction >= 0 && Fraction != 1 && T_Core.MyShip.FracIndex != Fraction
			&& SavesManager.Fractions.fractionToPlayer[Fraction].Get() < AdvCnfg.Frac_town_access;
		int towerFrac = hostile ? Fraction + 100 : Fraction;

		bool anyStanding = false;
		foreach (Ship tower in towers)
		{
			if (tower == null || tower.DEFEATED) continue;
			anyStanding = true;
			if (tower.FracIndex != towerFrac)
			{
				tower.FracIndex = towerFrac;
				tower.SetAllayOrEnemyView();
			}
		}

		if (!anyStanding && towers.Length > 0 && !counted)
		{
			counted = true;
			CountDestroyedFort();
		}
	}

	// как Ship.CountItQuest для IfDoneEnemyDestructions: счётчик ближайшего условия IfDestroyedForts с этой фракцией (-1 - любой)
	void CountDestroyedFort()
	{
		foreach (NewEvent x in Events.Singletone.NewEventsList)
		{
			if (x.ENABLE.Get() != 1) continue;

			int ex = x.EXE.Get();
			for (int i = ex; i < x.SCR.Count; i++)
			{
				if (i == ex && x.SCR[i].WAIT) continue;
				if (x.SCR[i].DO || x.SCR[i].WAIT) break;
				if (x.SCR[i].type == CommandTypes.IfDestroyedForts && (x.SCR[i].param_int[0] == -1 || x.SCR[i].param_int[0] == Fraction))
				{
					x.SCR[i].param_int_save += 1;
					break;
				}
			}
		}
	}
}
