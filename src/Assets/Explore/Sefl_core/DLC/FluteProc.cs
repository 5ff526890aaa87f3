using UnityEngine;

public class FluteProc : MonoBehaviour
{
    [SerializeField]
    private Transform HandLink;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        transform.rotation = Quaternion.LookRotation(transform.position - HandLink.position, Vector3.forward);
    }
}
