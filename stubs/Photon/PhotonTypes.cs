// Stand-in for Photon PUN classic's small types: RPC targets, cloud regions, error codes, the [PunRPC] mark and the server settings.
using System;

public enum PhotonTargets { All, Others }

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, none = 4, au = 5 }

public class ErrorCode
{
    public const short GameFull = 32765;
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public class ServerSettings
{
    public enum HostingOption { NotSet, BestRegion }

    public ExitGames.Client.Photon.ConnectionProtocol Protocol = ExitGames.Client.Photon.ConnectionProtocol.Udp;
    public string AppID = "";
    public HostingOption HostType = HostingOption.NotSet;
}

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp, Tcp }
}

// Why a connection failed or ended (PUN's DisconnectCause, the values the stand-in gives).
public enum DisconnectCause { ExceptionOnConnect = 1023 }
