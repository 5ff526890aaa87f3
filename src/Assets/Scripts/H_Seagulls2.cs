/*
 * Steers the attached particle system's particles along curving paths. On the first frame that has
 * particles, each one gets a heading in degrees, set 80 to 100 degrees off its direction from the
 * origin. After that, each frame turns every heading at 45 degrees per second and writes it into
 * the particle's velocity and rotation.
 */
using UnityEngine;

public class H_Seagulls2 : MonoBehaviour {

	ParticleSystem MyPFX;

	bool SetupadRotStart=false;
	float[] Rot=new float[10];
	
	// Use this for initialization
	void Start () {
		MyPFX=GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		ParticleSystem.Particle[] BulletsNow=new ParticleSystem.Particle[MyPFX.particleCount+1];
		int i=0;
		int c=MyPFX.GetParticles(BulletsNow);
		if (SetupadRotStart==false && c!=0) {
				SetupadRotStart=true;
				for (;i<c;i++) {
						if (i%3==0) Rot[i]=H_math.GetAngle2D(BulletsNow[i].position.x, BulletsNow[i].position.y, 0, 0)/H_math.PI*180 - UnityEngine.Random.Range(80f, 100f); else
						Rot[i]=H_math.GetAngle2D(BulletsNow[i].position.x, BulletsNow[i].position.y, 0, 0)/H_math.PI*180 + UnityEngine.Random.Range(80f, 100f);
				}
		}
		// This loop only runs on frames after setup, because the setup loop leaves i equal to c.
		// Indices 0, 3, 6… decrease their heading and the rest increase it, and both wrap back
		// into 0..360.
		for (;i<c;i++) {
				if (i%3==0) {Rot[i]-=45*Time.deltaTime; if (Rot[i]<0) Rot[i]+=360;}
				else {Rot[i]+=45*Time.deltaTime; if (Rot[i]>360) Rot[i]-=360;}
				
				BulletsNow[i].velocity=new Vector3 (H_math.GRADsin(Rot[i])*0.3f, H_math.GRADcos(Rot[i])*0.3f, H_math.GRADcos(Rot[i])*1f*0.07f);
				BulletsNow[i].rotation=-Rot[i]-90;
		}
		MyPFX.SetParticles(BulletsNow, c);
	}
}
