/*
 * Holds log-in and log-out icons, an image and a linked AchievementsButton, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPGSButton : MonoBehaviour
{
	[SerializeField] private Sprite logInIcon;
	[SerializeField] private Sprite logOutIcon;
	[SerializeField] private Image image;
	[SerializeField] private AchievementsButton achievesButton;
}
