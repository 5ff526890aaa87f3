// Stand-in for Photon PUN classic's PhotonHandler: the hidden "PhotonMono" object whose Update hands the server's answers
// to the game, and the best region kept from the last ConnectToBestCloudServer.
using UnityEngine;

public class PhotonHandler : MonoBehaviour
{
    public static CloudRegionCode BestRegionCodeInPreferences { get; internal set; } = CloudRegionCode.none;

    void Update()
    {
        PhotonNetwork.DispatchIncoming();
    }
}
