/*
 * Guides the player to open the quest window and click a faction perk, with most UI locked
 * meanwhile. Launch disables saving, ship controls and the back button, disables the UI buttons,
 * then re-enables and highlights btnQuest. LateUpdate polls every frame: once the quest window is
 * active, it moves the highlight to the first faction perk button and subscribes to
 * OnFracPiratePerkClicked. Once that event sets isPerkUsed, it unsubscribes, restores everything,
 * calls CallWindow on the quest window and shows the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialQuest6 : AbstractQuest
{	
	public enum States
	{
		/// <summary>
		/// In None, QuestLogic does nothing, both before Launch and after the reward is shown.
		/// </summary>
		None = 0,
		WaitForPlayerOpenPerk = 1,
		WaitForPlayerAcceptReward = 2,
	}

	private States state = States.None;
	private HighlightInterface highlight;
	private bool isPerkUsed = false;
	
	public override void Launch () 
	{
		highlight = NEW_UI_aditional.singletne.highlightInterface;
		SetQuestParametersState (true);
		SetInteractableAllUIButtons (false);
		SetInteractibleButton (btnQuest.gameObject, true);
		highlight.Set(true, btnQuest.transform, true, 1f);
		state = States.WaitForPlayerOpenPerk;
	}
	
	private void SetQuestParametersState(bool active)
	{
		isDisabledSave = active;
		isDisabledShipRotation = active;
		isDisabledShipSails = active;
		isDisabledBackButton = active;
	}

	private void LateUpdate()
	{
		QuestLogic ();
	}
	
	private void QuestLogic()
	{
		switch (state)
		{
			// Polled rather than event-driven: the step advances on the first frame the quest
			// window is active.
			case States.WaitForPlayerOpenPerk :
				if(QWEST_window.singletone.MyWindow.activeSelf)
				{
					highlight.Set(true, QWEST_window.singletone.Fraction_spec_button[0].transform, true, 1f);
					SetInteractibleButton (btnQuest.gameObject, false);
					state = States.WaitForPlayerAcceptReward;
					SetActiveAllQuestButtons(false);
					InGameEventManager.Subsribe(InGameEvents.OnFracPiratePerkClicked, OnPerkClicked);
				}
				break;
			case States.WaitForPlayerAcceptReward :
				if(isPerkUsed)
				{
					// Unsubscribing here stops later perk clicks from reaching OnPerkClicked.
					InGameEventManager.Unsubsribe(InGameEvents.OnFracPiratePerkClicked, OnPerkClicked);
					highlight.Set(false, null, false, 1f);
					SetQuestParametersState(false);
					SetInteractableAllUIButtons (true);
					QWEST_window.singletone.CallWindow();

					state = States.None;
					ShowRewardWindow(null);
				}
				break;
		}
	}
	
	private void OnPerkClicked(object obj)
	{
		isPerkUsed = true;
	}

	/// <summary>
	/// Also toggles the speed-up, back and both town mail buttons. The HP and morale hint flags are
	/// set to the inverse of status.
	/// </summary>
	public void SetInteractableAllUIButtons(bool status)
	{
		for (int i = 0; i < ConfigPanel.Singleton.buttonsCONFIG.Length; i++) 
		{
			SetInteractibleButton(ConfigPanel.Singleton.buttonsCONFIG[i], status);
		}

		SetInteractibleButton(btnFractionChange.gameObject, status);
		SetInteractibleButton(btnSwitchToMap.gameObject, status);
		SetInteractibleButton(btnJournal.gameObject, status);
		SetInteractibleButton(btnSails.gameObject, status);
		SetInteractibleButton(btnSwitchToWorld.gameObject, status);
		SetInteractibleButton(btnChooseAmmunition.gameObject, status);
		SetInteractibleButton(btnFractionChange.gameObject, status);

		SetInteractibleButtonSpeedUP (status);
		SetInteractibleButton(btnBack.gameObject, status);
		SetInteractibleButton(btnBackMobile.gameObject, status);
		SetEnabledButton(btnTownMail, status);
		SetEnabledButton(btnTownMail2, status);
		
		isDisabledHintHP = !status;
		isDisabledHintMorale = !status;
	}
	
	/// <summary>
	/// Does nothing when btnSpeedUP is null. The icon is toggled only if the button carries a
	/// ButtonSpeedUpDown.
	/// </summary>
	private void SetInteractibleButtonSpeedUP(bool status)
	{
		if (btnSpeedUP != null)
		{
			if (btnSpeedUP.GetComponent<ButtonSpeedUpDown>() != null)
			{
				btnSpeedUP.GetComponent<ButtonSpeedUpDown>().DisableIcon (status); 
			}
			SetInteractibleButton(btnSpeedUP.gameObject, status);
		}
	}

	private GameObject btnTownMail
	{
		get
		{
			return ConfigPanel.Singleton.Twn_Btn_MAIL;
		}
	}

	private GameObject btnTownMail2
	{
		get
		{
			return ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit;
		}
	}
}
