/*
 * Destroys its own GameObject in Awake. Start hides each DisableAchivmentObj image with its Button
 * and child Text, then moves the MoveAchivments images onto those positions by index until either
 * array runs out.
 */
using UnityEngine;
using UnityEngine.UI;
public class WithoutMultuplayer : MonoBehaviour
{
    public Image[] DisableAchivmentObj;
    public Image[] MoveAchivments;

    void Awake()
    {
        Destroy(gameObject);
    }

	void Start () {
		for(int i = 0; i < DisableAchivmentObj.Length; i++)
		{
			DisableAchivmentObj[i].enabled = false;
			DisableAchivmentObj[i].GetComponent<Button>().enabled = false;
			DisableAchivmentObj[i].transform.GetComponentInChildren<Text>().enabled = false;
		}
		int j = 0;
		for(int i = 0; i < MoveAchivments.Length; i++)
		{
			MoveAchivments[i].rectTransform.position = DisableAchivmentObj[j].rectTransform.position;
			j++; 
			if(j >= DisableAchivmentObj.Length)
				break;
		}
	}
}
