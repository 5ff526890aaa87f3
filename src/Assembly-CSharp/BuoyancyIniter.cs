/*
 * On Awake, adds a Boyant component when simple is set; otherwise adds a Buoyancy component loaded
 * from desc and removes this initializer.
 */
using UnityEngine;

public class BuoyancyIniter : MonoBehaviour
{
	[SerializeField] private BuoyancyDescriptor desc;
	[SerializeField] private bool simple;

	void Awake()
	{
		if (simple)
		{
			gameObject.AddComponent<Boyant>();
		}
		else
		{
			Buoyancy b = gameObject.AddComponent<Buoyancy>();
			b.LoadFromDescriptor(desc);
			Destroy(this);
		}
	}
}
