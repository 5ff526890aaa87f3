// Stand-in for Photon PUN classic's PhotonPlayer: a player in a room, known by its actor number there.
public class PhotonPlayer
{
    internal int ID;
}
