// Special values of a town's fraction index (Events.InTownFortFraction); 0 and up are the fractions themselves
public enum Factions
{
	Tutorial = -2,
	None = -1
}
