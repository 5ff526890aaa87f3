// Как поставлены паруса Rank13Ship
public enum SailSetting
{
	None,   // все убраны
	Battle, // боевые: наполовину
	Full    // все поставлены
}
