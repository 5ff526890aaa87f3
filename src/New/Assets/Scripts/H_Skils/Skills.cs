/*
 * Drives the skill-book window: turning XP into skill points, spending points on twelve skills
 * arranged in six pairs, resetting for a refund, and redrawing the panel. The profile comes from
 * SavesManager through OnProfileLoaded, or from SetSpecialProfile, and must be set before any
 * handler runs. The selection is a static index where -1 means none. Each change ends in
 * RefreshSkillWindow, which recomputes pips, reset availability and pair locks, and reruns
 * SelectSkill to update the Learn button. Each localized "skill_N" text holds a description, then
 * "##", then four level strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skills : SingletonMonoBehaviour<Skills> {

    public RectTransform BookPanel;
	public RectTransform XpPointsPanel;
	public Text BooksHave;
	public Text Desription;
	public RectTransform Selector;
	public RectTransform[] ButtonsPos;
	public GameObject[] ButtonsLOCK;
	public GameObject LearnBtn;
	public GameObject ResetBtn;
    public Text XpPointsCount;
	public Text[] SkillLevelTexts;
	public Text[] SkillLevelPrices;
	public Image[] SkillLevelImages;
	public GameObject[] LearnedRepair;
	public GameObject[] LearnedHeal;
	public GameObject[] LearnedShoot;
	public GameObject[] LearnedArtef;
	public GameObject[] LearnedSail;
	public GameObject[] LearnedAbord;
	public HelpContentData HelpData;

	/// <summary>
	/// Static, so the selection is shared by every instance and survives a window being rebuilt.
	/// </summary>
	private static int skillSelected = -1;
	private SaveDataProfile profile;

	public static int SkillSelected
	{
		get { return skillSelected; }
	}

	public static int SkillPrice
	{
		get
		{
			return 1;
		}
	}

	public static Tovar SkillCurrency
	{
		get
		{
			return TowarListLoad.Skill_pointTowar;
		}
	}

	public static Sprite SkillCurrencyIcon
	{
		get { return TowarListLoad.Skill_pointTowar.spriteIcon; }
	}

	/// <summary>
	/// The 50-XP check happens before the dialog. After "yes", the action grants one skill point,
	/// removes 50 XP and refreshes the hero and skill panels.
	/// </summary>
	public void WriteBook()
	{
		var points = profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0);
		if(points >= 50) {
			System.Action action = () => {
				profile.AddTovarUNIVERSAL(TowarListLoad.Skill_pointTowar._SysIndex, 1, 0, false, false);
				profile.ChangeXpPoints(-50);
				H_Notify.AddNotify(TowarListLoad.Skill_pointTowar.spriteIcon, 3, false, "+1", false, false);
				ConfigPanel.Singleton.RefreshAvailableSkillPoint();
                ConfigPanel.Singleton.Call_BACK();
                ConfigPanel.Singleton.CallHeroXP();
                RefreshSkillWindow();
            };
			H_Message.ShowMessage("WriteConfirm", "yes", "no", action, null);
		} else {
			H_Message.ShowMessage("WriteNotEnought", "ok");
		}
	}

	public void ResetAct()
	{
		H_Message.ShowMessage("ask_reset", "yes", "no", ResetSkillsConfirm, null);
	}

	/// <summary>
	/// The reset button is disabled at once. The refund is computed from Summ read before
	/// ResetValues, minus 2, so a Summ of 5 refunds 3 points at SkillPrice 1.
	/// </summary>
	void ResetSkillsConfirm()
	{
		ResetBtn.GetComponent<Button>().interactable = false;
		ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(81, 86, 90, 159);

		var points = profile.skills.Summ;
		profile.skills.ResetValues();
		points -= 2;

		var totalPrice = points * SkillPrice;
		profile.AddTovarUNIVERSAL(SkillCurrency._SysIndex, totalPrice, 0);
		H_Notify.AddNotify(SkillCurrencyIcon, 3, false, "+" + totalPrice, false, false);
		RefreshSkillWindow();
		ConfigPanel.CalculateShipParametrs(true, true);
    }

	/// <summary>
	/// Funds are not checked here; SelectSkill only shows the Learn button when points, the pair
	/// lock and the group cap allow it. Indices 0 to 11 each raise one skill field.
	/// </summary>
	public void Learn()
	{
		profile.DecTowarUNIVERSAL(SkillCurrency._SysIndex, SkillPrice, 0);
		H_Notify.AddNotify(SkillCurrencyIcon, 3, false, "-" + SkillPrice, false, true, false);
		var skills = profile.skills;
		if(skillSelected == 0) skills.repairValue++;
		if(skillSelected == 1) skills.repairLimit++;
		if(skillSelected == 2) skills.healChance++;
		if(skillSelected == 3) skills.healAuto++;
		if(skillSelected == 4) skills.shootDistance++;
		if(skillSelected == 5) skills.shootPrecision++;
		if(skillSelected == 6) skills.artefactEnergy++;
		if(skillSelected == 7) skills.artefactPower++;
		if(skillSelected == 8) skills.sailsManeurity++;
		if(skillSelected == 9) skills.sailsSpeed++;
		if(skillSelected == 10) skills.abordageDefence++;
		if(skillSelected == 11) skills.abordageDamage++;
		RefreshSkillWindow();
		ConfigPanel.CalculateShipParametrs(true, true);
        // The slider is updated only for artefact energy. The max must be non-zero for the
        // division, and an artefact must be active (not -1).
        if(skillSelected == 6 && ConfigPanel.__ArtefMagicMax != 0 && ConfigPanel.ActiveArtefacts != -1)
        {
            NewControlling.singletone.ArtefactPower.value = (float)profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax;
        }
	}

	public void ResetSkillsWindow()
	{
		skillSelected = -1;
		RefreshSkillWindow();
		Desription.text = string.Empty;
		foreach(var text in SkillLevelTexts) {
			text.text = string.Empty;
		}
	}

	public void RefreshSkillWindow()
	{
		var booksHave = profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex, 0);
        ConfigPanel.Singleton.RefreshAvailableSkillPoint();
        BooksHave.text = booksHave.ToString();
		// With no selection, the selector and Learn button are hidden; otherwise SelectSkill
		// redraws them with the fresh point count.
		if(skillSelected == -1) {
			Selector.gameObject.SetActive(false);
			LearnBtn.SetActive(false);
		} else {
			SelectSkill(skillSelected);
		}
		var summ = 0;
		var skills = profile.skills;
        int learned = (int)(skills.repairLimit + skills.repairValue);
		summ += learned;
		for(var i = 0; i < LearnedRepair.Length; i++) {
			// Pip i is lit when 3 - i < learned, so pips fill from the end of the array. For
			// learned 2, pips 2 and 3 light and pips 0 and 1 stay off.
			LearnedRepair[i].SetActive(3 - i < learned);
		}
        learned = (int)(skills.healAuto + skills.healChance);
		summ += learned;
		for(var i = 0; i < LearnedHeal.Length; i++) {
			LearnedHeal[i].SetActive(3 - i < learned);
		}
        learned = (int)(skills.shootDistance + skills.shootPrecision);
		summ += learned;
		for(var i = 0; i < LearnedShoot.Length; i++) {
			LearnedShoot[i].SetActive(3 - i < learned);
		}
        learned = (int)(skills.artefactPower + skills.artefactEnergy);
		summ += learned;
		for(var i = 0; i < LearnedArtef.Length; i++) {
			LearnedArtef[i].SetActive(3 - i < learned);
		}
        learned = (int)(skills.sailsManeurity + skills.sailsSpeed);
		summ += learned;
		for(var i = 0; i < LearnedSail.Length; i++) {
			LearnedSail[i].SetActive(3 - i < learned);
		}
        learned = (int)(skills.abordageDefence + skills.abordageDamage);
        summ += learned;
		for(var i = 0; i < LearnedAbord.Length; i++) {
			LearnedAbord[i].SetActive(3 - i < learned);
		}
		// Reset is offered only once at least three levels are learned across all groups.
		ResetBtn.GetComponent<Button>().interactable = summ >= 3;
		if(summ >= 3) {
			ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(107, 177, 231, 211);
		} else {
			ResetBtn.transform.GetChild(0).GetComponent<Text>().color = new Color32(81, 86, 90, 159);
		}

		// Locks are crossed within each pair: learning skill 0 (repairValue) locks button 1, and
		// learning skill 1 locks button 0. Only one skill of a pair can therefore be raised.
		ButtonsLOCK[0].SetActive(skills.repairLimit != 0);
		ButtonsLOCK[1].SetActive(skills.repairValue != 0);
		ButtonsLOCK[2].SetActive(skills.healAuto != 0);
		ButtonsLOCK[3].SetActive(skills.healChance != 0);
		ButtonsLOCK[4].SetActive(skills.shootPrecision != 0);
		ButtonsLOCK[5].SetActive(skills.shootDistance != 0);
		ButtonsLOCK[6].SetActive(skills.artefactPower != 0);
		ButtonsLOCK[7].SetActive(skills.artefactEnergy != 0);
		ButtonsLOCK[8].SetActive(skills.sailsSpeed != 0);
		ButtonsLOCK[9].SetActive(skills.sailsManeurity != 0);
		ButtonsLOCK[10].SetActive(skills.abordageDamage != 0);
		ButtonsLOCK[11].SetActive(skills.abordageDefence != 0);
	}

	/// <summary>
	/// The text is split at the first "##", and any single '#' in the description becomes a line
	/// break. For example, "A#B##L1##L2##L3##L4" gives the description "A\nB" and the levels L1 to
	/// L4. Text without "##" makes Substring throw.
	/// </summary>
	public void SelectSkill(int index)
	{
		var booksHave = profile.GetTowarCountUNIVERSAL(SkillCurrency._SysIndex, 0);
		skillSelected = index;
		Selector.gameObject.SetActive(true);
		Selector.position = ButtonsPos[index].position;
		var skillMsg = H_Localization.GetTextLang("skill_" + index);
		var splitIndex = skillMsg.IndexOf("##");
		var description = skillMsg.Substring(0, splitIndex).Replace('#', '\n');
		Desription.text = description;
		var costStrings =
			skillMsg.Substring(splitIndex, skillMsg.Length - splitIndex).Split(new[] { "##" }, System.StringSplitOptions.RemoveEmptyEntries);
		if(costStrings.Length == 4) {
			for(var i = 0; i < 4; i++) {
				SkillLevelTexts[i].text = costStrings[i];
			}
			var skills = profile.skills;
			var value = 0;
			if(index <= 1) value = (int)(skills.repairLimit + skills.repairValue);
			else if(index <= 3) value = (int)(skills.healChance + skills.healAuto);
			else if(index <= 5) value = (int)(skills.shootDistance + skills.shootPrecision);
			else if(index <= 7) value = (int)(skills.artefactEnergy + skills.artefactPower);
			else if(index <= 9) value = (int)(skills.sailsManeurity + skills.sailsSpeed);
			else if(index <= 11) value = (int)(skills.abordageDefence + skills.abordageDamage);
			// Learn needs at least SkillPrice points, an unlocked button and a group total below
			// 4.
			LearnBtn.SetActive(booksHave >= SkillPrice && !ButtonsLOCK[index].activeSelf && value < 4);
		} else {
			Debug.LogError("Wrong skill levels");
		}
	}

    /// <summary>
    /// The subscription runs in Awake so the profile arrives even while the window is inactive. The
    /// XP panel and the price and image elements are destroyed here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SavesManager.Subscribe(OnProfileLoaded);
        BookPanel.gameObject.SetActive(true);
        Destroy(XpPointsPanel.gameObject);
		foreach(var text in SkillLevelPrices) {
			Destroy(text.gameObject);
		}
		foreach(var image in SkillLevelImages) {
			Destroy(image.gameObject);
		}
	}

	void OnProfileLoaded(object obj)
	{
		profile = SavesManager.Profile;
	}

	void OnDestroy()
	{
		SavesManager.Unsubscribe(OnProfileLoaded);
	}

	void OnEnable()
	{
		// The language handler is attached only while the window is enabled, and it is detached in
		// OnDisable.
		H_Localization.LanguageChanged += OnLanguageChanged;
	}

	void OnDisable()
	{
		H_Localization.LanguageChanged -= OnLanguageChanged;
	}

	/// <summary>
	/// Repeats SelectSkill's text parsing for the new language without reading the profile or
	/// changing the Learn button.
	/// </summary>
	void OnLanguageChanged()
	{
		if(skillSelected == -1) return;
		Selector.gameObject.SetActive(true);
		Selector.position = ButtonsPos[skillSelected].position;
		var skillMsg = H_Localization.GetTextLang("skill_" + skillSelected);
		var splitIndex = skillMsg.IndexOf("##");
		var description = skillMsg.Substring(0, splitIndex).Replace('#', '\n');
		Desription.text = description;
		var costStrings =
			skillMsg.Substring(splitIndex, skillMsg.Length - splitIndex).Split(new[] { "##" }, System.StringSplitOptions.RemoveEmptyEntries);
		if(costStrings.Length == 4) {
			for(var i = 0; i < 4; i++) {
				SkillLevelTexts[i].text = costStrings[i];
			}
		}
	}

	/// <summary>
	/// Passing null falls back to SavesManager.Profile.
	/// </summary>
	public void SetSpecialProfile(SaveDataProfile profile_)
	{
		if(profile_ != null) profile = profile_;
		else OnProfileLoaded(null);
	}
}
