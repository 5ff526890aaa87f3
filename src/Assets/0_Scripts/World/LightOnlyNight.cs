using UnityEngine;

public class LightOnlyNight : MonoBehaviour {

	Light My;

	float Timer=10f;

	// Use this for initialization
	void Start () {
		My = GetComponent<Light>();
	}
	
	// Update is called once per frame
	void Update () {
		Timer += Time.deltaTime*5f;
		if( Timer>10f ){
			Timer = Random.Range(0,3);
			My.enabled = SavesManager.Profile.map.IsNightTime();
		}
	}
}
