// IfVisitTownWithOffer: a town that buys below (Lower) or above (Higher) the normal price
public enum TownOfferType
{
	Lower,
	Higher
}
