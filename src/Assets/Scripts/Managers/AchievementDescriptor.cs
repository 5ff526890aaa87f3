/*
 * Holds serialized achievement IDs and a DLC flag. GetAchievementId returns the IosId value.
 */
using UnityEngine;

public class AchievementDescriptor : MonoBehaviour
{
    public bool isDlc3Required = false;

    [SerializeField] private string IosId;
    [SerializeField, HideInInspector] private string AndroidId;

    public string GetAchievementId()
    {
        return IosId;
    }
}
