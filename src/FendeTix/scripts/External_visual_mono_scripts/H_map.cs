/*
 * A map marker that reacts to a click according to the script command it points to. The marker
 * only reacts when its highlight is shown, no result, message or menu window is open, and the game
 * isn't paused. FixedUpdate measures the distance from the ship point to mypos. Within 0.1 it
 * enables the collider and highlight, and for town commands it sets the ship's InMapTown flag.
 * Init makes Enter the button's action once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointOnMap : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared by every marker; Enter sets it for towns and nothing here resets it.
	/// </summary>
	public static bool ClickedTown = false;

	/// <summary>
	/// Index into MyEvent.SCR; -1 means no command and makes IsTown false.
	/// </summary>
	public int MyCMDindex=-1;

	public bool Inited;

	public GameObject ClickHighlight;
	public GameObject MapHighlight;

	public Collider MyCollision;

	/// <summary>
	/// Compared with the ship point's x and z, not x and y.
	/// </summary>
	public Vector2 mypos;

	public NewEvent MyEvent
	{
		get;
		set;
	}

	public bool IsTown
	{
		get
		{
			// The null and -1 checks come first so SCR is only indexed when both are valid.
			return (MyEvent != null && MyCMDindex != -1 && MyEvent.SCR[MyCMDindex].type == CommandTypes.Town);
		}
	}

	SpriteRenderer spriteRenderer;
	private MapHider[] nearFogsOfWar;

	void Awake()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Start()
	{
		Init();
	}

	public void Init()
	{
		// The guard lets Start and outside callers both call Init while the delegate is bound only
		// once.
		if (!Inited)
		{
			Inited = true;
			GetComponent<H_UI_button>().DelegateAction = Enter;
		}
	}

	public void Enter()
	{
		// ClickHighlight is active only while the ship is within 0.1 (set in FixedUpdate), so
		// clicks on distant markers do nothing.
		if (!ClickHighlight.activeSelf || M_Event_ResultWin.singletone.MySelf.activeSelf || H_Message.singletone.MsgWin.activeSelf || H_Menu.singletone.Menu.activeSelf || H_Core.Pause) return;

		{
			CommandTypes CMDtype = MyEvent.SCR[MyCMDindex].type;

			// Any other command type falls through with no effect.
			if (CMDtype == CommandTypes.Fight
				|| CMDtype == CommandTypes.IfVisitLocationInOpenWorld
				|| CMDtype == CommandTypes.Town
				|| CMDtype == CommandTypes.Fort
				|| CMDtype == CommandTypes.MultiPhaseSeaBattle
				)
			{
				if (CMDtype == CommandTypes.Town || CMDtype == CommandTypes.Fort)
				{
					// Town and Fort both mark the event to go forward and reset the water targets;
					// only Town also clears ships and sets ClickedTown.
					MyEvent.Answer_FORVARD = true;

					WeatherController.HighWATER = false;
					WeatherController.TargHightWATER = false;
					WeatherController.WaterChanger = 0.9f;
					Debug.Log("targHeightWat=" + WeatherController.TargHightWATER);

					if (CMDtype == CommandTypes.Town)
					{
						Ship.ClearShips();
						ClickedTown = true;
					}
				}

				bool ANY_NEW_AVAILABLE = false;

				{
					// Fight and sea battle: existing fight bars are cleared when the counter is
					// nonzero, then time is toggled with a callback that refreshes the event
					// points.
					if (CMDtype == CommandTypes.Fight || CMDtype == CommandTypes.MultiPhaseSeaBattle) //огда часы БЕГУТ
					{
						if (Events.FightBAR_cnt!=0) //если 0 ТО в БАРе нет боя он пуст
						{
							Events.Singletone.DisableAllFightBars();
						}

						{
							H_Core.H_delegate del= () => {
								Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent);
							};

							NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(del);
						}
					}
					else
					{
						// Town skips this search, so ANY_NEW_AVAILABLE stays false and the next
						// block always runs for it.
						if (CMDtype != CommandTypes.Town) 			//когда часы СТОЯТ
						{
							for (int i = 0; i < 3; i++)
								if (Events.Singletone.FightBAR[i].activeSelf) //прыжки вокруг бара чтобы не использовать LINQ
									if (Events.Singletone.FightBAR_skip1[i].color != Events.Singletone.skipAllay1)
									{
										ANY_NEW_AVAILABLE = true; //если боя доступны измен переменную
										Events.Singletone.FightBarAct(i);
										break;
									}
						}

						// With no bars or no usable bar, all bars are hidden and time is toggled
						// with no callback.
						if (Events.FightBAR_cnt == 0 || !ANY_NEW_AVAILABLE)
						{
							Events.Singletone.DisableAllFightBars(); 

							NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(null);
						}
					}
				}
			}
		}
	}

	private void OnEnable()
	{
		// Hidden on enable until the next FixedUpdate recomputes it from the distance.
		ClickHighlight.SetActive(false);
	}

	private void OnDisable()
	{
	}

	/// <summary>
	/// Lets this town clear InMapTown once when the ship leaves, without other distant towns
	/// clearing a flag that a nearby town has set.
	/// </summary>
	private bool collidedWithShip=false;
	void FixedUpdate()
	{
		float dist = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), mypos);

		MyCollision.enabled = dist < 0.1f;

		if (dist < 0.1f && IsTown)
		{
			collidedWithShip = true;
			T_Core.MyShip.InMapTown = true;

		}
		else if (collidedWithShip && IsTown)
		{
			collidedWithShip = false;
			T_Core.MyShip.InMapTown = false;
		}

		ClickHighlight.SetActive(dist < 0.1f);
	}
}
