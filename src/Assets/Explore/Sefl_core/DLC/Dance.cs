using UnityEngine;

public class Dance : MonoBehaviour
{
    [SerializeField]
    private Transform LinkedListToDanceCenter;
    [SerializeField]
    private Transform MyLady;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void LateUpdate()
    {
        Vector3 fix = transform.position - LinkedListToDanceCenter.transform.position;
        fix.y = 0f;
        MyLady.transform.position -= fix; 
    }
}
