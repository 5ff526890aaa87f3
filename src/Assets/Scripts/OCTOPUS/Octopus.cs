using UnityEngine;

public class Octopus : MonoBehaviour {
	public GameObject AttachTo;		//КОРАБЛЬ
	public float GoAway;			//ЕСЛИ ПЕРЕМЕННАЯ УВЕЛИЧИВАТЬСЯ ВНУТРЬ ВОДЫ НАЧНЕТ УХОДИТЬ И ЧЕРЕЗ N ЗАПИЗДИТ ИЗ СЦЕНЫ
	private float[] upDownSpeed = new float[8];			//СКОРОСТЬ ПОДЪЕМА БЬЕНИЯ В %
	private float[] upLimit = new float[8];				//ВЕРХНЕЕ ЗНАЧЕНИЕ ДО КОТОРОГО ПОЕДУТ ЩУПАЛЬЦА
	private float SinkinFX = 3f;		//ЭФФЕКТ ТОЧКИ ТОНУЩИЙ РАЗ В НЕКОТОРОЕ ВРЕМЯ
	private bool FirstFrameGoAway = true;
	
	private void Awake () {
		GoAway = 2f;
		FirstFrameGoAway = true;
		//РАНДОМ СКОРОСТИ БЬЕНИЙ И ГРАНИЦЫ ДО КОТОРОЙ ПОЕДУТ
		for (int i = 0; i < transform.childCount; i++)
		{
			upDownSpeed[i] = UnityEngine.Random.Range(0.08f, 0.31f);
			var lap = transform.GetChild(i).gameObject;
			//УЧИМ ХЩЫПАТЬ ВПРАВО ИЛИ ВЛЕВО ЧТОБЫ ДАЛЬШЕ РАЗЪЕЗЖАЛИСЬ
			if (lap.transform.localPosition.x > 0)
			{
				lap.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(80, 280), 0);
			}
			else {
				lap.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(-100, 100), 0);
			}
			//ИНТЕРПОЛИРУЕМ ГРАНИЦУ БЬЕНИЯ
			var tarY = lap.transform.position;
			upLimit[i] = tarY.y;
			//ОПУСКАЕМ ОБЬЕКТ ПЕРЕД НАЧАЛОМ БЬЕНИЯ
			tarY.y -= 0.62f;
			lap.transform.position = tarY;
			
			lap.GetComponent<Animation>().Play();
			lap.GetComponent<Animation>()["Take 001"].speed = UnityEngine.Random.Range(0.11f, 0.18f);
			lap.GetComponent<Animation>()["Take 001"].time = UnityEngine.Random.Range(0f, lap.GetComponent<Animation>()["Take 001"].length);
			lap.GetComponent<Animation>()["Take 001"].wrapMode = WrapMode.Loop;
			
		}
	}
	
	private void Start () {
		T_Core.MySelf.PutEpicWaterSplash(AttachTo.transform.position, 1.2f);			
	}
	
    private void Update () {
		//КАЖДЫЕ N СЕКУНД ПРОИГРЫВАЕМ НЕБОЛЬШОЙ ЭФФЕКТ ЧТОБЫ НЕ СКУЧНО БЫЛО ДЛЯ ГЛАЗ
		SinkinFX -= Time.deltaTime;
		if (SinkinFX < 0f)
		{
			T_Core.MySelf.PutSinkinFast(this.gameObject.transform.position);
			SinkinFX = 6f;
		}
		//ПРИВЯЗЫВАЕМ ОБЬЕКТ К ВАШЕМУ КОРАБЛЮ ДЛЯ БОЛЬШЕГО ОЩУЩЕНИЯ РЕАЛЬНОСТИ
		if (AttachTo != null)		transform.position = AttachTo.transform.position;
		
		if (GoAway < 0f) {
			//ВЫЧЕСЛЯЕМ ЧТО ОСЬМИНОГ НАДО УХОДИТЬ ОТСЮДА И БОЛЬШЕ НЕ ВОЗВРАЩАТЬСЯ
			if (FirstFrameGoAway) {
				//ОТВЯЗЫВАЕМ ОС ВАШЕГО КОРАБЛЯ И УСТАНАВЛИВАЕМ НА НИЩЕГО
				if (AttachTo != null)
				{
					AttachTo.GetComponent<Ship>().OctoOnMe = null;
					AttachTo = null;
				}
				FirstFrameGoAway = false;
				for (int i = 0; i < 8; i++)
				{
					upDownSpeed[i] = UnityEngine.Random.Range(0.07f, 0.25f);
					var lap = transform.GetChild(i).gameObject;
					lap.GetComponent<Animation>()["Take 001"].speed = UnityEngine.Random.Range(0.17f, 0.25f);
				}	
			}
			//ЕСЛИ ВСЕ ЩУПАЛЬЦА УШЛИ ПОД ВОДУ ТО ЭТОТ ФЛАГ ПЕРЕЙДЕТ В ИСТИНУ
			var allWentDownUnderTheWater = true;
			for (int i = 0; i < 8; i++)
			{
				var lap = transform.GetChild(i).gameObject;
				lap.GetComponent<Animation>()["Take 001"].speed = UnityEngine.Random.Range(0.2f, 0.25f);
				var tarY = lap.transform.position;
				H_math.Fade(ref tarY.y, upLimit[i] - 0.62f, upDownSpeed[i] * 1.25f);
				lap.transform.position = tarY;
				if (upLimit[i] - 0.61f < tarY.y)
				{
					allWentDownUnderTheWater = false;
				}
			}
			//ЕСЛИ ВСЕ ЩУПАЛЬЦА ОПУСТИЛИСЬ, УДАЛЯЕМ ОСМИНОГ
			if (allWentDownUnderTheWater)
			{
				DestroyImmediate(this.gameObject);
			}
		}
		else {
			FirstFrameGoAway = true;
			GoAway -= Time.deltaTime;
			//ПОДНИМАЕМ И ОПУСКАЕМ ЩУПАЛЬЦА
			for (int i = 0; i < 8; i++)
			{
				var lap = transform.GetChild(i).gameObject;
				var tarY = lap.transform.position;
				H_math.Fade(ref tarY.y, upLimit[i], upDownSpeed[i]);
				lap.transform.position = tarY;
			}
		}
	}
}
