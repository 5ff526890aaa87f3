/*
 * Keeps each Achievement's progress in the profile and checks it against a target from
 * targetValues. Unlocking sets the progress to the target, and Open writes "progress/target" lines
 * indexed by the enum's values.
 */
using UnityEngine;
using UnityEngine.UI;

// Achievements window. The progress of each achievement is kept in the profile (achievements.achievementValues)
public class H_Achieves : BaseWindow
{
    public static H_Achieves singletone;

    [SerializeField] private Sprite achieveIcon;
    // value to reach, by Achievement; one-time achievements have none set (1)
    [SerializeField] private int[] targetValues;
    // "progress/target" line of each achievement, by Achievement
    [SerializeField] private Text[] progressTexts;

    private void Awake()
    {
        singletone = this;
    }

    /// <summary>
    /// targetValues[2] = 5 gives 5. An entry of 0 or 1, or a missing one, gives 1.
    /// </summary>
    private int GetTarget(Achievement achieve)
    {
        int i = (int)achieve;
        return i < targetValues.Length && targetValues[i] > 1 ? targetValues[i] : 1;
    }

    public bool IsAchUnlocked(Achievement achieve)
    {
        return SavesManager.Profile.achievements.achievementValues[(int)achieve].Get() >= GetTarget(achieve);
    }

    /// <summary>
    /// Raises the value to the target but never lowers it. The notification and save happen whether
    /// or not it was already unlocked.
    /// </summary>
    public void UnlockAchieve(Achievement achieve, bool showNotify = true, bool save = true)
    {
        int target = GetTarget(achieve);
        if (SavesManager.Profile.achievements.achievementValues[(int)achieve].Get() < target)
        {
            SavesManager.Profile.achievements.achievementValues[(int)achieve].Set(target);
        }

        if (showNotify)
        {
            H_Notify.AddNotify(achieveIcon, 4f, false, achieve.ToString(), false, false, true, -1, true);
        }

        if (save)
        {
            SingletonMonoBehaviour<SavesManager>.Instance.SaveProfile();
        }
    }

    public override void Open()
    {
        base.Open();

        for (int i = 0; i < progressTexts.Length; i++)
        {
            var achieve = (Achievement)i;
            // Progress is capped at the target, so 7 of 5 shows "5/5". progressTexts must follow
            // the enum order.
            progressTexts[i].text = Mathf.Min(SavesManager.Profile.achievements.achievementValues[i].Get(), GetTarget(achieve)) + "/" + GetTarget(achieve);
        }
    }
}
