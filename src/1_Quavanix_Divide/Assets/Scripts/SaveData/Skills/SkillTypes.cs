// Captain skills, in the order of the SaveDataSkills fields
public enum SkillTypes
{
	Carpenter,
	Engineer,
	FirstAid,
	Healing,
	Gunner,
	AdjustedFire,
	Mystic,
	Geomancer,
	Navigator,
	Sailor,
	Dodger,
	Shooter
}
