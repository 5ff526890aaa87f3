/*
 * Stores a serialized chunk position; also runs in edit mode, with an empty Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Chunk : MonoBehaviour 
{
	[SerializeField]
	private Vector2 position;

	void Start () {
		
	}
}
