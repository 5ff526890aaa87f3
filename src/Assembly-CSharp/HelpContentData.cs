using UnityEngine;

// Help page of a screen (mobile): its title and paragraphs, as localisation keys
public class HelpContentData : ScriptableObject
{
    public string Title;

    public string[] Texts;
}
