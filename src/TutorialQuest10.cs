/*
 * Runs the skills tutorial on a temporary profile: Launch blocks saving, gathers UI singletons and
 * builds a profile with 5000 piastres and two skill points, which the config panel and skills
 * window use until the tutorial ends. LateUpdate runs QuestLogic only while the current script
 * command is WaitForNextScriptStep, and ends the quest once the command index reaches the end of
 * the list. QuestLogic pairs setup states, which prepare buttons and highlights and then advance,
 * with wait states that advance only through a click listener, a window callback or a skill
 * selection. The last steps switch back to the saved profile, re-enable the UI, show the reward
 * and unlock the tutorial achievement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TutorialQuest10 : AbstractQuest
{
	enum State
	{
		/// <summary>
		/// Steps advance with ++state, so declaration order is the tutorial order. Start is -1, and
		/// incrementing past Final leaves a value that no case handles, so nothing more runs.
		/// </summary>
		Start = -1,

		WaitForExitQuestWindow,

		PrepareClickSkills,
		WaitForClickSkills,

		PrepareSkillsNote,
		WaitAcceptSkillsNote,

		PrepareSelectSkill,
		WaitForSelectSkill,

		PrepareLearnSkill,
		WaitForLearnSkill,

		WaitBeforeFinal,

		Final
	}

	private State state = State.Start;
	private State last_state = State.Final;

	private int curr_exe;
	private SaveDataProfile profile;

	private TaskWindow			task_wnd;
	private M_Event_ResultWin	ev_result;
	private HighlightInterface	highlight;

	private ConfigPanel			config_panel;
	private NEW_UI_aditional	new_ui;
	private int					counter;
	private Skills				skills;
	private GameObject			fakeButton;

	/// <summary>
	/// Set by the callbacks and consumed at the start of the next QuestLogic call, so listeners are
	/// removed outside the event that is invoking them.
	/// </summary>
	private bool				need_remove_listener_one_time;

	private Button				listenering_button;
	private Slider				listenering_slider;

	public override void Launch()
	{
		isDisabledSave = true;

		curr_exe	= (int)base.currentEvent.EXE;
		new_ui		= NEW_UI_aditional.singletne;
		task_wnd	= new_ui.taskWindow;
		ev_result	= M_Event_ResultWin.singletone;
		highlight	= new_ui.highlightInterface;
		config_panel = ConfigPanel.Singleton;

		CreateFakeProfile();

		skills = Skills.Instance;

		state = State.Start;
		last_state = State.Final;
	}

	public void LateUpdate()
	{
		if ((int)base.currentEvent.EXE < base.currentEvent.SCR.Count)
		{
			if (base.currentEvent.SCR[(int)base.currentEvent.EXE].type == CommandTypes.WaitForNextScriptStep)
			{
				QuestLogic();
			}
		}
		else
		{
			// конец квеста
			EndQuest();
		}
	}

	void QuestLogic()
	{
		if (need_remove_listener_one_time)
		{
			RemoveListenerOneTime();
		}

		switch (state)
		{
		case State.Start:
			config_panel.SetSpecialProfile(profile);
			skills.SetSpecialProfile(profile);
			skills.ResetSkillsWindow();

			SetActiveAllQuestButtons(false);
			config_panel.Call_BACK();

			// Two increments in one frame carry Start past WaitForExitQuestWindow to
			// PrepareClickSkills.
			++state;

			config_panel.SetActiveMoneyPanel(false);

			++state;
			break;
		case State.WaitForExitQuestWindow:
			break;
		case State.PrepareClickSkills:
			SetActiveAllQuestButtons(true);
			SetActiveAllButtons(false);
			SetInteractibleButton(btnXP_captain.gameObject, true);
			highlight.Set(true, btnXP_captain.transform);

			// A click on the skills button calls NextState, moving to PrepareSkillsNote.
			AddListenerOneTime(btnXP_captain);

			++state;
			break;
		case State.WaitForClickSkills:
			break;
		case State.PrepareSkillsNote:
			SetActiveAllButtons(false);
			highlight.Set(false);
			// Closing the note advances to PrepareSelectSkill through NextState_WithoutListener.
			ev_result.ShowTutorialTextWindowMobile("t_quest_10_skill_note", 
				null, null, "", currentEvent.NAME, NextState_WithoutListener);

			++state;
			break;
		case State.WaitAcceptSkillsNote:
			break;
		case State.PrepareSelectSkill:
			SetActiveAllButtons(false);
			highlight.Set(true, skills.ButtonsPos[5]);
			task_wnd.SetCurrentTask("t_quest_10_skill_note");

			++state;
			break;
		case State.WaitForSelectSkill:
			// A SkillSelected value of -1 means no skill has been chosen yet.
			if (Skills.SkillSelected == -1)
			{
				// ничего не делаем, ждем
				return;
			}
			else
			{
				highlight.Set(false);
				++state;

			}
			break;
		case State.PrepareLearnSkill:
			SetActiveAllButtons(false);
			// The learn button is cloned under the same parent and its click event replaced with
			// an empty one, so a click on the clone only advances the tutorial.
			fakeButton = Instantiate(skills.LearnBtn, skills.LearnBtn.transform.parent);
			fakeButton.GetComponent<Button>().onClick = new Button.ButtonClickedEvent();
			AddListenerOneTime(fakeButton.GetComponent<Button>());

			highlight.Set(true, fakeButton.transform, false);

			++state;
			break;
		case State.WaitForLearnSkill:
			break;
		case State.WaitBeforeFinal:
			highlight.Set(false);
			task_wnd.SetCurrentTask();
			Destroy(fakeButton);

			// Both windows return to the default profile, and the field now holds the saved
			// profile, whose piastres view Final refreshes.
			skills.SetSpecialProfile(null);
			config_panel.SetSpecialProfile(null);
			profile = SavesManager.Profile;
			config_panel.EnterSubWindow();
			config_panel.SetActiveMoneyPanel(true);

			++state;
			break;
		case State.Final:
			Skills.Instance.ResetSkillsWindow();
			task_wnd.SetCurrentTask();
			highlight.Set(false);
			SetActiveAllButtons(true);
			isDisabledSave = false;
			profile.RefreshPiastresView();
			// Incrementing past Final makes this block run only once.
			++state;

			ShowRewardWindow(null);

			// выдать ачивку
			if ( !H_Achieves.singletone.IsAchUnlocked(Achievement.Tutor) )
			{
				H_Achieves.singletone.UnlockAchieve(Achievement.Tutor);
			}
			break;
		}
	}

	IEnumerator Wait(float t)
	{
		yield return new WaitForSeconds(t);
		++state;
	}

	void AddListenerOneTime(Button btn)
	{
		listenering_button = btn;
		btn.onClick.AddListener(NextState);
	}

	void AddListenerOneTime(Slider slider)
	{
		listenering_slider = slider;
		slider.onValueChanged.AddListener(NextState_Slider);
	}

	/// <summary>
	/// Clears the button listener if one is stored; otherwise clears the slider listener.
	/// </summary>
	void RemoveListenerOneTime()
	{
		need_remove_listener_one_time = false;

		if (listenering_button != null)
		{
			listenering_button.GetComponent<Button>().onClick.RemoveListener(NextState);
			listenering_button = null;
		}
		else if (listenering_slider != null)
		{
			listenering_slider.GetComponent<Slider>().onValueChanged.RemoveListener(NextState_Slider);
			listenering_slider = null;
		}
	}

	void NextState_Slider(float f)
	{
		need_remove_listener_one_time = true;
		++state;
	}

	void NextState()
	{
		need_remove_listener_one_time = true;
		++state;
	}

	void NextState_WithoutListener()
	{
		need_remove_listener_one_time = true;
		++state;
	}

	/// <summary>
	/// A value of true makes the HUD and config buttons interactive and clears the sail, rotation
	/// and hint blocks; false does the opposite and hides the repair UI.
	/// </summary>
	void SetActiveAllButtons(bool active)
	{
		btnFractionChange.interactable = active;
		btnSwitchToMap.interactable = active;
		btnJournal.interactable = active;
		btnSails.interactable = active;
		SetInteractibleButton(btnBack.gameObject, active);
		SetInteractibleButton(btnBackMobile.gameObject, active);

		foreach (GameObject b in config_panel.buttonsCONFIG)
		{
			SetInteractibleButton(b, active);
		}

		if (btnFractionChange != null)
		{
			SetInteractibleButton(btnFractionChange.gameObject, active);
		}

		if (btnJournal != null)
		{
			SetInteractibleButton(btnJournal.gameObject, active);
		}

		if (btnSwitchToMap != null)
		{
			SetInteractibleButton(btnSwitchToMap.gameObject, active);
		}

		if (btnSails != null)
		{
			SetInteractibleButton(btnSwitchToMap.gameObject, active);
		}

		isDisabledShipSails = !active;
		isDisabledShipRotation = !active;
		isDisabledHintMorale = !active;
		isDisabledHintHP = !active;

		new_ui.UI_RepairServ.SetActive(active);
	}

	private void GetQuestReward(SaveDataProfile profile_)
	{
	}

	void CreateFakeProfile()
	{
		// Reaches the panels only through SetSpecialProfile, and is replaced by
		// SavesManager.Profile in WaitBeforeFinal.
		profile = new SaveDataProfile();
		profile.CheckValues();
		profile.piastresAmount = 5000;
		profile.RefreshPiastresView();

		var tl = TowarListLoad.singletone;
		profile.AddTovarUNIVERSAL(tl.GetTypeByID("skill_point"), 2);
	}
}
