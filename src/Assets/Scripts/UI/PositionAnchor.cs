// Corner of a UI element, in the order of RectTransform.GetWorldCorners
public enum PositionAnchor
{
	LeftBottomCorner,
	LeftTopCorner,
	RightTopCorner,
	RightBottomCorner
}
