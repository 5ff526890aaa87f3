// Stand-in for Photon PUN classic's PhotonNetwork: no Photon server is reached; the rooms live in this one process,
// every answer comes a frame later through PhotonHandler, and callbacks reach the MonoBehaviours by method name, as in PUN.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class PhotonNetwork
{
    enum ClientState { Disconnected, Connecting, OnMaster, Joining, Joined, Leaving }

    // the server's answers when an operation fails (PUN's ErrorCode values)
    const short GameIdAlreadyExists = 32766;
    const short GameDoesNotExist = 32758;
    const short NoRandomMatchFound = 32760;

    public static ServerSettings PhotonServerSettings = new ServerSettings();

    // Not Photon: while set, every connect fails as with no network (OnFailedToConnectToPhoton).
    public static bool ServerUnreachable;

    static ClientState state = ClientState.Disconnected;
    static string appVersion;
    static CloudRegionCode region = CloudRegionCode.none;
    static readonly PhotonPlayer localPlayer = new PhotonPlayer();
    static Room currentRoom;

    // the server's side: the rooms open on it
    static readonly List<Room> rooms = new List<Room>();

    // answers waiting for the next frame; a disconnect drops those of the session before it
    static readonly List<(int frame, int session, Action answer)> pending = new List<(int, int, Action)>();
    static int session;
    static PhotonHandler handler;

    public static bool connected { get { return state != ClientState.Disconnected && state != ClientState.Connecting; } }
    public static bool connecting { get { return state == ClientState.Connecting; } }
    public static Room room { get { return currentRoom; } }
    public static PhotonPlayer[] playerList { get { return currentRoom != null ? currentRoom.players.ToArray() : new PhotonPlayer[0]; } }
    public static bool isMasterClient { get { return currentRoom != null && currentRoom.masterClientId == localPlayer.ID; } }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        if (state != ClientState.Disconnected)
        {
            Debug.LogWarning("ConnectToRegion() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        PhotonNetwork.region = region;
        appVersion = gameVersion;
        state = ClientState.Connecting;
        Answer(() =>
        {
            if (ServerUnreachable)
            {
                state = ClientState.Disconnected;
                SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                return;
            }
            SendMonoMessage("OnConnectedToPhoton");
            Answer(() =>
            {
                state = ClientState.OnMaster;
                SendMonoMessage("OnConnectedToMaster");
            });
        });
        return true;
    }

    // No region can be pinged here: the one kept in the preferences is used, else the first of the cloud's list.
    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        if (state != ClientState.Disconnected)
        {
            Debug.LogWarning("ConnectToBestCloudServer() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        if (PhotonHandler.BestRegionCodeInPreferences == CloudRegionCode.none)
            PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.eu;
        return ConnectToRegion(PhotonHandler.BestRegionCodeInPreferences, gameVersion);
    }

    public static void Disconnect()
    {
        if (state == ClientState.Disconnected) return;
        session++;
        bool wasInRoom = currentRoom != null;
        if (wasInRoom) ExitRoom();
        state = ClientState.Disconnected;
        Answer(() =>
        {
            if (wasInRoom) SendMonoMessage("OnLeftRoom");
            SendMonoMessage("OnDisconnectedFromPhoton");
        });
    }

    // A null name asks the server for one.
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!ReadyOnMaster("CreateRoom")) return false;
        RoomOptions options = roomOptions ?? new RoomOptions();
        state = ClientState.Joining;
        Answer(() =>
        {
            string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
            if (FindRoom(name) != null)
            {
                state = ClientState.OnMaster;
                SendMonoMessage("OnPhotonCreateRoomFailed", GameIdAlreadyExists, "A game with the specified id already exist.");
                return;
            }
            Room created = new Room(name, appVersion, region, options.MaxPlayers, options.IsVisible);
            rooms.Add(created);
            EnterRoom(created);
            SendMonoMessage("OnCreatedRoom");
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!ReadyOnMaster("JoinRoom")) return false;
        state = ClientState.Joining;
        Answer(() =>
        {
            Room found = FindRoom(roomName);
            if (found == null || found.IsFull)
            {
                state = ClientState.OnMaster;
                if (found == null) SendMonoMessage("OnPhotonJoinRoomFailed", GameDoesNotExist, "Game does not exist");
                else SendMonoMessage("OnPhotonJoinRoomFailed", ErrorCode.GameFull, "Game full");
                return;
            }
            EnterRoom(found);
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    // expectedMaxPlayers 0 takes a room of any size; the rooms here carry no custom properties to match.
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!ReadyOnMaster("JoinRandomRoom")) return false;
        state = ClientState.Joining;
        Answer(() =>
        {
            bool anyProperties = expectedCustomRoomProperties == null || expectedCustomRoomProperties.Count == 0;
            Room found = rooms.FirstOrDefault(r => InLobby(r) && anyProperties && r.IsVisible && !r.IsFull
                && (expectedMaxPlayers == 0 || r.maxPlayers == expectedMaxPlayers));
            if (found == null)
            {
                state = ClientState.OnMaster;
                SendMonoMessage("OnPhotonRandomJoinFailed", NoRandomMatchFound, "No match found");
                return;
            }
            EnterRoom(found);
            SendMonoMessage("OnJoinedRoom");
        });
        return true;
    }

    // Leaving takes the client back to the master server, as PUN does.
    public static bool LeaveRoom(bool becomeInactive)
    {
        if (currentRoom == null || state != ClientState.Joined)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() failed. The client is not in a room.");
            return false;
        }
        state = ClientState.Leaving;
        Answer(() =>
        {
            ExitRoom();
            SendMonoMessage("OnLeftRoom");
            Answer(() =>
            {
                state = ClientState.OnMaster;
                SendMonoMessage("OnConnectedToMaster");
            });
        });
        return true;
    }

    // Not PUN: another player comes into this client's room, or the last one who came goes; the room stays on the server
    // while anyone is in it.
    public static void OtherPlayerInRoom(bool comes)
    {
        Room r = currentRoom;
        PhotonPlayer other = comes ? new PhotonPlayer { ID = ++r.lastActorNumber } : r.players.Last(p => p != localPlayer);
        if (comes) r.players.Add(other); else r.players.Remove(other);
        if (r.masterClientId == other.ID) r.masterClientId = localPlayer.ID;
        Answer(() => SendMonoMessage(comes ? "OnPhotonPlayerConnected" : "OnPhotonPlayerDisconnected", other));
    }

    static bool ReadyOnMaster(string operation)
    {
        if (state == ClientState.OnMaster) return true;
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    static bool InLobby(Room r) { return r.appVersion == appVersion && r.region == region; }
    static Room FindRoom(string name) { return rooms.FirstOrDefault(r => InLobby(r) && r.Name == name); }

    static void EnterRoom(Room r)
    {
        localPlayer.ID = ++r.lastActorNumber;
        r.players.Add(localPlayer);
        if (r.players.Count == 1) r.masterClientId = localPlayer.ID;
        currentRoom = r;
        state = ClientState.Joined;
    }

    // The server closes a room when its last player leaves.
    static void ExitRoom()
    {
        Room r = currentRoom;
        r.players.Remove(localPlayer);
        if (r.players.Count == 0) rooms.Remove(r);
        else if (r.masterClientId == localPlayer.ID) r.masterClientId = r.players[0].ID;
        currentRoom = null;
        state = ClientState.OnMaster;
    }

    // ---- answers a frame later, as a network would ----
    static void Answer(Action answer)
    {
        if (handler == null)
        {
            GameObject go = new GameObject("PhotonMono");
            Object.DontDestroyOnLoad(go);
            handler = go.AddComponent<PhotonHandler>();
        }
        pending.Add((Time.frameCount, session, answer));
    }

    internal static void DispatchIncoming()
    {
        var due = pending.Where(p => p.frame < Time.frameCount).ToList();
        pending.RemoveAll(p => p.frame < Time.frameCount);
        foreach (var p in due)
            if (p.session == session) p.answer();
    }

    // As PUN: every GameObject with a MonoBehaviour gets the message; one parameter goes alone, more go as one object[].
    static void SendMonoMessage(string methodName, params object[] parameters)
    {
        List<GameObject> targets = new List<GameObject>();
        foreach (MonoBehaviour mb in Object.FindObjectsOfType(typeof(MonoBehaviour)))
            if (!targets.Contains(mb.gameObject)) targets.Add(mb.gameObject);
        object value = parameters.Length == 0 ? null : parameters.Length == 1 ? parameters[0] : parameters;
        foreach (GameObject go in targets)
            if (go != null) go.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
    }

    // ---- RPCs ----
    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return;
        }
        SentRpcs.Add(new SentRpc { view = view, methodName = methodName, target = target, parameters = parameters });
        if (SentRpcs.Count > SentRpcsKept) SentRpcs.RemoveAt(0);
        // no other player shares this process, so Others reaches nobody
        if (target == PhotonTargets.All) ExecuteRpc(view, methodName, parameters);
    }

    // Runs each [PunRPC] method of that name on the view's object whose parameters take the arguments as they are.
    static void ExecuteRpc(PhotonView view, string methodName, object[] parameters)
    {
        object[] args = parameters ?? new object[0];
        bool found = false;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (!fits) continue;
                found = true;
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }
        if (!found)
            Debug.LogError("PhotonView on " + view.name + " has no method \"" + methodName + "\" marked with the [PunRPC] property! Args: "
                + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)));
    }

    // ---- not PUN: what a test or the start sees of what the game sends, and how it plays another player ----
    public class SentRpc
    {
        public PhotonView view;
        public string methodName;
        public PhotonTargets target;
        public object[] parameters;
    }

    // the last calls sent, enough for the few seconds of play a test reads
    const int SentRpcsKept = 1000;
    public static readonly List<SentRpc> SentRpcs = new List<SentRpc>();

    // An RPC that another player in the room sent to this client: it runs now on the view's object.
    public static void DeliverFromServer(PhotonView view, string methodName, params object[] parameters)
    {
        ExecuteRpc(view, methodName, parameters);
    }
}
