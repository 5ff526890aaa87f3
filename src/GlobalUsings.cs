// AWE_global holds the game's shared enums; many files name them bare
global using AWE_global;
