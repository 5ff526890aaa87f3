/*
 * Shows a targeting area in one of three shapes (a line rectangle, a cone sector or a circle) and
 * finds up to three ships inside it. Start keeps the child objects that the chosen shape needs and
 * destroys the rest. The SetParams methods then set the radius, the width and the scale. Each
 * frame, Update turns the object to the yaw of its parent ship. Every 0.25 s it rescans
 * Ship.ShipsArray into MyTargets and MyTargZone. When WithDamage is set and the area is visible,
 * it hits those targets at a fixed interval until the end time.
 */
using UnityEngine;

public class Telegraph : MonoBehaviour
{	public Renderer[] TelegraphRenderers {
		get {
			var _renderers = new System.Collections.Generic.List<Renderer>();
			var _rends = new []{gameObject, Circle, Wide, Mid, Thin};
			for(int i=0; i< _rends.Length; i++){
				if (_rends[i]){
					var _r = _rends[i].GetComponent<Renderer>();
					if (_r){ _renderers.Add(_r); };
				}
			};
			return _renderers.ToArray();
		}
	}
	
	Renderer r;
	
	public bool WithDamage;
	/// <summary>
	/// DmgTimer counts the time spent visible. Damage starts after DmgStartAfterSec, repeats every
	/// DmgFrecSec and stops at DmgEndAfterSec.
	/// </summary>
	public float DmgTimer;
	public float DmgStartAfterSec;
	public H_Core.H_delegate DmgStartAditionalFunc;
	public float DmgFrecSec;
	float DmgFrecTimer;
	public bool DmdDestroyAfter=true;
	public float DmgEndAfterSec;
	
	public int DmgCase;
	public int DmgPars;
	public int DmgTeam;
	public bool DmgFromMe;
	
	public bool Linear;
	public bool Cone;
	public float Radius;
	/// <summary>
	/// The circle scan compares RadiusSqr with the result of FindDistance2D_opt. The cone scan
	/// compares RadiusNoSqr with the result of FindDistance2D.
	/// </summary>
	float RadiusSqr;
	float RadiusNoSqr;
	public float WideGrad;
	float WideRadians;
	public bool StartVisiblity;
	public bool GetVisiblity;
	/// <summary>
	/// These are parallel arrays of three: a target and its zone, where 0, 1 and 2 are the near,
	/// middle and far thirds of the range.
	/// </summary>
	public Ship[] MyTargets = new Ship[3];
	public int[] MyTargZone = new int[3];
	float TimerScan;
	
	public Material Tel_Cone_RAD;
	public GameObject Circle;
	public GameObject Wide;
	public GameObject Mid ;
	public GameObject Thin;
	bool allowShow = true;
	
	void Start()
	{ 
		r=GetComponent<Renderer>();
		
		if (!Linear){
			// Instantiate makes a copy of the material, so changes made here do not alter the
			// shared asset. SetParams_Circle assigns this copy to Circle.
			Tel_Cone_RAD =(Material)Instantiate(Tel_Cone_RAD);
		
			if (Cone){
				if(Circle!=null){DestroyImmediate(Circle);}
				SetParams_Cone(Radius, WideGrad);
			}else{
				DestroyImmediate(Wide);
				DestroyImmediate(Mid);
				DestroyImmediate(Thin);
				SetParams_Circle(Radius);
			}
		}else{
			DestroyImmediate(Wide);
			DestroyImmediate(Mid);
			DestroyImmediate(Thin);
		}

		// GetVisiblity starts as the opposite of StartVisiblity, so the change check in SetVisible
		// passes and the renderers are updated on the first call.
		GetVisiblity=!StartVisiblity;
		SetVisible(StartVisiblity); 
		SetColor();
		
		// The telegraph follows its parent's yaw only when it carries AditionalCanons. Front
		// cannons are turned a further 180 degrees in Update.
		if(shipTransform==null){
			var _aditionalCanon = transform.GetComponent< AditionalCanons >();
			if(_aditionalCanon!=null && transform.parent!=null){
				shipTransform = transform.parent;
				frontCannons = _aditionalCanon.isFrontCannons;
			}
		};
		
	}

	public void AllowShow(bool allow){
		// allowShow is forced to true first, so SetVisible is not blocked. AllowShow(false)
		// therefore still hides the area and then blocks later SetVisible calls.
		allowShow = true;
		SetVisible(allow);
		allowShow = allow;
	}

