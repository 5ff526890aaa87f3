// Land mission kinds, by their Explore.Level_Type (4 is never chosen, 8 the fort has no name here)
public enum ExploreLevelName
{
    TheSealOfDeath = 0,
    ThePirateCamp = 1,
    TheFieryPaths = 2,
    TheValleyOfDeath = 3,
    SwordsAndPincers = 5,
    TheForsakenTown = 6,
    TheBesiegedTown = 7
}
