// AWE_global holds the game's shared enums; many files name them bare
global using AWE_global;
// Land quest steps and QuestConditionType are one enum (they meet at Explore.ExitBoarding)
global using LandTaskTypes = AWE_global.QuestConditionType;
