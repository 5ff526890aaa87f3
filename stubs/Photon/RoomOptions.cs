// Stand-in for Photon PUN classic's RoomOptions and TypedLobby: what CreateRoom is given (there is one lobby here).
public class RoomOptions
{
    public bool IsVisible = true;
    public byte MaxPlayers;
}

public class TypedLobby
{
}
