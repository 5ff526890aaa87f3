using UnityEngine;

// The one component of its kind in the scene: it sets itself as Instance in Awake; before that, Instance finds it.
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<T>();
			return instance;
		}
	}

	protected virtual void Awake()
	{
		instance = this as T;
	}
}
