using UnityEngine;

public class Octopus_kraken : MonoBehaviour {
	public AudioSource DeathSound,CrabSound;
	private bool DIED;
	public Telegraph Attack;				//ПРЕФАБ С ТЕЛЕГРАФОМ
	public Transform Head;					//ТЕЛО ОСЬМИНОГА
	private float TargetY;					//В КУДА ОН ПОЕДЕТ
	public Ship Me;							//СКРИПТ КОРАБЛЯ
	public GameObject[] Laps;				
	public float TimeToHit = 1f;				//БЫСТРОТА АЛЯКАНИЯ	
	private Vector3[] LapsOnWater = new Vector3[12];			//ПОЗИЦИИ ЦЕЛИ ЩУПАЛЬЦ НА ПОВЕРХНОСТИ
	private Vector3[] LapsTarg = new Vector3[12];				//ПОЗИЦИИ ЦЕЛИ ЩУПАЛЬЦ ПОД ВОДОЙ
	private float[] LapsSped = new float[12];					//СКОРОСТЬ ЦЕЛИ ЩУПАЛЬЦА
	private Vector3[] LapsCurr = new Vector3[12]; 				//ПОЗИЦИИ ЩУПАЛЬЦ
	private int AttackWithLap;									//ФОКУСЕР ДЛЯ ЦИКЛА АТАКИ
	
	private void Awake () {
		for (int i = 0; i < Laps.Length; i++)
		{
			//РАНДОМИМ АНИМАЦИЮ БЬЕНИЯ
			Laps[i].GetComponent<Animation>().Play();
			Laps[i].GetComponent<Animation>()["Take 001"].speed = UnityEngine.Random.Range(0.11f, 0.18f);
			Laps[i].GetComponent<Animation>()["Take 001"].time = UnityEngine.Random.Range(0f, Laps[i].GetComponent<Animation>()["Take 001"].length);
			Laps[i].GetComponent<Animation>()["Take 001"].wrapMode = WrapMode.Loop;
			
			//СЧИТЫВАЕМ ПОЗИЦИИ ЩУПАЛЬЦ
			LapsCurr[i] = LapsTarg[i] = LapsOnWater[i] = Laps[i].transform.localPosition;
			//ЩИМАЕМ ЩУПАЛЬЦА ПОД ВОДУ
			LapsCurr[i].y = LapsTarg[i].y = -1.9f;
			Laps[i].transform.localPosition = LapsCurr[i];
			//ПРИРАВНИВАЕМ СКОРОСТЬ ЩУПАЛЬЦА
			LapsSped[i] =  0f;
		}
		//ЩИМАЕМ ОСЬМИНОГА ПОД ВОДУ
		Head.localPosition = new Vector3(0, -0.8f, 0 );
		TargetY = -0.8f;
	}
	
	private void Start () {
		var tmpPos = transform.position;
		tmpPos.y = 0;
		transform.position = tmpPos;
		Me.FracIndex = 500;
		Attack.DmgStartAditionalFunc = delegate {
			T_Core.MySelf.PutEpicWaterSplash(Attack.transform.position, Random.Range(0.2f,0.7f));
		};
		
	}

	void Update () {
		bool wasLive = DIED;
        if(Me.DEFEATED){ DIED = true; }
		if (wasLive!=DIED && DIED==true){ DeathSound.Play(); CrabSound.Stop(); } 
		
		//ДВИГАЕМ ЩУПАЛЬЦА В ЗАДАННЫЕ ПОЗИЦИИ
		for (int i = 0; i < 12; i++)
		{
			H_math.Fade(ref LapsCurr[i].x, LapsTarg[i].x, LapsSped[i]);
			H_math.Fade(ref LapsCurr[i].y, LapsTarg[i].y, LapsSped[i]);
			//СИНХРОНИЗИРУЕМ ВОЗВРАТ ЩУПАЛЬЦА В ВОДУ
			if (LapsCurr[i].y == LapsTarg[i].y)
			{
				LapsTarg[i].y = -1.9f;
				if (i%2 == 0)
				{
					LapsSped[i] = 0.02f;
				}
				else
				{
					LapsSped[i] = 0.18f;
				}
			}
			H_math.Fade(ref LapsCurr[i].z, LapsTarg[i].z, LapsSped[i]);
			Laps[i].transform.localPosition = LapsCurr[i];
		}
		
		Me.FindNearesShip(false,40,false,false);
		//ИЩЕМ ПЕРВОГО ВРАГА У НАС В ТАБЕ ТАРГЕТ. ЕСЛИ ВРАГОВ НЕТ ИЛИ ПОГИБ, ТО ЩИМИМ ОСЬМИНОГА И ОТПРАВЛЯЕМ ЩУПАЛЬЦА ПОД ВОДУ
		if (Me.NearestEnemyShip == null || Me.DEFEATED)
		{
			H_math.Fade(ref TargetY, -0.8f, 0.35f);
			Me.canBeTargeted = false;
			for (int i = 0; i < 12; i++)
			{
				LapsSped[i] = 0.16f;
				LapsTarg[i].y = -1.9f;
			}
		}
		else
		{
			H_math.Fade(ref TargetY, 0, 0.3f);
			Me.canBeTargeted = true;
			TimeToHit -= Time.deltaTime;
			if (TimeToHit < 0)
			{
				TimeToHit = UnityEngine.Random.Range(3, 4);
				LapsTarg[AttackWithLap] = LapsOnWater[AttackWithLap];
				if (AttackWithLap%2 == 0)
				{
					LapsSped[AttackWithLap] = 0.25f;
				}
				else
				{
					LapsSped[AttackWithLap] = 0.5f;
					Attack.transform.position = new Vector3(Me.NearestEnemyShip.transform.position.x + UnityEngine.Random.Range(-0.35f, 0.35f), 0, Me.NearestEnemyShip.transform.position.z + UnityEngine.Random.Range(-0.35f, 0.35f)) + Me.NearestEnemyShip.GetComponent<Rigidbody>().velocity*3.2f;
					Attack.SetVisible(true);
					LapsCurr[AttackWithLap].x = LapsTarg[AttackWithLap].x = Attack.transform.localPosition.x;
					LapsCurr[AttackWithLap].z = LapsTarg[AttackWithLap].z = Attack.transform.localPosition.z;
				}
				var tmpPos = Attack.transform.position;
				tmpPos.y = 0;
				Attack.transform.position = tmpPos;
				AttackWithLap++;
				if (AttackWithLap == 12)
				{
					AttackWithLap = 0;
				}
			}
		}
		//ПОДНИМАЕМ ИЛИ ОПУСКАЕМ ОСЬМИНОГА
		var tmpVec3 = Head.localPosition;
		H_math.Flow(ref tmpVec3.y, TargetY, 9, 10);
		Head.localPosition = tmpVec3;
    }
}
