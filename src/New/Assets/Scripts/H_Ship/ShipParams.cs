/// <summary>
/// Plain data record for one ship type as parsed by ShipListLoader. When the file omits them, the
/// decor fields and Fraction stay at -1, the three HP maxima at 10, and _PrecissionOnUs at 100.
/// ArtefactOnBoard has four slots. Copy makes a memberwise clone and gives the copy its own
/// artefact array, so clearing the copy's slots leaves the source untouched, while the Loot and
/// Tovar references stay shared.
/// </summary>
public class ShipParams
{
    public string ID;
    public string NameLang;
    public int MyArrayNumber;
    public int XP_and_POP;
    public int CaseIndex;
    public int CaseDecor;
    public int CaseColor;
    public int Herb;
    public Loot ShipLoot;
    public int Base_Speed;
    public int Base_Parus_Open;
    public int Base_Maneur;
    public int Base_Reload;
    public int Base_Precission;
    public int Base_Width;
    public int Base_Shoot_count;
    public int Base_Abord_min;
    public int Base_Abord_max;
    public int Base_Abord_rel;
    public int Base_Range;
    public int Base_DefCase;
    public int Base_DefTeam;
    public int Base_DefParu;
    public Tovar Amunition_case;
    public Tovar Amunition_paru;
    public Tovar Amunition_team;
    public int dcr_nose = -1;
    public int dcr_bort = -1;
    public int dcr_watr = -1;
    public int dcr_aura = -1;
    public int dcr_ptch = -1;
    public int _PrecissionOnUs = 100;
    public int Fraction = -1;
    public int Base_MaxHP_Case = 10;
    public int Base_MaxHP_Paru = 10;
    public int Base_MaxHP_Team = 10;
    public Tovar[] ArtefactOnBoard = new Tovar[4];

    public ShipParams Copy()
    {
        var copy = (ShipParams)MemberwiseClone();
        if (ArtefactOnBoard != null)
        {
            copy.ArtefactOnBoard = (Tovar[])ArtefactOnBoard.Clone();
        }
        return copy;
    }
}
