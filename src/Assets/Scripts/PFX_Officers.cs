/*
 * Each LateUpdate rewrites this object's particle lifetimes from the camera yaw, the static angle
 * table shared by all instances, and PercentHP.
 */
using UnityEngine;


public class PFX_Officers : MonoBehaviour
  {
   static Color ShootColor = new Color(0.83f, 0.89f, 1);
  ParticleSystem MyPFX;
  ParticleSystem MyPFX_shoot;
  ParticleSystem.Particle[] p;
  int Rotation = 9;
  public float PercentHP = 1;
  int[] angleOut = new int[7];
  public static int[] angle = new int[7];

	// Use this for initialization
	 void Start ()
	 {
       MyPFX = GetComponent<ParticleSystem>();
     }
	
	 // Update is called once per frame
	 void LateUpdate ()
             {

                 if(p == null || p.Length != MyPFX.particleCount + 1)
                 p = new ParticleSystem.Particle[MyPFX.particleCount + 1];

       // Yaw 90 gives 36 - 9 = 27. With angle[i] = 0, (27 + 9) % 36 = 0, plus 5 gives 5, so the
       // values fall in 5..40.
       int CurrentRotation =  (int)(36 - Auto_camera.singletone.MainCamera.transform.rotation.eulerAngles.y / 10f);

       for(int i = 0; i <7; i++)
        {
       angleOut[i] = (CurrentRotation + Rotation + angle[i]) % 36;
       if(angleOut[i] < 0)
            angleOut[i] += 36;
       angleOut[i] += 5;
       }


    int j = 0;
    int l = MyPFX.GetParticles(p);

   for(; j < l * PercentHP; j++)
      {
          p[j].remainingLifetime = angleOut[j % 7];
      }
   // Particles past l * PercentHP get 2. With 10 particles and PercentHP 0.55, indices 6..9 do.
   for(; j >= l * PercentHP && j < l; j++)
      {
         p[j].remainingLifetime =  2;
      }

    
    MyPFX.SetParticles(p, l);
       
	 }
    }
