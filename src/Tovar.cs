/*
 * Holds the data of one item: its ids, icon, slot type, stats, and sell and trade prices.
 * Read-only properties classify the item by its SlotType. The constants pair string ids with
 * negative indices for piastres and for random loot, artefact and alcohol entries.
 */
using UnityEngine;


public class Tovar
{	
		public string _ID;  // Карт іст. Ссылка на базу данных
		public int _SysIndex;
		public int _Mass;
		
		/// <summary>
		/// Each special entry has a string id and a matching negative index.
		/// </summary>
		public const string PiastresId = "piastr";
		public const int PiastresIndex = -2;
		public const string RandomPiastresId = "RandPiastr";
		public const int RandomPiastresIndex = -200;
		public const string RandomArtefactId = "RandArtef";
		public const int RandomArtefactIndex = -201;
		public const string RandomNewLootId = "RandNewLoot";
		public const int RandomNewLootIndex = -202;
		public const string RandomAlcoholId = "Rand_Rum";
		public const int RandomAlcoholIndex = -203;
		
		public int _UnvrsalSysIndex; //Сквозной порядковый номер
		public bool _CantThrowAway, _LostOnDefeat, _AlwaysInStock;  
		/// <summary>
		/// The icon is rotated only for the Flag and Fraction types.
		/// </summary>
		public bool NeedRotateIcon{ get{ return _Type==AWE_global.SlotType.Flag || _Type==AWE_global.SlotType.Fraction ;} }
		
		public bool IsOfficer{get{ return _Type==AWE_global.SlotType.Officer_Parus || _Type==AWE_global.SlotType.Officer_Abordage || _Type==AWE_global.SlotType.Officer_Canon;} }
		public bool IsDecor{get{ return  _Type==AWE_global.SlotType.Flag || _Type==AWE_global.SlotType.Herb  || _Type==AWE_global.SlotType.decor_nose
							|| _Type==AWE_global.SlotType.Case_color || _Type==AWE_global.SlotType.decor_aura || _Type==AWE_global.SlotType.decor_bort || _Type==AWE_global.SlotType.decor_patch || _Type==AWE_global.SlotType.decor_water; } }
		
		public bool CanGetRidOf{get{
			// An item can be discarded if it has a positive sell price or if its id contains
			// "_free".
			return _Price_SELL.Get()>0 || _ID.Contains("_free");
		} }

		public int _IconID; 
		public string _IconID_filename;
		public Tovar GetIconHere;
		public Sprite spriteIcon;
		public bool IconLoaded;
		 
		public string _Desc;
		
		public AWE_global.SlotType _Type;
		public int _PerkSlotCategory;
		public int _LootSearching;
		public int _TeamMAX, _TeamXP;
		public int _SlotParus, _SlotCase, _SlotCanon;
		public int _PrecissionOnUs;
		public int _TrumExtension;
		public int _Speed, _Maneur, _ParusOpening;
		/// <summary>
		/// _Price and _Price_TOW are excluded from serialization. _Price_SELL, _Price_TOW_cnt and
		/// _Price_TOW_PostEncode are kept.
		/// </summary>
		[System.NonSerialized]
		public int_z _Price;
		public int_z _Price_SELL;
		[System.NonSerialized]
		public Tovar[] _Price_TOW = new Tovar[0];
		public int_z[] _Price_TOW_cnt =new int_z[0];
		public string[] _Price_TOW_PostEncode = new string[0];
		public int _ArtefEnergyCost;
		public int _ArtefMagicMax, _ArtefMagicPow, _ArtefCulldown;
		public int _CaseHP, _ParuHP, _TeamHP;
		
		public int _ReqEffect_pars, _ReqEffect_case;
		
		public int _Def_pars, _Def_team, _Def_case ;
		
		public int _RepairCase,_RepairPars;
		
		public int _AbordDmg_shoot,_AbordDamage_min, _AbordDamage_max;
		public int _distance; 
		public int _damage_TYPE,_damage_case,_damage_parus,_damage_team;
		public int _CanonsShootCount,_ShootZone_Wide, _Precision, _ShootZone_PrecisTime, _ReloadSpeed, _Rotate_limit, _Rotate_speed, _Zoom, _ScanSpeed;
		public string _ScanPARAMS=string.Empty; 
	}
