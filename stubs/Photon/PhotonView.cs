// Stand-in for Photon PUN classic's PhotonView: the component through which a GameObject's [PunRPC] methods are called.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    public static PhotonView Get(Component component)
    {
        return component.GetComponent<PhotonView>();
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters);
    }
}
