using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Chain of links (SaveDataProfile.chains: one value per link, above 0 - the link is won);
// each link's image is lit when won and dimmed when not
public class ChainController : MonoBehaviour
{
	public static ChainController singletone;

	public Image[] links;

	private List<int> state = new List<int>();

	private void Awake()
	{
		singletone = this;
	}

	public void LoadState(List<int> chains)
	{
		state = chains;
	}

	public void UpdateImageStatus()
	{
		for (int i = 0; i < links.Length; i++)
		{
			links[i].color = i < state.Count && state[i] > 0 ? Color.white : Color.gray;
		}
	}
}
