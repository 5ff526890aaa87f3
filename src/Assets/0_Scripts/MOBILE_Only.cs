using UnityEngine;

public class MOBILE_Only : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		Destroy(gameObject);
	}
}
