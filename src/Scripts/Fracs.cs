// Номера фракций с особым смыслом (ShipParams.Fraction, FracIndex без +100/+200)
public enum Fracs
{
	WILD_ANIMALS = 1 // морские чудища: за них нет очков союзной фракции
}
