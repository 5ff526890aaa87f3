using UnityEngine;

public class AntiBugPitch : MonoBehaviour
{
    // Use this for initialization
    private void OnEnable()
    {
        GetComponent<AudioSource>().pitch = 1f;
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
