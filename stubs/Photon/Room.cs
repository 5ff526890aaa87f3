// Stand-in for Photon PUN classic's Room: a room on the server, kept by name with its player limit and visibility.
using System.Collections.Generic;

public class Room
{
    public string Name { get; private set; }
    public bool IsVisible { get; set; }

    internal readonly string appVersion;
    internal readonly CloudRegionCode region;
    internal readonly byte maxPlayers;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterClientId;
    internal int lastActorNumber;

    internal Room(string name, string appVersion, CloudRegionCode region, byte maxPlayers, bool isVisible)
    {
        Name = name;
        this.appVersion = appVersion;
        this.region = region;
        this.maxPlayers = maxPlayers;
        IsVisible = isVisible;
    }

    // a limit of 0 means no limit
    internal bool IsFull { get { return maxPlayers != 0 && players.Count >= maxPlayers; } }
}
