/*
 * Singleton component holding a chunk size; runs in edit mode, with an empty Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChunksManager : SingletonMonoBehaviour<ChunksManager>
{
	public float chunkSize;

	void Start()
	{
	}
}
