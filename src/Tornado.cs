/*
 * Moves a tornado along a circle around the map origin every physics step, shifted by
 * NewGlobalMap.OFFSET. While the global map is hidden, it shows or hides itself by its distance to
 * the player ship. While shown, it flashes lights at random intervals and damages nearby ships
 * every 0.4 s. The static isDisabledTornado flag keeps every tornado hidden.
 */
using UnityEngine;

public class Tornado : MonoBehaviour
{
	public static bool isDisabledTornado = false;
	float timer=0.5f;
	public bool showed;
	public AudioSource Mysound;
	// Use this for initialization
	void Start () {
		// The orbit starts at a random angle.
		globalRootation =  Random.Range(0, H_math.PI2);
		Mysound.Stop();
		}
	
	public float globalRootation;
	public float globalDistance;
	
	public bool Backward;
	
	
	float fracDmg;
	void FixedUpdate () {
		if(!NewGlobalMap.MapShowed){
			if(showed){
				timer-=Time.fixedDeltaTime;
				if(timer<=0){
					H_light.PutLight(transform.position+new Vector3(Random.Range(-3,3),Random.Range(2,7),Random.Range(-3,3)), 20, Random.Range(2f, 8f), H_light.colorTornado);
					timer=Random.Range(0.1f, 1f);
				}
				
				fracDmg+=Time.fixedDeltaTime;
				if(fracDmg>0.4f){
					fracDmg=0;
					
					var kak = Ship.ShipsArray.Length;
					// Outside abordage and explore mode the hits use types 3 and 30; otherwise
					// both hits use type 0. A ship within squared distance 30 also lies within 50,
					// so it takes both hits.
					if(!Explore.AbordageMode && !Explore.ExploreMode){
						for (var zi=0; zi<kak; zi++){var s=Ship.ShipsArray[zi]; 
							if((s.transform.position-transform.position).sqrMagnitude<50){
								s.DamageShip(
									type: 3,
									DamagePars: 20,
									DamegeTeam: 7,
									
									TargRot:0,
									isCrit:(Random.Range(0, 100)>90),
									inflicted:false
								);
							}
							if((s.transform.position-transform.position).sqrMagnitude<30){
								s.DamageShip(
									type: 30,
									DamagePars: 5,
									DamegeTeam: 15,
									
									TargRot:0,
									isCrit:(false),
									inflicted:false
								);
							}
						};
					}else{
						for (var zi=0; zi<kak; zi++){var s=Ship.ShipsArray[zi]; 
							if((s.transform.position-transform.position).sqrMagnitude<50){
								s.DamageShip(
									type: 0,
									DamagePars: 20,
									DamegeTeam: 0,
									
									TargRot:0,
									isCrit:(Random.Range(0, 100)>90),
									inflicted:false
								);
							}
							if((s.transform.position-transform.position).sqrMagnitude<30){
								s.DamageShip(
									type: 0,
									DamagePars: 5,
									DamegeTeam: 0,
									
									TargRot:0,
									isCrit:(false),
									inflicted:false
								);
							}
						};
					}
				}
				
			}

			if(T_Core.MyShip!=null){
				var r = (T_Core.MyShip.transform.position-transform.position).sqrMagnitude;
				// 3500 is a squared distance, about 59.2 units. The tornado hides again past it or
				// when isDisabledTornado is set.
				if(!showed && r< 3500f && !isDisabledTornado){
					SetEnabled(true);
				}else if(showed){
					if(r> 3500f || isDisabledTornado){
						SetEnabled(false);	
					}
				}
			}
			
		}
	
		// The angle moves 0.002 per second and is wrapped into the range 0 to H_math.PI2.
		if(Backward)globalRootation-=0.002f*Time.fixedDeltaTime; else globalRootation += 0.002f*Time.fixedDeltaTime;
		if(globalRootation>H_math.PI2) globalRootation-=H_math.PI2;
		if(globalRootation<0) globalRootation+=H_math.PI2;
		
		transform.position = new Vector3(Mathf.Sin(globalRootation)*globalDistance, 0, Mathf.Cos(globalRootation)*globalDistance) - NewGlobalMap.OFFSET;
	}
	
	private void SetEnabled(bool isEnabled){
		showed=isEnabled;
		if(isEnabled)
			Mysound.Play();
		else
			Mysound.Stop();
		
		// Children 0 and 1 must have a Renderer. Children from index 2 on are optional particle
		// systems, and StopEmitting lets their existing particles finish.
		transform.GetChild(0).GetComponent<Renderer>().enabled=isEnabled;
		transform.GetChild(1).GetComponent<Renderer>().enabled=isEnabled;
		for(var zi=2; zi<transform.childCount; zi++){
			var ps = transform.GetChild(zi).GetComponent<ParticleSystem>();
			if(ps==null) continue;
			var em = ps.emission;
			em.enabled = isEnabled;
			if(isEnabled)
				ps.Play(true);
			else
				ps.Stop(true, ParticleSystemStopBehavior.StopEmitting);
		}
	}
}
