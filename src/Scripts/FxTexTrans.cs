using UnityEngine;

// Бегущая текстура эффекта на корабле (лечение, перезарядка): сдвигает _MainTex, пока компонент включён
public class FxTexTrans : MonoBehaviour
{
	public Vector2 Speed = new Vector2(0f, 1f); // долей текстуры в секунду

	Renderer rend;
	Vector2 offset;

	void Awake()
	{
		rend = GetComponent<Renderer>();
	}

	void Update()
	{
		if (rend == null) return;

		offset += Speed * Time.deltaTime;
		offset.x = Mathf.Repeat(offset.x, 1f);
		offset.y = Mathf.Repeat(offset.y, 1f);
		rend.material.SetTextureOffset("_MainTex", offset);
	}
}
