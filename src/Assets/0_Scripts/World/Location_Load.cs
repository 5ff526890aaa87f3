/*
 * Builds a location from a whitespace-separated text resource and returns its holder. It reads
 * seven spawn records, then a counted list of spawner entries, instantiating prefabs from List
 * under a new holder, then rotates and places the holder on the map. LOAD needs List, which Awake
 * sets through LoadResources and UnloadResources clears. One Counter walks the token array, so
 * each branch must consume exactly the tokens its entry holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Location_Load : SingletonMonoBehaviour<Location_Load> {
	
	public Transform PlayerSpawn;

	public GameObject NPC_night; // Пытаемся сделать так чтобы мельница спавнила ночью этого нпшкика...

	public GameObject Loca_Holder;

	PrefabList list;

	protected override void Awake() {
		base.Awake();
		
		LoadResources();
	}
	public void LoadResources() {
		GameObject prefabList = Instantiate(Resources.Load("PrefabList",typeof(GameObject))) as GameObject;
		prefabList.transform.SetParent(transform);

		List = prefabList.GetComponent<PrefabList>();
	}

	public void UnloadResources() {
		// After this List is null, so LOAD fails until LoadResources runs again.
		DestroyImmediate(List.gameObject);
		List = null;

		Resources.UnloadUnusedAssets();		
	}

	public PrefabList List {
		get {
			return list;
		}
		set {
			list = value;
		}
	}

	public GameObject LOAD( string filename, Vector3 CoordOnMap, float LocRotation, bool SETPLAYERSPOUN, bool INIT_AS_QUEST=false ){
		GameObject NEWLOC_HOLDER=null;
		T_Core.LocaLoad = true;

		TextAsset textAsset = Resources.Load("Locations/" + filename) as TextAsset;

		// Tabs, spaces and newlines all split tokens, and each numeric token goes through the
		// H_Core replacement before parsing.
		string[] Mass = textAsset.text.Split(new char [] {' ' , '\t', '\n'});
		if( Mass.Length > 0 ){
			bool IsDayLoca = false;

			NEWLOC_HOLDER = Instantiate( Loca_Holder, Vector3.zero, H_math.ZeroAngle );
			int Counter=0;
			//INIT SPOUN
			for( int i=0; i<7; i++ ){
				// Each spawn record takes six tokens: x, y, z, an unread token, a Y rotation and
				// another unread token. That puts the count at token 42, and only record 0 is
				// applied.
				Vector3 v0;
				v0.x = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
				v0.y = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
				v0.z = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
				Counter++;
				if( SETPLAYERSPOUN && i==0 ) PlayerSpawn.rotation = Quaternion.Euler(0, float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)), 0); //ROTATION
				Counter++; 
				Counter++;
				if( SETPLAYERSPOUN && i==0 ) PlayerSpawn.position = v0; //POSITION
				// Position is set in world space while the holder is still at the origin with no
				// rotation, so the spawn later moves with the holder.
				if( SETPLAYERSPOUN && i==0 ) PlayerSpawn.parent = NEWLOC_HOLDER.transform;
			}
			//SPOUNER
			int Count = int.Parse( Mass[Counter] ); Counter++;
				// Each entry is an ID plus position, Euler rotation and scale, ten tokens in all.
				// IDs 82, 55, 87, 88, 100 and 101 read one more token, but only when the ID is
				// below the prefab count.
				for( int i=0; i<Count; i++ ){
					int ID = int.Parse(Mass[Counter]); Counter++;
					Vector3 Pos=new Vector3( float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(Mass[Counter+1].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(Mass[Counter+2].Replace(H_Core.rep_it,H_Core.rep_on)) ); Counter+=3;

					float Rx = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
					float Ry = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
					float Rz = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
					Quaternion Rot = Quaternion.Euler(Rx,Ry,Rz);
					// IDs 78–80 never spawn, because the ID is pushed past the prefab count. With
					// 25% odds, and not for a tournament spectator, AttackCount is set to 2–4.
					if(ID == 78 || ID==79 || ID==80){
						if(H_Network.TournamentSpectator==false)
							if(Random.value>0.75f)
								ColossusAttack.AttackCount = Random.Range(2,5);
						ID = List.prefabs.Length+100;
					}

					Vector3 Scale = new Vector3(float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(Mass[Counter+1].Replace(H_Core.rep_it,H_Core.rep_on)), float.Parse(Mass[Counter+2].Replace(H_Core.rep_it,H_Core.rep_on)) );Counter+=3;

						if( ID<List.prefabs.Length ) {
						if( ID==82 ){ 
							// The loot token uses '^' as its separator and is consumed even when
							// loot is off, which keeps Counter aligned. Its fields are kind, min,
							// max, chance, or byID, item id, min, max, chance.
							string TempSTR = Mass[Counter].Replace('^',' '); Counter++;
										string[] MassLoot = TempSTR.Split(new char [] {' ' , '\t'}); 
										
											if( NewGlobalMap.AllowSpounLoot ){
										if( MassLoot[0]=="Сундук_Пиастры" )
										{
											// Random.Range(0,100) gives 0–99, so a chance of 30
											// means 30% odds. The amount's max is exclusive, so 10
											// and 50 give 10–49.
											if( Random.Range(0,100) < int.Parse(MassLoot[3]) ) {
												T_Core.MySelf.Put_PickUp( Pos, -1, Random.Range(int.Parse(MassLoot[1].Replace(H_Core.rep_it,H_Core.rep_on)), int.Parse(MassLoot[2].Replace(H_Core.rep_it,H_Core.rep_on))), false, NEWLOC_HOLDER.transform );
											}
										}else
										if( MassLoot[0]=="Сундук_Золото" )
										{
											if( Random.Range(0,100) < int.Parse(MassLoot[3]) ) {
												T_Core.MySelf.Put_PickUp( Pos, -2, Random.Range(int.Parse(MassLoot[1].Replace(H_Core.rep_it,H_Core.rep_on)), int.Parse(MassLoot[2].Replace(H_Core.rep_it,H_Core.rep_on))), false, NEWLOC_HOLDER.transform );
											}
										}else
										if( MassLoot[0]=="byID" )
										{
											// Only the first matching item rolls, and its index in
											// the list goes to Put_PickUp.
											for(int ík=0; ík<ConfigPanel.Singleton.TowarListLoad.Tovars.Count; ík++ ){
												if( ConfigPanel.Singleton.TowarListLoad.Tovars[ík]._ID==MassLoot[1] ){
													if( Random.Range(0,100) < int.Parse(MassLoot[4]) ) {
														T_Core.MySelf.Put_PickUp( Pos, ík, Random.Range(int.Parse(MassLoot[2]), int.Parse(MassLoot[3])), false, NEWLOC_HOLDER.transform );
													}
													break;
												}
											}
										}
									}
							}else{ // END IF (OPEN)
									if( ID==55 || ID==88|| ID==87 ){
										// This is a static field, so the last such entry read
										// wins.
										ReconfigCreatures = Mass[Counter]; Counter ++;
									}

									bool CanSpoun=true;
									if( CanSpoun ){
										GameObject MOB;
										float time=SavesManager.Profile.map.time;
										// When time is 6 or less or above 20, NPC_night replaces
										// ID 53. Either way the object is raised, hidden and
										// triggers the second spawn pass.
										if( ID==53 && ( time<=6 || time>20 ) ){
											MOB = Instantiate( NPC_night, Pos, Rot );
										}else{
											MOB = Instantiate( List.prefabs[ID], Pos, Rot );
										}
										MOB.transform.localScale = Scale;
										if( INIT_AS_QUEST ){
											if( ID==55 || ID==88|| ID==87 || (ID>=58 && ID<=65) ){
												// For ID 87 the Ship sits on the fourth child.
												if( ID==87 ) MOB.transform.GetChild(3).GetComponent<Ship>().IsQwest = true; else MOB.GetComponent<Ship>().IsQwest = true;
											}
										}
										if( ID==53 ){
											MOB.transform.position += new Vector3(0,0.007f,0);
											MOB.SetActive(false);
											IsDayLoca = true;
										}
										MOB.transform.parent = NEWLOC_HOLDER.transform;
										
										if( ID==100 || ID==101 ){
											MOB.GetComponent<ShipSpoun>().ShipID = Mass[Counter]; Counter ++;
										}
									}
								} // END ELSE
					}
				}
		// INIT SPAWN AGAIN
		if( IsDayLoca ){
			// Record 0 is re-applied to PlayerSpawn even when SETPLAYERSPOUN was false.
			Counter=0;
			for( int i=0; i<7; i++ ){
				Vector3 v0;
				v0.x = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
				v0.y = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
				v0.z = float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)); Counter++;
				Counter++;
				if( i==0 ) PlayerSpawn.rotation = Quaternion.Euler(0, float.Parse(Mass[Counter].Replace(H_Core.rep_it,H_Core.rep_on)), 0); //ROTATION
				Counter++; 
				Counter++;
				if( i==0 ) PlayerSpawn.position = v0; //POSITION
				if( i==0 ) PlayerSpawn.parent = NEWLOC_HOLDER.transform;
			}
		}
		} // END IF LOCA
		NEWLOC_HOLDER.transform.rotation = Quaternion.Euler(0,LocRotation,0);
		// Height is dropped, so the holder's y is just -OFFSET.y.
		CoordOnMap.y=0;
		NEWLOC_HOLDER.transform.position = CoordOnMap * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET;
		// Unparenting keeps the spawn's world pose, now shifted and rotated with the holder.
		PlayerSpawn.parent = null;
		T_Core.LocaLoad = false;
		return NEWLOC_HOLDER;
	}
	//RECONFIG SPAWN MOBS
	public static string ReconfigCreatures = string.Empty;
}
