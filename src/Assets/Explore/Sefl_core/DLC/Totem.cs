using UnityEngine;

public class Totem : MonoBehaviour
{
    public bool EnabledByQwest; //destroyed by the player (quest counts it)
    public bool ProcIT; //set every frame while the player charges it: it trembles
    public Transform[] Childs; //pieces it breaks into (released by the landing logic)

    private bool trembling;
    private Vector3 restPos;

    void Update()
    {
        if (ProcIT)
        {
            ProcIT = false;
            if (!trembling)
            {
                trembling = true;
                restPos = transform.localPosition;
            }
            transform.localPosition = restPos + new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)) * 0.0005f;
        }
        else if (trembling)
        {
            trembling = false;
            transform.localPosition = restPos;
        }
    }
}
