using UnityEngine;

// Тканевые паруса (Sails_GrimReaper): ставятся и убираются плавно или сразу, ветер выгибает поставленное полотнище
public class Rank13Ship : MonoBehaviour
{
	[SerializeField] Transform[] Sails;            // полотнища, свёрнутое сжато по высоте к рее
	[SerializeField] float SailSpeed = 0.5f;       // доля полотнища в секунду
	[SerializeField] float FurledScale = 0.05f;    // высота свёрнутого от поставленного
	[SerializeField] float BillowPerAcceleration = 0.5f; // градусов прогиба на единицу ветра
	[SerializeField] float MaxBillow = 15f;

	public SailSetting CurrentSailSetting { get; private set; }

	float sailLevel;     // 0 - убраны, 1 - поставлены
	float targetLevel;
	Vector3 windAcceleration;
	Vector3[] setScale;
	Quaternion[] setRotation;

	void Awake()
	{
		setScale = new Vector3[Sails.Length];
		setRotation = new Quaternion[Sails.Length];
		for (int i = 0; i < Sails.Length; i++)
		{
			setScale[i] = Sails[i].localScale;
			setRotation[i] = Sails[i].localRotation;
		}
		sailLevel = targetLevel = 1f;
		CurrentSailSetting = SailSetting.Full;
	}

	void Update()
	{
		H_math.Fade(ref sailLevel, targetLevel, SailSpeed);
		ApplySails();
	}

	// ветер на ткань: ускорение в мировых осях
	public void UpdateCloth(Vector3 acceleration)
	{
		windAcceleration = acceleration;
	}

	public void ImmediatelyFurlAllSails()
	{
		SetTarget(0f, SailSetting.None);
		sailLevel = targetLevel;
		ApplySails();
	}

	public void ImmediatelySetAllSails()
	{
		SetTarget(1f, SailSetting.Full);
		sailLevel = targetLevel;
		ApplySails();
	}

	public void FurlAllSails()
	{
		SetTarget(0f, SailSetting.None);
	}

	public void SetBattleSails()
	{
		SetTarget(0.5f, SailSetting.Battle);
	}

	public void SetAllSails()
	{
		SetTarget(1f, SailSetting.Full);
	}

	void SetTarget(float level, SailSetting setting)
	{
		targetLevel = level;
		CurrentSailSetting = setting;
	}

	void ApplySails()
	{
		for (int i = 0; i < Sails.Length; i++)
		{
			Transform sail = Sails[i];
			Vector3 scale = setScale[i];
			scale.y *= Mathf.Lerp(FurledScale, 1f, sailLevel);
			sail.localScale = scale;

			// ветер в плоскости полотнища не выгибает его, только поперёк
			Quaternion parentRotation = sail.parent != null ? sail.parent.rotation : Quaternion.identity;
			float across = Vector3.Dot(windAcceleration, parentRotation * setRotation[i] * Vector3.forward);
			float billow = Mathf.Clamp(across * BillowPerAcceleration, -MaxBillow, MaxBillow) * sailLevel;
			sail.localRotation = setRotation[i] * Quaternion.Euler(billow, 0f, 0f);
		}
	}
}