	public void SetVisible(bool Vis)
	{ if(!allowShow)
		return;

		if(GetVisiblity!=Vis){
			GetVisiblity=Vis;
		
			if(Linear){
				if(MyTargets[0]!=null && MyTargets[0].MyMarker!=null && Vis){
					MyTargets[0].ChangeMyAimState(false);
				}
				GetComponent<Renderer>().enabled=Vis;
				for( int ci=0; ci<transform.childCount; ci++){ 
					// Every child of a linear telegraph must carry a SpriteRenderer.
					transform.GetChild(ci).GetComponent<SpriteRenderer>().enabled = Vis; 
				}
			}else{
				if(Cone){
					Wide.GetComponent<Renderer>().enabled=Vis; 
					Mid.GetComponent<Renderer>().enabled=Vis;
					Thin.GetComponent<Renderer>().enabled=Vis;
				}else{
					Circle.GetComponent<Renderer>().enabled=Vis;
				}
			}
			
		}
	}
	public void SetParams_Circle(float _Radius)	
	{ 	Cone = false;
		Radius = _Radius; RadiusSqr=Radius*Radius;
		RadiusNoSqr = Radius;
		transform.localScale= new Vector3 (Radius,1f,Radius);
		Circle.GetComponent<Renderer>().material =Tel_Cone_RAD;
	}
	
