/*
 * Shows the sail setting by scrolling the cloth renderer's texture offsets vertically.
 */
using UnityEngine;

public class BasicSails : SailsController
{
	public Renderer ParusesModel;
	public Renderer ParusesModelCloth;

	public Renderer ParusesRenderer
	{
		get { return ParusesModelCloth; }
	}

	public override void SetSails(float yOffset)
	{
		// Values under 0.1, negatives included, are raised to 0.1.
		if(yOffset < 0.1f)
		{
			yOffset = 0.1f;
		}

		if(ParusesRenderer)
		{
			// The V offset is value*0.85-0.85, so 1 gives 0 and the 0.1 floor gives -0.765.
			var offset = new Vector2(0f, yOffset * 0.85f - 0.85f);
			ParusesRenderer.material.SetTextureOffset("_MainTex", offset);
			ParusesRenderer.material.SetTextureOffset("_DetailAlbedoMap", offset);
		}
	}
}
