/*
 * A component with a copyFrom field and empty Start and Update methods.
 */
using UnityEngine;

public class TestData : MonoBehaviour {
    public GameObject copyFrom;

    void Start()
    {
    }

    void Update()
    {
	}
}