	public void SetParams_Cone(float _Radius, float WideGraduses)
	{ 	WideGrad = WideGraduses; if(WideGrad<0.5f) WideGrad=0.5f;
		WideRadians = (WideGrad + 2f) / 180f*H_math.PI;
		
		Radius = _Radius;
		RadiusNoSqr = Radius;
		RadiusSqr=RadiusNoSqr*RadiusNoSqr;
		
		// Exactly one sprite object stays active, chosen by width. For WideGrad 30 the Mid object
		// is used, with a texture offset of 0.5 - 30/69 ≈ 0.065.
		if(WideGrad < 16.52f){
			Wide.SetActive(false);
			Mid.SetActive(false);
			Thin.SetActive(true);
			Thin.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.5f-WideGrad/ 69f, 0));
		}else
			if(WideGrad < 34.39f){
				Wide.SetActive(false);
				Mid.SetActive(true);
				Thin.SetActive(false);
				Mid.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new  Vector2(0.5f-WideGrad/ 69f, 0));
			}else{
				Wide.SetActive(true);
				Mid.SetActive(false);
				Thin.SetActive(false);
				Wide.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new  Vector2(0.5f-WideGrad/ 69f, 0));
			}
		
		// A destroyed Unity object compares equal to null, so the scale is set only while this
		// component still exists.
		if(this!=null) transform.localScale= new Vector3 (Radius,1f,Radius);
	}
	public void SetParams_Line(float _Range, float Wide)
	{  	WideGrad = Wide * 0.1f;
		Radius = _Range;
		RadiusNoSqr = Radius;
		RadiusSqr=RadiusNoSqr*RadiusNoSqr;
		transform.localScale= new Vector3 (WideGrad,2.7f,_Range);
	}

	Transform shipTransform;
	bool frontCannons;

		void Update()
		{ 
		// Only the yaw is kept, so the area stays flat on the ground.
		var localRotation = transform.rotation.eulerAngles;
		localRotation.x=0;
		localRotation.z=0;
		if(shipTransform!=null){
			localRotation.y=shipTransform.rotation.eulerAngles.y;
			if(frontCannons){
				localRotation.y-=180f;
			}
		};
		transform.rotation = Quaternion.Euler(localRotation);
		
		TimerScan+=Time.deltaTime;
		// All three slots are cleared before each scan, so ships that have left the area do not
		// keep old entries.
		if(TimerScan>0.25f){	// Dlja scanerov 
			TimerScan=0;
			
			if(Linear && MyTargets[0]!=null && MyTargets[0].MyMarker!=null ) {
				MyTargets[0].ChangeMyAimState(false); }
			// SBOR oletajushih v luch targetov 
			
			for(var zi=0; zi<3; zi++){ MyTargets[zi]=null; MyTargZone[zi]=0; } 
			// mog counts the targets found and is the write index; the scan stops at 3.
			var mog=0; var kak = Ship.ShipsArray.Length; 
			
			if(Linear){ if(GetVisiblity){
					for (var zi=0; zi<kak; zi++){	
						var s = Ship.ShipsArray[zi];
						// The line scan runs only while visible. It skips ships whose FracIndex is
						// within 50 of the player ship's FracIndex.
						if(!s.DEFEATED && s.canBeTargeted && Mathf.Abs(s.FracIndex-T_Core.MyShip.FracIndex)>50){
							var _dir_x = s.transform.position.x - transform.position.x; 
							var _dir_z = s.transform.position.z - transform.position.z; 
							// The offset is rotated by the negated yaw plus H_math.PI05. The test
							// below then reads _dir_x as the distance along the line and _dir_z as
							// the sideways offset.
							H_math.RotPointInLocalSpace_optSinCos(ref _dir_x, ref _dir_z, -transform.rotation.eulerAngles.y*Mathf.Deg2Rad + H_math.PI05); 
							
							// With Radius 30, a ship at x = 12 falls into zone 1, since 12 is not
							// below 9.99 but is below 20.01.
							if(_dir_x>0f && _dir_x<Radius && Mathf.Abs(_dir_z)<WideGrad*0.5f + 0.3f ){ 
								//цель находится в прямоугольнике линейного телеграфа
								if( _dir_x< Radius*0.333f ){
									MyTargZone[mog]=0; 
								} else if( _dir_x < Radius*0.667f ){ 
									MyTargZone[mog]=1; 
								}else{ 
									MyTargZone[mog]=2; 
								}
								MyTargets[mog]=s;  mog++;
								if(mog==3) break; 		// Более 3х цилей для сканера - не нужно. 
							}
						}
					}; 
				}
			
			} else if(Cone){
				for (var zi=0; zi<kak; zi++){ var s = Ship.ShipsArray[zi]; 
					if (s!=null) if(!s.DEFEATED && s.canBeTargeted)
					{	var dist = H_math.FindDistance2D(new Vector2(transform.position.x, transform.position.z), new Vector2(s.transform.position.x, s.transform.position.z));
						// cone Telegraph  
						if(dist<RadiusNoSqr && dist>0.01f){ var angl0 = H_math.GetAngle2D(s.transform.position.x, s.transform.position.z,	transform.position.x,transform.position.z);
							// Only a result of exactly 0 counts as inside the sector.
							var angular = H_math.AngularInterpol_RAD_noTimeFactor(angl0, transform.rotation.eulerAngles.y/180f*H_math.PI,WideRadians);
								if(angular== 0){ 		//	цель находится в секторе конического телеграфа
								MyTargets[mog]=s;
								
								// With Radius 30, the zone limits are about 10.0, 20.0 and 30.0.
								// Because dist is already below Radius, one of the three branches
								// always applies.
								if(dist< Radius*0.1667f*2 ){
									MyTargZone[mog]=0; 
								} else if( dist<Radius*0.1667f*4  ){ 
									MyTargZone[mog]=1; 
								} else if( dist<Radius*0.1667f*6  ){ 
									MyTargZone[mog]=2;
								}
								
								mog++;
								if(mog==3) break; 		// Более 3х цилей для сканера - не нужно. 
							}
						}
						
					}
				}; 
			} else {	
				for (var zi=0; zi<kak; zi++){var s = Ship.ShipsArray[zi]; 
					if (s!=null) if(!s.DEFEATED && s.canBeTargeted)
					{ var dist = H_math.FindDistance2D_opt( new Vector2(transform.position.x,transform.position.z), new Vector2(s.transform.position.x,s.transform.position.z));
					
						// A circle scan leaves every zone at 0.
						if(dist<RadiusSqr){ //	цель находится внутри круга, в который вписан круговой телеграф
							MyTargets[mog]=s; mog++;
							if(mog==3) break; 		// Более 3х цилей для сканера - не нужно. 
						}
					}
				}; 
			}; 
		}
		
		// // Damage Targets
		if(WithDamage && GetVisiblity){
			// isFirst is true only on the frame when the timer crosses the start time, so
			// DmgStartAditionalFunc runs once per cycle.
			var isFirst = DmgTimer<=DmgStartAfterSec;
			
			DmgTimer+=Time.deltaTime;
			
			if(DmgTimer>DmgStartAfterSec){ 
				if(isFirst && DmgStartAditionalFunc!=null){
					DmgStartAditionalFunc.Invoke();
				}
				// DmgFrecTimer starts at 0, so the first hit lands on the first frame after the
				// start time.
				DmgFrecTimer-=Time.deltaTime;
				if(DmgFrecTimer<0){ 
					DmgFrecTimer=DmgFrecSec;
					
					for (int zi=0; zi<3; zi++){ 
						if(MyTargets[zi]!=null){
							MyTargets[zi].DamageShip(
								type: DmgCase,
								DamagePars: DmgPars,
								DamegeTeam: DmgTeam,
								
								TargRot:0,
								isCrit:true,
								inflicted:DmgFromMe
							);
							MyTargZone[zi]=0;
						}
					}; 
				}
			}
			// Without destruction the area is hidden and both timers are reset, so the next show
			// restarts the full cycle.
			if(DmgTimer>DmgEndAfterSec){ 
				if(DmdDestroyAfter){ 
					Destroy(gameObject);}
					else{ SetVisible(false);DmgTimer=0;DmgFrecTimer=0 ; 
				} ; 
			}
		}
	}

	
	void SetColor()
	{
		// The tint is applied only when the parent ship has is_Me set.
		Color32 T_Color0 = new Color32(69,176,212,20);
		
		if(transform.parent)
		{ var ship = transform.parent.GetComponent<Ship>();
			if(ship && ship.is_Me)
			{
				var rends = TelegraphRenderers;
				for(int i=0; i< rends.Length; i++){ 
					rends[i].material.SetColor("_TintColor", T_Color0 );
				}
			}
		}; 
	}
}
