/*
 * PutLight spawns a point light with this component. Update then dims it linearly to zero over
 * LifeTime, reaching half intensity at 0.125 s, and destroys the object. Because it uses scaled
 * deltaTime, a flash freezes while time is paused.
 */
using UnityEngine;

// Короткая вспышка света (выстрел, искры, взрыв, молния): гаснет и удаляется
public class H_light : MonoBehaviour
{
	public static Color colorSparks = new Color(1f, 0.85f, 0.5f);
	public static Color colorGunFire = new Color(1f, 0.65f, 0.3f);
	public static Color colorCanonFire = new Color(1f, 0.55f, 0.2f);
	public static Color colorBarrelExplosion = new Color(1f, 0.45f, 0.15f);
	public static Color colorTornado = new Color(0.75f, 0.85f, 1f);

	const float LifeTime = 0.25f;

	Light myLight;
	float startIntensity;
	float timer;

	public static void PutLight(Vector3 pos, float range, float intensity, Color color)
	{
		GameObject go = new GameObject("H_light");
		go.transform.position = pos;
		Light l = go.AddComponent<Light>();
		l.range = range;
		l.intensity = intensity;
		l.color = color;
		H_light flash = go.AddComponent<H_light>();
		flash.myLight = l;
		flash.startIntensity = intensity;
	}

	void Update()
	{
		timer += Time.deltaTime;
		myLight.intensity = startIntensity * Mathf.Clamp01(1f - timer / LifeTime);
		if (timer >= LifeTime) Destroy(gameObject);
	}
}
