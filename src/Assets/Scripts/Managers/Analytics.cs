/*
 * Sends named events, each with at most one parameter, through AnalyticsService. The
 * isDisabledAnalytics flag drops every send, but the profile counters still increase.
 */
using System.Collections.Generic;
using Services;
using UnityEngine;

// События аналитики; на время обучения можно отключить (isDisabledAnalytics)
public class Analytics : MonoBehaviour
{
	public static Analytics singletone;
	public static bool isDisabledAnalytics;

	bool inBattle;
	bool moraleLow;

	void Awake()
	{
		singletone = this;
	}

	/// <summary>
	/// A null key sends an empty parameter set.
	/// </summary>
	void Send(string name, string key = null, object value = null)
	{
		if (isDisabledAnalytics) return;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		if (key != null) parameters[key] = value;
		AnalyticsService.SendEvent(name, parameters);
	}

	public void EventTutorial(string text)
	{
		Send("tutorial", "text", text);
	}

	public void EventSkipTutor()
	{
		Send("tutorial_skipped");
	}

	public void EventQuestStarted(NewEvent quest)
	{
		Send("quest_started", "id", quest.ID);
	}

	public void EventQuestEnded(string id)
	{
		Send("quest_ended", "id", id);
	}

	public void EventShopVisited()
	{
		Send("shop_visited");
	}

	public void EventShopFromButton()
	{
		Send("shop_from_button");
	}

	public void EventShipAchived(string id)
	{
		Send("ship_achieved", "id", id);
	}

	public void EventProgressReset()
	{
		Send("progress_reset");
	}

	// вызывается каждый кадр: событие - когда начался бой
	public void CheckForGoingBattle(bool fight)
	{
		// Counts only the false-to-true edge, so calling this every frame during a fight adds one
		// battle. The counter is raised before sending, so the first battle reports 1.
		if (fight && !inBattle)
		{
			SavesManager.Profile.analitics.battlesStarted++;
			Send("battle_started", "count", SavesManager.Profile.analitics.battlesStarted);
		}
		inBattle = fight;
	}

	// событие - когда боевой дух упал ниже нормы
	public void EventMoraleDown(bool low)
	{
		// Same edge rule: one event each time morale drops, none while it stays low.
		if (low && !moraleLow) Send("morale_down");
		moraleLow = low;
	}

	public void IncArtefacts(string id)
	{
		SavesManager.Profile.analitics.artefactsCount++;
		Send("artefact_gained", "id", id);
	}
}
