/*
 * Runs the multiplayer layer of the game on Photon: the connect, join and leave menus, room chat,
 * and the regular exchange of ship state between players. A button or autofind stores a pending
 * user command. ExecuteUserCommand runs it at once if connected; otherwise a reconnect loop in
 * MyFixedUpdate and ConnectPhoton connects first, and the connection callbacks run the command
 * again. Once a room is joined, MyFixedUpdate sends two streams of RPCs on separate timers: Shp
 * for appearance and faction, and ShpHPcrd for position and hit points. The [PunRPC] handlers on
 * other clients apply these to matching ships by UniqueID and create or destroy ships as needed.
 * Static senders and fields such as InRoom, PlayersNameList and the shared photonView let gameplay
 * code broadcast events without a reference to the instance.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;




public class H_Network : MonoBehaviour
{
    /// <summary>
    /// Placeholder inside localized failure messages; it is replaced with FormatedRoomName so the
    /// text shows the typed room name in quotes.
    /// </summary>
    const string RoomNameReplaceKey = "<room_name>";
    /// <summary>
    /// When true, rooms use Room_Players_MaxTournament, and ConnectPhoton appends "t" to the
    /// version key, so tournament players connect under a different Photon game version from normal
    /// players.
    /// </summary>
    public static bool TournamentMode = false;
    public static bool TournamentSpectator = false;
    /// <summary>
    /// Names of other players are added to free slots 1..10 by the Shp handler. Slots 1..10 are
    /// wiped whenever a player joins, leaves or this client leaves, and the next Shp calls fill
    /// them again.
    /// </summary>
    public static string[] PlayersNameList = new string[11]; //0 self, others 1-10
    public static int RegionSaved = 0;
    public static bool InRoom = false;

    public GameObject Tournament_V;

    /// <summary>
    /// Frame time collected by Update; each time it reaches fixedUpdateTime, one MyFixedUpdate tick
    /// runs and that amount is taken off.
    /// </summary>
    float fixedTimer = 0f;
    /// <summary>
    /// Length of one MyFixedUpdate tick in seconds. Every countdown in MyFixedUpdate subtracts this
    /// value, not the real frame time, so all of them run on tick counts.
    /// </summary>
    [SerializeField] float fixedUpdateTime = 0.02f;

    /// <summary>
    /// A pending action that must survive a reconnect. ExecuteUserCommand reads it, and
    /// OnConnectedToMaster and OnJoinedLobby run it again once the connection is up.
    /// </summary>
    private enum UserCommands
    {
        None,
        JoinRandomGame,
        CreateGame
    }
    /// <summary>
    /// Reset to None by LeaveRoom; also read by OnJoinedRoom, UpdateJoinedToText and
    /// OnPhotonCreateRoomFailed to pick texts and menus.
    /// </summary>
    private UserCommands userCommand = UserCommands.None;

    /// <summary>
    /// Set by ExecuteUserCommand while offline; while true, each MyFixedUpdate tick calls
    /// ConnectPhoton. It is cleared when the probes run out or the room is left.
    /// </summary>
    private bool isConnectionRequired = false;
    /// <summary>
    /// Connection attempts left. ExecuteUserCommand resets it to 3, and ConnectPhoton subtracts one
    /// per attempt. At 0, with no connection in progress, the attempt is abandoned.
    /// </summary>
    private int Reconnect_Probes = 3;
    /// <summary>
    /// Time since the last connection attempt. It starts at 5, so if ReconectrFrequencySec is below
    /// 5 the first ConnectPhoton call tries at once instead of waiting a full interval.
    /// </summary>
    private float ReconnectTimer = 5f;

    /// <summary>
    /// Set by OnConnectedToMaster or OnJoinedLobby. It is cleared by OnDisconnectedFromPhoton and
    /// by LeaveRoom, so after leaving, the next command first goes through the connect path.
    /// </summary>
    private bool isConnectedPhoton = false;

    public Tornado torn1;
    public Tornado torn2;

    public GameObject StatusText;

    public GameObject MAIN_button;
    public GameObject MAIN_button_region;
    public GameObject MAIN_List;
    public GameObject FIRST_PANEL;
    public GameObject ANYGAME;
    public GameObject PRIVATE;
    public GameObject LOADING;

    public GameObject AutoFindON;

    public UnityEngine.UI.Text JoinedTo;

    public GameObject ON_openpublic;
    public GameObject ON_allies;
    public GameObject ON_alliesBTN;

    public GameObject ON_Spactator;
    public GameObject ON_SpactatorBTN;

    public GameObject OpenPublicBtn;

    public UnityEngine.UI.Text players_name;

    public UnityEngine.UI.Button joinOrCreate;
    public UnityEngine.UI.InputField RoomName;
    /// <summary>
    /// Autofind countdown. Start sets it to 2 seconds when autofind is saved as on. MyFixedUpdate
    /// counts it down only during main gameplay and calls BTN_JoinRandomGme once when it reaches
    /// zero.
    /// </summary>
    private float TimeToConnect = 0;

    public GameObject Offline;
    public GameObject NewChatBG;
    public UnityEngine.UI.Text NewChatText;
    public UnityEngine.UI.InputField NewChatInput;

    public GameObject OtherShipOnMap_Prefab;

    /// <summary>
    /// Seconds a client may stay connected without being in a room before MyFixedUpdate disconnects
    /// it.
    /// </summary>
    [SerializeField] float idleDisconnectTimeoutSec = 30f;

    public static H_Network singletone;
    public static ColossusAttack SynchromizeIT_collosus;

    public string GameVersion;
    /// <summary>
    /// Wraps the typed room name in single quotes, e.g. Bay becomes 'Bay', for insertion at
    /// RoomNameReplaceKey.
    /// </summary>
    public string FormatedRoomName
    {
        get
        {
            return '\'' + RoomName.text + '\'';
        }
    }
    public string GameVersionByPlatform => GameVersion;
    public int Room_Players_Max;
    public int Room_Players_MaxTournament;
    /// <summary>
    /// Room size for the current mode. It is used when creating rooms after failed joins;
    /// ExecuteUserCommand picks the same value inline for random joins.
    /// </summary>
    public int Room_Players_Max_By_Mode => TournamentMode ? Room_Players_MaxTournament : Room_Players_Max;
    public float ReconectrFrequencySec;

    public float SendDataFrequency1;
    /// <summary>
    /// Accumulator for the appearance stream (Shp RPCs). It is compared against SendDataFrequency1
    /// in MyFixedUpdate and reset to 0 after each send.
    /// </summary>
    private float SendFrec1;
    public float SendDataFrequency2;

    /// <summary>
    /// Accumulator for the position and HP stream (ShpHPcrd RPCs), compared against
    /// SendDataFrequency2.
    /// </summary>
    private float SendFrec2;

    public GameObject RegionList;

    public UnityEngine.UI.Text RegionText;

    /// <summary>
    /// Shared by all static senders such as SetOpenDoor and ShpFrmClnt. It is assigned in Start,
    /// and every sender checks InRoom before using it.
    /// </summary>
    private static PhotonView photonView;
    /// <summary>
    /// Display labels indexed by the saved region number; entry i matches photonRegions[i], with 0
    /// meaning automatic choice.
    /// </summary>
    private string[] regionNames;
    /// <summary>
    /// Region codes parallel to regionNames. Index 0 holds none and is never passed to
    /// ConnectToRegion; ConnectPhoton uses the best cloud server for it instead.
    /// </summary>
    private CloudRegionCode[] photonRegions;
    /// <summary>
    /// Seconds until the chat box hides. Incoming messages set it to 5 or 7, and MyFixedUpdate
    /// counts it down only while the chat input is closed.
    /// </summary>
    private float ChatHideTimer;

    /// <summary>
    /// Time spent connected but outside a room. It is reset on disconnect and on LeaveRoom.
    /// </summary>
    private float idleDisconnectTimer = 0;
    /// <summary>
    /// Hides all lobby panels before one of the Show methods turns on a single panel. When doOpenUp
    /// is true, the main list is also opened; only ShowLoadingMenu passes it through.
    /// </summary>
    void ResetUI(bool doOpenUp=false)
    {
        if(doOpenUp)
            MAIN_List.SetActive(true);
        FIRST_PANEL.SetActive(false);
        LOADING.SetActive(false);
        ANYGAME.SetActive(false);
        PRIVATE.SetActive(false);
    }
    void ShowMainMenu()
    {
        ResetUI(false);
        FIRST_PANEL.SetActive(true);
        Debug.Log("ShowMainMenu");
    }
    void ShowLoadingMenu(bool doOpenUp=false)
    {
        ResetUI(doOpenUp);  
        LOADING.SetActive(true);
        Debug.Log("ShowLoadingMenu");
    }
    void ShowPrivateGameMenu()
    {
        ResetUI(false);
        PRIVATE.SetActive(true);
        Debug.Log("ShowPrivateGameMenu");
    }
    void ShowInGameMenu()
    {
        ResetUI(false);
        ANYGAME.SetActive(true);
        Debug.Log("ShowInGameMenu");
    }
    //Когда создали-подключились к комнате
    public void OnJoinedRoom()
    {
        // InRoom must be true before NewSay below, otherwise the join message would not be sent to
        // others.
        InRoom = true;
        PlayersNameList[0] = H_profile.SENDPlayerName;
        RefreshPlayerList();
        string txt = H_Localization.GetTextLang("network_player_join_game_pc");
        string roomName = string.Empty;
        // inRandomRoom is false only after a named join or create. In that case the room name and
        // region code fill the localized text; after a random join the placeholder gets an empty
        // string.
        bool isPublicGame = !this.inRandomRoom;
        if (isPublicGame)
        {
            // Shows the room name with the preferred best region code, e.g. Bay (eu).
            roomName = PhotonNetwork.room.Name + " (" + PhotonHandler.BestRegionCodeInPreferences.ToString() + ")";
        }
        txt = string.Format(txt, roomName);
        NewSay(txt, false, false);

        // Starts the appearance accumulator 0.1 s below its limit and the position accumulator 1 s
        // above its limit. A new member therefore receives position data on the next tick and
        // appearance data within about 0.1 s.
        SendFrec1 = SendDataFrequency1 - 0.1f;
        SendFrec2 = SendDataFrequency2 + 1f;

        SetChatButtonActivityMobile(PhotonNetwork.playerList.Length > 1);
        // The open-to-public button appears only for the master client of a room this player
        // joined by name.
        OpenPublicBtn.SetActive(userCommand == UserCommands.CreateGame && PhotonNetwork.isMasterClient);
        StatusText.SetActive(true);

        ShowInGameMenu();
        UpdateJoinedToText();
        // Called once the room and menus are set up.
        H_Core.DisableTimeScale();
    }
    /// <summary>
    /// Shows the room name after a named join and a localized random label otherwise. It is also
    /// called on language change to retranslate the label.
    /// </summary>
    void UpdateJoinedToText()
    {
        if (userCommand == UserCommands.CreateGame)
            JoinedTo.text = H_Localization.GetTextLang("JoinedTo:") + " " + PhotonNetwork.room.Name;
        else
            JoinedTo.text = H_Localization.GetTextLang("JoinedTo:") + " " + H_Localization.GetTextLang("Radnom");
    }

    public void SetChatButtonActivityMobile(bool isActive)
    {
    }

    public void ToggleChatList()
    {
        NEW_UI_aditional.singletne.UI_chat_list.gameObject.SetActive(!NEW_UI_aditional.singletne.UI_chat_list.gameObject.activeSelf);
    }

    //Если комната не найдена
    public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        // Photon passes the error code and message as a two-element array. Only a GameFull code,
        // boxed as a short, is treated as final.
        if (codeAndMsg != null && codeAndMsg.Length == 2)
        {
            // When the room is full, the failure is reported with the quoted room name, the
            // private menu is shown again, and no room is created.
            if (codeAndMsg[0] is short && (short)codeAndMsg[0] == ErrorCode.GameFull)
            {
                Debug.Log(codeAndMsg[0].GetType().FullName);
                NewChat(H_Localization.GetTextLang("network_fail_join_game_full").Replace(RoomNameReplaceKey, FormatedRoomName));
                ShowPrivateGameMenu();
                return;
            }
        }
        // For any other join failure, a room with the same name is created, which completes
        // join-or-create. Visibility follows the saved open-to-public setting, and size follows
        // the current mode.
        RoomOptions RoomOpt = new RoomOptions { IsVisible = SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkOpenGame, MaxPlayers = (byte)Room_Players_Max_By_Mode };
        PhotonNetwork.CreateRoom(singletone.RoomName.text, RoomOpt, null);
    }

    /// <summary>
    /// Reports the failure with the quoted room name. The user returns to the main menu after a
    /// random join, or to the private menu after a named one.
    /// </summary>
    public void OnPhotonCreateRoomFailed(object[] args)
    {
        NewChat(H_Localization.GetTextLang("network_fail_create_game").Replace(RoomNameReplaceKey, FormatedRoomName));
        // A create after a random join can only come from OnPhotonRandomJoinFailed, so that case
        // goes back to the main menu.
        if (userCommand == UserCommands.JoinRandomGame)
            ShowMainMenu();
        else ShowPrivateGameMenu();
    }

    /// <summary>
    /// Clears slots 1..10 instead of removing one name, because names are not tied to Photon
    /// players here. The list is rebuilt from later Shp calls.
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer netPlayer)
    {
        for (int i = 1; i < PlayersNameList.Length; i++)
        {
            PlayersNameList[i] = string.Empty;
        }
        RefreshPlayerList();
        SetChatButtonActivityMobile(PhotonNetwork.playerList.Length > 1);
    }
    /// <summary>
    /// Same clearing as on disconnect, so the list is rebuilt from Shp traffic that includes the
    /// new player.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        for (int i = 1; i < PlayersNameList.Length; i++)
        {
            PlayersNameList[i] = string.Empty;
        }
        RefreshPlayerList();
        SetChatButtonActivityMobile(PhotonNetwork.playerList.Length > 1);
    }
    /// <summary>
    /// Resets the idle timer and connection flag. If a command is still pending, the loading panel
    /// reopens and MyFixedUpdate keeps calling ConnectPhoton, so a region change or dropped link
    /// reconnects by itself.
    /// </summary>
    public void OnDisconnectedFromPhoton()
    {
        idleDisconnectTimer = 0f;
        isConnectedPhoton = false;
        Debug.Log("Disconnected");
        if (isConnectionRequired) ShowLoadingMenu(true);
    }
    //Если подключились к фотону,но не к комнате
    public void OnConnectedToPhoton()
    {
        Debug.Log("Connected");
    }
    //Если не удалось подключиться к комнате
    public void OnPhotonRandomJoinFailed()
    {
        // No random room matched, so a visible room with a null name is created; Photon then
        // assigns a generated name.
        RoomOptions RoomOpt = new RoomOptions { IsVisible = true, MaxPlayers = (byte)Room_Players_Max_By_Mode };
        PhotonNetwork.CreateRoom(null, RoomOpt, null);
    }

    //Если покинули комнату
    public void OnLeftRoom()
    {
        // Only slot 0, the local name, is kept. InRoom is cleared last, after the menus are reset.
        for (int i = 1; i < PlayersNameList.Length; i++)
        {
            PlayersNameList[i] = string.Empty;
        }
        RefreshPlayerList();
        Debug.Log("Left Room");
        StatusText.SetActive(false);
        ShowMainMenu();
        InRoom = false;
    }
    /// <summary>
    /// Sets the singleton and Photon settings before any Start runs, so other scripts can use
    /// singletone from their Start methods.
    /// </summary>
    void Awake()
    {
        singletone = this;
        // Connections use TCP with best-region hosting. ConnectPhoton still overrides the region
        // when a specific one is saved.
        PhotonNetwork.PhotonServerSettings.Protocol = global::ExitGames.Client.Photon.ConnectionProtocol.Tcp;
        PhotonNetwork.PhotonServerSettings.AppID = "YOUR_PHOTON_APP_ID";
        PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.BestRegion;
        
    }
    /// <summary>
    /// Restores the lobby UI from saved settings. Tournament spectating always starts off.
    /// </summary>
    void Start()
    {
        MAIN_List.SetActive(false);
        ShowMainMenu();

        // The two arrays must stay in the same order, because SetRegion indexes the labels and
        // ConnectPhoton indexes the codes with the same saved number.
        regionNames = new string[] { H_Localization.GetTextLang("network_auto"), "EU", "US", "AU", "Asia", "JP" };
        photonRegions = new CloudRegionCode[] { CloudRegionCode.none, CloudRegionCode.eu, CloudRegionCode.us, CloudRegionCode.au, CloudRegionCode.asia, CloudRegionCode.jp };

        // Stored in a static field so the static senders can reach this object's PhotonView.
        photonView = PhotonView.Get(this);
        
        // Writes the saved region back to the settings and sets the label; it causes no reconnect.
        SetRegion(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion);
        ON_openpublic.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkOpenGame);
        ON_allies.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly);

        AutoFindON.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind);

        ON_Spactator.SetActive(false);
        ON_SpactatorBTN.SetActive(false);

        // A 2-second delay before autofind's first random join, counted down in MyFixedUpdate.
        if(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind)
            TimeToConnect = 2f;
    }

    /// <summary>
    /// Adds a chat line locally and, when in a room, sends it to others. With needLocalization,
    /// message is a localization key: the sender sees the translation, while others receive the key
    /// inside localization tags, which each receiver translates into its own language in NewChat.
    /// Without it, the text is word-filtered and prefixed with the sender's name for everyone.
    /// </summary>
    public void NewSay(string message, bool addLocalUserName, bool needLocalization = true)
    {
        // Colored name prefix. Remote copies always carry it; the local copy gets it only when
        // addLocalUserName is true or the text is not localized.
        string localName = $"<color=#00BFFFFF>[{H_profile.SENDPlayerName}]</color> ";
        string msgToSelf = message;
        string photonSendMessage = message;
        // The first letter of the translation is capitalized; an empty or null translation is left
        // as is.
        if (needLocalization)
        {
            msgToSelf = H_Localization.GetTextLang(message);
            if (msgToSelf != null && msgToSelf.Length > 0)
                msgToSelf = Char.ToUpper(msgToSelf[0]) + msgToSelf.Substring(1);

            if(addLocalUserName)
                msgToSelf = localName + msgToSelf;

            // Only the key travels, e.g. key k becomes prefix + <localization>k</localization>,
            // which NewChat on the receiver matches and replaces.
            photonSendMessage = localName + "<localization>" + message + "</localization>";
        }
        else
        {
            // Free text is filtered here before display and filtered again by NewChat on each
            // receiver.
            message = localName + H_Localization.AntiBlackword(message);
            msgToSelf = message;
            photonSendMessage = message;
        }


        // The local copy goes through the same NewChat path as remote copies, so it also scrolls
        // the chat box and resets the hide timer.
        NewChat(msgToSelf);
        // PhotonTargets.Others excludes this client, so the line is not shown twice.
        if (H_Network.InRoom)
            photonView.RPC("NewChat", PhotonTargets.Others, photonSendMessage);
    }
    /// <summary>
    /// what is the index of a quick-chat entry in the chat list. Its localization key is read from
    /// that entry's H_locaHolder and sent as a localized message with the sender's name.
    /// </summary>
    public void Say(int what)
    {
        NEW_UI_aditional.singletne.UI_chat_list.gameObject.SetActive(false);
        string messageLocaID = NEW_UI_aditional.singletne.UI_chat_list.GetChild(what).GetChild(0).GetComponent<H_locaHolder>().LocaLink;
        ChatHideTimer = 5f;
        NewSay(messageLocaID, true);
    }
    //Отправка хп
    public static void ShpFrmClnt(int unqid,int hp_c,int hp_t,bool def)
    {
        // Sends hit points and defeat state of one ship; ShpHPfromClient applies them on other
        // clients.
        if (H_Network.InRoom) photonView.RPC("ShpHPfromClient", PhotonTargets.Others,unqid,hp_c,hp_t,def);
    }

    /// <summary>
    /// Broadcasts an artifact use; Artef_USE resolves the IDs to ships on each receiver.
    /// </summary>
    public static void ArtefCaller(int WhoUseID ,int slotUse, float power,int OctTargID, int LotTargID, int flameTargID)
    {
        if (H_Network.InRoom) photonView.RPC("Artef_USE", PhotonTargets.Others, WhoUseID, slotUse, power, OctTargID, LotTargID, flameTargID);
    }

    /// <summary>
    /// The subscription lasts only while enabled, so OnLanguageChanged cannot fire on a disabled
    /// object.
    /// </summary>
    void OnEnable()
    {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    void OnDisable()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    /// <summary>
    /// Resets the room name field to the localized prompt, which also drops any typed name, and
    /// retranslates the joined-to label.
    /// </summary>
    void OnLanguageChanged()
    {
        RoomName.text = H_Localization.GetTextLang("network_enter_game_name");
        UpdateJoinedToText();
    }

    /// <summary>
    /// Gives one more connection attempt when probes reached zero while a connection is still
    /// required.
    /// </summary>
    public void CheckConnection()
    {
        // ConnectPhoton clears isConnectionRequired once probes are exhausted, so this only has an
        // effect in the window before that tick runs.
        if (isConnectionRequired && !isConnectedPhoton && Reconnect_Probes == 0) Reconnect_Probes = 1;
    }


    /// <summary>
    /// Runs the pending command if connected; otherwise it only sets isConnectionRequired. The
    /// connection callbacks call this again, so the same command runs once connected.
    /// </summary>
    private void ExecuteUserCommand()
    {
        // Returning on None keeps a connection callback from acting after LeaveRoom cleared the
        // command.
        if (userCommand == UserCommands.None) return;

        // Each request gets a fresh budget of three connection attempts.
        Reconnect_Probes = 3;

        // Not connected yet: mark the connection as required and wait for OnConnectedToMaster or
        // OnJoinedLobby to call back in.
        if (!isConnectedPhoton)
        {
            isConnectionRequired = true;
            return;
        }
        switch (userCommand)
        {
            case UserCommands.JoinRandomGame:
                // Matches any room with the same maximum size as this mode; if none exists,
                // OnPhotonRandomJoinFailed creates one.
                PhotonNetwork.JoinRandomRoom(null, (byte)(TournamentMode ? Room_Players_MaxTournament : Room_Players_Max));
                inRandomRoom = true;
                break;
            case UserCommands.CreateGame:
                // Tries to join by name first. OnPhotonJoinRoomFailed creates the room unless the
                // failure was GameFull.
                PhotonNetwork.JoinRoom(RoomName.text);
                inRandomRoom = false;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Flips and saves autofind. Turning it on starts a random join right away instead of waiting
    /// for the countdown.
    /// </summary>
    public void Toggle_AutoFind()
    {
        bool isOn = !SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind;
        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind = isOn;
        AutoFindON.SetActive(isOn);
        if(isOn)
            BTN_JoinRandomGme();
    }
    //Если нажали кнопку перейти в ЛЮБУЮ игру
    public void BTN_JoinRandomGme()
    {
        // Leaves the current room first; LeaveRoom resets userCommand, so the command is set after
        // it.
        ShowLoadingMenu();
        if (InRoom)
            LeaveRoom();
        userCommand = UserCommands.JoinRandomGame;
        ExecuteUserCommand();
    }
    //Если нажали кнопку вкл/выкл открыть для всех
    public void Toggle_openToPublic()
    {
        // Flips and saves the public flag, and applies it to the current room's visibility when in
        // a room.
        bool isOn = !SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkOpenGame;
        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkOpenGame = isOn;
        ON_openpublic.SetActive(isOn);
        if (InRoom)
            PhotonNetwork.room.IsVisible = isOn;
    }
    public void Toggle_allay()
    {
        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly = !SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly;
        ON_allies.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly);
    }
    /// <summary>
    /// Spectating hides the local ship and marks it defeated. MyFixedUpdate sends nothing while
    /// spectating.
    /// </summary>
    public void Toggle_Spectat()
    {
        TournamentSpectator = !TournamentSpectator;
        ON_Spactator.SetActive(TournamentSpectator);
        // Assumes a local ship exists.
        T_Core.MyShip.gameObject.SetActive(!TournamentSpectator);
        T_Core.MyShip.DEFEATED = TournamentSpectator;
    }

    //Если кнопку выйти из комнаты
    public void LeaveRoom()
    {
        // Clears the pending command and the connection state so no reconnect or command replay
        // follows the leave.
        userCommand = UserCommands.None;
        // Cleared even though Photon may still be connected; the next command therefore goes
        // through the connection-required path.
        isConnectedPhoton = false;
        isConnectionRequired = false;
        idleDisconnectTimer = 0f;
        // The leave message is sent while InRoom is still true, so other players receive it before
        // PhotonNetwork.LeaveRoom runs.
        NewSay("network_player_left_game", false);
        Debug.Log("Invoke Disconnect!");

        // OnLeftRoom does the list and menu cleanup after Photon confirms the leave.
        if (InRoom)
        {
            SetChatButtonActivityMobile(false);
            PhotonNetwork.LeaveRoom(true);
        }
    }

    //Создать комнату или войти сразу
    public void JoinOrCreate()
    {
        // A name needs at least four characters: abcd passes, abc is ignored. This matches the
        // threshold in OnChangeRoomName.
        if (RoomName.text.Length <= 3) return;
        // The untouched localized prompt is not accepted as a room name.
        if (RoomName.text == H_Localization.GetTextLang("network_enter_game_name")) return;

        ShowLoadingMenu();

        userCommand = UserCommands.CreateGame;
        ExecuteUserCommand();
    }
    /// <summary>
    /// Enables the join button only for names longer than three characters.
    /// </summary>
    public void OnChangeRoomName()
    {
        joinOrCreate.interactable = RoomName.text.Length > 3;
    }
    public void Toggle_LIST_ref()
    {
        MAIN_List.SetActive(!MAIN_List.activeSelf);
    }

    /// <summary>
    /// Puts the localized prompt into an empty name field and focuses it.
    /// </summary>
    public void ShowJoinMenu()
    {
        ShowPrivateGameMenu();
        if (RoomName.text == string.Empty)
            RoomName.text = H_Localization.GetTextLang("network_enter_game_name");
        RoomName.Select();
    }


    /// <summary>
    /// Runs MyFixedUpdate on a fixed step taken from frame time. For example, with a 0.02 tick and
    /// a 0.05 s frame, one tick runs and 0.03 carries over. At most one tick runs per frame, so
    /// slow frames catch up over later frames.
    /// </summary>
    void Update()
    {
        fixedTimer += Time.deltaTime;
        if (fixedTimer >= fixedUpdateTime)
        {
            fixedTimer -= fixedUpdateTime;
            MyFixedUpdate();
        }
        // Records on key down whether a message or result window was open. The Enter release that
        // closes such a window then does not also open or send chat.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            WindowQuestWhenStartEnter = H_Message.singletone.MsgWin.activeSelf || M_Event_ResultWin.singletone.MySelf.activeSelf;
        }
        // In a room, Enter toggles chat: it sends and closes an open input, or opens a new input.
        // Outside a room, MyFixedUpdate only closes the input.
        if (InRoom == true && Input.GetKeyUp(KeyCode.Return) && !WindowQuestWhenStartEnter)
        {
            if (NewControlling.zoom) NewControlling.SetZoom(false);
            if (NewChatInput.gameObject.activeSelf == true)
            {
                // Empty input and the unchanged prompt text are not sent.
                if (NewChatInput.text.Length > 0 && NewChatInput.text != H_Localization.GetTextLang("network_enter_message"))
                {
                    NewSay(NewChatInput.text, true, false);
                }
                NewChatInput.gameObject.SetActive(false);
            }
            else if (NewChatText.gameObject.activeSelf == false || (NewChatText.gameObject.activeSelf == true && NewChatInput.gameObject.activeSelf == false))
            {
                // Opening chat shows the box, resets the hide timer to 5 s, and focuses the input
                // preset with the prompt text.
                NewChatBG.SetActive(true);
                NewChatText.gameObject.SetActive(true);
                NewChatInput.gameObject.SetActive(true);
                ChatHideTimer = 5f;
                NewChatInput.text = H_Localization.GetTextLang("network_enter_message");
                NewChatInput.ActivateInputField();
                NewChatInput.Select();
                
            }
        }
    }

    public void ToggleRegionList()
    {
        RegionList.SetActive(!RegionList.activeSelf);
    }
    /// <summary>
    /// Saves the new region and disconnects. If a command is pending, the reconnect loop connects
    /// to the new region; otherwise the next command does.
    /// </summary>
    public void ChangeRegion(int ID)
    {
        RegionList.SetActive(false);
        SetRegion(ID);
        PhotonNetwork.Disconnect();
        SetChatButtonActivityMobile(false);
    }
    /// <summary>
    /// The label changes only for a valid index, but the setting is always stored. ConnectPhoton
    /// bounds-checks the index and falls back to the best server.
    /// </summary>
    void SetRegion(int id)
    {
        if (id >= 0 && id < regionNames.Length)
        {
            RegionText.text = regionNames[id];
        }
        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion = id;
    }

    /// <summary>
    /// One fixed-step tick. It gates the multiplayer buttons on the game client's sign-in, runs
    /// chat hiding, autofind, connection upkeep and idle disconnect, and sends ship state while in
    /// a room.
    /// </summary>
    private void MyFixedUpdate()
    {
        // Without an initialized and signed-in game client, the multiplayer buttons are hidden and
        // the rest of the tick is skipped, so no connection or sending happens.
        bool disabledGame = !Assets.GameClients.GenericGameClient.IsInitialized() || !Assets.GameClients.GenericGameClient.IsUserSigned();
        if (disabledGame)
        {
            MAIN_button.SetActive(false);
            MAIN_button_region.SetActive(false);
            return;
        }
        else
        {
            // Buttons are turned back on only when one of them is off, so SetActive is not called
            // on every tick.
            bool eraseMultiplayerBlock = !MAIN_button.activeSelf || !MAIN_button_region.activeSelf;
            if (eraseMultiplayerBlock)
            {
                MAIN_button.SetActive(true);
                MAIN_button_region.SetActive(true);
            }
        }



        // The hide countdown pauses while the input is open, so a message being typed stays
        // visible.
        if (ChatHideTimer > 0 && NewChatInput.gameObject.activeSelf == false)
        {
            ChatHideTimer -= fixedUpdateTime;

            if (ChatHideTimer <= 0f)
            {
                NewChatBG.SetActive(false);
                NewChatText.gameObject.SetActive(false);
                NewChatInput.gameObject.SetActive(false);
            }
        }

        // Autofind counts down only during main gameplay. After it fires, TimeToConnect stays at
        // or below zero, so it fires once.
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind && H_Core.Main_Gameplay  && TimeToConnect > 0)
        {
            TimeToConnect -= fixedUpdateTime;
            if (TimeToConnect <= 0)
            {
                BTN_JoinRandomGme();
            }
        }
        // While a connection is required, ConnectPhoton takes priority and the idle timer does not
        // advance.
        if (isConnectionRequired) ConnectPhoton(); else
        if (isConnectedPhoton && !InRoom)
        {
            // Connected without a room. After idleDisconnectTimeoutSec of ticks, e.g. 30 s with
            // 0.02 ticks is 1500 ticks, the connection is dropped.
            idleDisconnectTimer += fixedUpdateTime;
            if (idleDisconnectTimer > idleDisconnectTimeoutSec)
            {
                PhotonNetwork.Disconnect();
            }
        }

        if (InRoom == true)
        {

            // Appearance stream: every SendDataFrequency1 seconds, faction, looks, maximum HP and
            // name are sent for the local ship and AI ships.
            SendFrec1 += fixedUpdateTime;
            if (SendFrec1 > SendDataFrequency1)
            {
                SendFrec1 = 0;


                // Players who have the MeetDev achievement announce their name to everyone;
                // DevMeterMeet counts each name once per receiver.
                if (H_Achieves.singletone.IsAchUnlocked(Achievement.MeetDev))
                {
                    photonView.RPC("DevMeterMeet", PhotonTargets.Others, H_profile.SENDPlayerName);
                };

                // Only the master client sends tornado rotations, so everyone follows one source.
                if (PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("Torn1", PhotonTargets.Others, torn1.globalRootation);
                    photonView.RPC("Torn2", PhotonTargets.Others, torn2.globalRootation);
                }

                // Spectators send no ship data at all.
                if (!TournamentSpectator)
                {
                    if (T_Core.MyShip != null)
                    {
                        // World coordinates are shifted by NewGlobalMap.OFFSET before sending;
                        // receivers subtract it again, so both sides work in the same shared
                        // frame.
                        Vector3 MyCoord = T_Core.MyShip.transform.position + NewGlobalMap.OFFSET;
                        float MyRotation = T_Core.MyShip.Ship_RotationCurr360;
                        // On the global map, the virtual map point scaled by SCALE_COORD is sent
                        // instead; receivers divide by SCALE_COORD to place map markers.
                        if (NewGlobalMap.MapShowed)
                        {
                            MyCoord = NewGlobalMap.singletone.ShipPointVirtual * NewGlobalMap.SCALE_COORD;
                            MyRotation = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90f;
                        }
                        // The local ship sends the player name and an ally flag that is true when
                        // all-allies is on or the ship is on layer 11. The Shp receiver uses a
                        // name longer than one character to tell players from AI.
                        photonView.RPC("Shp", PhotonTargets.Others, ConfigPanel.__SHIP_FROM_LIST, T_Core.MyShip.UniqueID, MyCoord, MyRotation, NewGlobalMap.MapShowed, SavesManager.Profile.map.currentMapNumber,
                            T_Core.MyShip.PoisonTimer, T_Core.MyShip.FireOnShip, T_Core.MyShip.BlindTimer, T_Core.MyShip.ESC_SURREND, T_Core.MyShip.FlagIndex, T_Core.MyShip.FracIndex, T_Core.MyShip.HerbIndex, T_Core.MyShip.CaseColor,
                            T_Core.MyShip.Max_HP_case.Get(), T_Core.MyShip.Max_HP_parus.Get(), T_Core.MyShip.Max_HP_team.Get(), ConfigPanel.__Def_case, ConfigPanel.__Def_pars, ConfigPanel.__Def_team,
                            T_Core.MyShip.DecoInx_Aura, T_Core.MyShip.DecoInx_Bort, T_Core.MyShip.DecoInx_Nose, T_Core.MyShip.DecoInx_Path, T_Core.MyShip.DecoInx_Watr, H_profile.SENDPlayerName, SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly || (T_Core.MyShip.gameObject.layer == 11));
                    }

                    // AI ships simulated here are also broadcast. Towers are sent only with at
                    // most one child under MyShootPoints, and defeated ships only if they are
                    // towers.
                    for (int i = 0; i < Ship.ShipsArray.Length; i++)
                    {

                        Ship AlyShip = Ship.ShipsArray[i].GetComponent<Ship>();
                        if (AlyShip.is_AI)
                            if ((!AlyShip.DEFEATED || AlyShip.IsTower) && (!AlyShip.IsTower || AlyShip.MyShootPoints.childCount <= 1))
                            {
                                // AI ships are sent with an empty name and false ally flag, so
                                // receivers treat them as non-player ships.
                                photonView.RPC("Shp", PhotonTargets.Others, AlyShip.ParamsLink.MyArrayNumber, AlyShip.UniqueID, AlyShip.transform.position + NewGlobalMap.OFFSET, AlyShip.Ship_RotationCurr360, NewGlobalMap.MapShowed, SavesManager.Profile.map.currentMapNumber,
                                    AlyShip.PoisonTimer, AlyShip.FireOnShip, AlyShip.BlindTimer, AlyShip.ESC_SURREND, AlyShip.FlagIndex, AlyShip.FracIndex, AlyShip.HerbIndex, AlyShip.CaseColor,
                                    AlyShip.Max_HP_case.Get(), AlyShip.Max_HP_parus.Get(), AlyShip.Max_HP_team.Get(), AlyShip.DefenceCase, AlyShip.DefenceParus, AlyShip.DefenceTeam,
                                    AlyShip.DecoInx_Aura, AlyShip.DecoInx_Bort, AlyShip.DecoInx_Nose, AlyShip.DecoInx_Path, AlyShip.DecoInx_Watr, "", false);
                            }
                    }
                }
            }

            // Position and HP stream: every SendDataFrequency2 seconds, position, speed, hit
            // points, artifacts and boarding state are sent.
            SendFrec2 += fixedUpdateTime;
            if (SendFrec2 > SendDataFrequency2)
            {
                SendFrec2 = 0;

                // ID of the boarding partner, or 0 when the ship is not boarding, is defeated, or
                // the partner is defeated.
                int TargUni = 0;

                if (!TournamentSpectator)
                {
                    if (T_Core.MyShip != null)
                    {
                        Vector3 MyCoord = T_Core.MyShip.transform.position + NewGlobalMap.OFFSET;
                        float MyRotation = T_Core.MyShip.Ship_RotationCurr360;
                        if (NewGlobalMap.MapShowed)
                        {
                            MyCoord = NewGlobalMap.singletone.ShipPointVirtual * NewGlobalMap.SCALE_COORD;
                            MyRotation = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 270f;
                        }

                        // Boarding is reported only while both ships are undefeated.
                        if (T_Core.MyShip.UnderAbordage != null && (!T_Core.MyShip.DEFEATED && !T_Core.MyShip.UnderAbordage.DEFEATED))
                            TargUni = T_Core.MyShip.UnderAbordage.UniqueID;

                        // The final is_Me flag tells receivers to move this player's map marker as
                        // well.
                        photonView.RPC("ShpHPcrd", PhotonTargets.Others, T_Core.MyShip.UniqueID, T_Core.MyShip.UnderAbordage != null && (!T_Core.MyShip.DEFEATED && !T_Core.MyShip.UnderAbordage.DEFEATED), TargUni, MyCoord, MyRotation, NewGlobalMap.MapShowed, SavesManager.Profile.map.currentMapNumber,
                            T_Core.MyShip.case_HP.Get(), T_Core.MyShip.parus_HP.Get(), T_Core.MyShip.team_HP.Get(), T_Core.MyShip.Ship_TargetSpeed,
                            T_Core.MyShip.ArtefactOnBoard[0], T_Core.MyShip.ArtefactOnBoard[1], T_Core.MyShip.ArtefactOnBoard[2], T_Core.MyShip.ArtefactOnBoard[3], T_Core.MyShip.is_Me);
                    }


                    // Same data for each AI ship; TargUni is reset to 0 per ship so one ship's
                    // partner does not carry over to the next.
                    for (int i = 0; i < Ship.ShipsArray.Length; i++)
                    {
                        Ship AlyShip = Ship.ShipsArray[i].GetComponent<Ship>();
                        if (AlyShip.is_AI)
                        {
                            TargUni = 0;
                            if (AlyShip.UnderAbordage != null && (!AlyShip.DEFEATED && !AlyShip.UnderAbordage.DEFEATED)) TargUni = AlyShip.UnderAbordage.UniqueID;

                            photonView.RPC("ShpHPcrd", PhotonTargets.Others, AlyShip.UniqueID, AlyShip.UnderAbordage != null && (!AlyShip.DEFEATED && !AlyShip.UnderAbordage.DEFEATED), TargUni, AlyShip.transform.position + NewGlobalMap.OFFSET, AlyShip.Ship_RotationCurr360, NewGlobalMap.MapShowed, SavesManager.Profile.map.currentMapNumber,
                            AlyShip.case_HP.Get(), AlyShip.parus_HP.Get(), AlyShip.team_HP.Get(), AlyShip.Ship_TargetSpeed,
                            AlyShip.ArtefactOnBoard[0], AlyShip.ArtefactOnBoard[1], AlyShip.ArtefactOnBoard[2], AlyShip.ArtefactOnBoard[3], AlyShip.is_Me);
                        }
                    }
                }

            }
        }
        else
        {
            // Outside a room, Enter only closes an open chat input and leaves the box visible for
            // 3 more seconds.
            if (Input.GetKeyUp(KeyCode.Return) && !WindowQuestWhenStartEnter )
                if (NewChatInput.gameObject.activeSelf == true)
                {
                    NewChatInput.gameObject.SetActive(false);
                    ChatHideTimer = 3f;
                }
        }
    }
    /// <summary>
    /// Called every tick while a connection is required. It waits while Photon is connecting or
    /// connected, gives up when probes run out, and otherwise starts one attempt per
    /// ReconectrFrequencySec.
    /// </summary>
    void ConnectPhoton()
    {
        // Returning here while connected keeps the command replay in the connection callbacks as
        // the only path that runs the command.
        if (PhotonNetwork.connecting || PhotonNetwork.connected) return;
        // No probes left: stop requiring a connection, return to the main menu and report no
        // internet. The message stays local because InRoom is false.
        if (Reconnect_Probes <= 0)
        {
            isConnectionRequired = false;
            ShowMainMenu();
            NewSay("no_internet_connection", false);
        }
        else
        {
            // Counts by Time.fixedDeltaTime per call, not by fixedUpdateTime.
            ReconnectTimer += Time.fixedDeltaTime;
            if (ReconnectTimer > ReconectrFrequencySec)
            {
                ReconnectTimer = 0;
                // The game version doubles as the Photon version key. Tournament mode adds a "t",
                // so tournament clients are only matched with each other, e.g. 1.2 becomes 1.2t.
                string key = GameVersionByPlatform;
                if (H_Network.TournamentMode)
                    key += "t";
                // Saved regions 1..5 connect to that region; 0 or an out-of-range value uses the
                // best cloud server.
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion > 0 && SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion < photonRegions.Length)
                    PhotonNetwork.ConnectToRegion(photonRegions[SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion], key);
                else
                    PhotonNetwork.ConnectToBestCloudServer(key);
                // Each attempt uses up one probe, so a fresh command allows three attempts before
                // giving up.
                Reconnect_Probes -= 1;
                Debug.Log("Connecting photon. Probes=" + Reconnect_Probes);
            }
        }
    }

    /// <summary>
    /// Connected to the master server; marks the connection and runs the pending command.
    /// </summary>
    public void OnConnectedToMaster()
    {
        isConnectedPhoton = true;
        Debug.Log("OnConnectedToMaster");
        ExecuteUserCommand();
    }
    /// <summary>
    /// Same as OnConnectedToMaster for setups that join the lobby. Both may fire, but
    /// ExecuteUserCommand does nothing once the command is None.
    /// </summary>
    public void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby");
        isConnectedPhoton = true;
        ExecuteUserCommand();
    }

    //-----------------ВЫЗОВ RPC команд отправляющих информацию напряму другим игрокам ,тоесть только в этом случае имеет смысл синхронизация всех действий игроков-------------------
    //1: дверь
    public static void SetOpenDoor(int crdx, int crdz)
    {
        // Sends a door's rounded x and z position; OpenDoor on receivers finds the gate by those
        // values.
        if (H_Network.InRoom) photonView.RPC("OpenDoor", PhotonTargets.Others, crdx, crdz);
    }
    //2: коллосс
    public static void CallCollosus(Vector3 coord, int cntAttak)
    {
        // Sends the colossus position and attack count; receivers act on it only when they are
        // close by.
        if (H_Network.InRoom) photonView.RPC("Collosus", PhotonTargets.Others, coord, cntAttak);
    }
    //3: дождь
    public static void SendRain()
    {
        // Rain state is not broadcast while the global map is shown.
        if (H_Network.InRoom) if (!NewGlobalMap.MapShowed) photonView.RPC("Rain", PhotonTargets.Others, WeatherController.RAIN);
    }

    /// <summary>
    /// Applies the master client's tornado rotation; Torn2 does the same for the second tornado.
    /// </summary>
    [PunRPC]
    void Torn1(float rot) //Вращение торнадо первого
    {
        torn1.globalRootation = rot;
    }
    [PunRPC]
    void Torn2(float rot)
    {
        torn2.globalRootation = rot;
    }

    [PunRPC]
    void OpenDoor(int crdx, int crdz) // Дверь на карте
    {
        // Gates are matched by their position rounded to whole units, so sender and receiver must
        // agree to the nearest unit, e.g. x 12.4 rounds to 12. Every gate at that spot is opened.
        Gates[] Gs = FindObjectsOfType(typeof(Gates)) as Gates[];
        foreach (Gates G in Gs)
        {
            if ((int)Mathf.Round(G.transform.position.x) == crdx)
            {
                if ((int)Mathf.Round(G.transform.position.z) == crdz)
                {
                    G.Opened = true;
                }
            }
        }
    }
    /// <summary>
    /// Shows a quick-chat line: drops the oldest line, then appends sayString and the text of chat
    /// list entry say. The box stays visible for 7 s.
    /// </summary>
    [PunRPC]
    void Chat(string sayString, int say) //обычный чат из радио-чата
    {
        ChatHideTimer = 7;
        string prev = NewChatText.text;
        // Removes everything up to and including the first line break, e.g. a\nb becomes b, so the
        // box keeps a fixed number of lines.
        for (int i = 0; i < prev.Length; i++)
        {
            if (prev[i] == '\n')
            {
                prev = prev.Remove(0, i + 1);
                NewChatText.text = prev;
                break;
            }
        }
        // Reads the quick-chat text from the local chat list, so it appears in this client's
        // language.
        prev = NEW_UI_aditional.singletne.UI_chat_list.GetChild(say).GetChild(0).GetComponent<UnityEngine.UI.Text>().text;

        NewChatText.text = NewChatText.text + "\n" + sayString + prev;
        NewChatText.gameObject.SetActive(true);
        NewChatBG.SetActive(true);
    }
    /// <summary>
    /// Shows an incoming or local chat line. It translates any localization tag, filters words,
    /// drops the oldest line and appends the new one.
    /// </summary>
    [PunRPC]
    void NewChat(string message) //обычный чат из радио-чата
    {
        // The greedy .+ captures everything from the first opening tag to the last closing tag;
        // that key is translated and replaces the whole tagged part.
        var result = Regex.Match(message, @"<localization>(?<localization>.+)</localization>");
        if (result.Success)
        {
            message = Regex.Replace(message, @"<localization>(?<localization>.+)</localization>", H_Localization.GetTextLang(result.Groups["localization"].Value));
        }
        // Remote text is filtered on receipt even though the sender filtered it too.
        message = H_Localization.AntiBlackword(message);

        ChatHideTimer = 5;
        string prev = NewChatText.text;
        // Scrolls the box by one line before appending, as in Chat.
        for (int i = 0; i < prev.Length; i++)
        {
            if (prev[i] == '\n')
            {
                prev = prev.Remove(0, i + 1);
                NewChatText.text = prev;
                break;
            }
        }

        NewChatText.text = NewChatText.text + "\n" + message;
        NewChatText.gameObject.SetActive(true);
        NewChatBG.SetActive(true);
    }

    /// <summary>
    /// Starts the colossus attack locally only when this ship is not on the global map and within
    /// 50 units of the spot, since sqrMagnitude 2500 is 50 squared. AttackCount is set one below
    /// the received count.
    /// </summary>
    [PunRPC]
    void Collosus(Vector3 coord, int cntAttack) //Коллосс в матке 
    {
        if (!NewGlobalMap.MapShowed)
        {
            if (((T_Core.MyShip.transform.position - (coord - NewGlobalMap.OFFSET)).sqrMagnitude) < 2500f) //чтобы не было нахлеста при телепортации, проверка>50
            {
                ColossusAttack.AttackCount = cntAttack - 1;
                ColossusAttack.collosus_attack_timer = 15f;
                SynchromizeIT_collosus.PutCollosus(coord - NewGlobalMap.OFFSET);

            }
        }
    }



    /// <summary>
    /// Broadcasts a left-side broadside by ship IDs, ammo index, target zone, precision and volley
    /// count.
    /// </summary>
    public static void ShootRPC_call_Left(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int ZoneTeleg, float Precission, int countZalp)
    {
        if (H_Network.InRoom) photonView.RPC("ShootL", PhotonTargets.Others, UniqueID_from, UniqueID_to, CanonTovarIndx, ZoneTeleg, Precission, countZalp);
    }

    public static void ShootRPC_call_Right(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int ZoneTeleg, float Precission, int countZalp)
    {
        if (H_Network.InRoom) photonView.RPC("ShootR", PhotonTargets.Others, UniqueID_from, UniqueID_to, CanonTovarIndx, ZoneTeleg, Precission, countZalp);
    }
    /// <summary>
    /// Replays a left broadside from a remote player. Shooter and target are found by UniqueID, the
    /// target is put in the left telegraph's first slot, the shot is fired, and a 7-unit cooldown
    /// is set.
    /// </summary>
    [PunRPC]
    void ShootL(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int TargZone, float Precission, int ZalpCount)
    {


        Ship KtoStrelyaet = null;
        Ship KogoNakazyvaem = null;

        // Stops scanning once both ships are found. The continue means one ship cannot fill both
        // roles, so a shot whose from and to IDs are equal is not replayed.
        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            Ship AlyShip = Ship.ShipsArray[i].GetComponent<Ship>();
            if (AlyShip.UniqueID == UniqueID_from)
            {
                KtoStrelyaet = AlyShip;
                if (KogoNakazyvaem != null)
                    break;
                continue;
            }
            if (AlyShip.UniqueID == UniqueID_to)
            {
                KogoNakazyvaem = AlyShip;
                if (KtoStrelyaet != null)
                    break;
            }
        }
        // If either ship is missing locally, the shot is dropped.
        if ((KtoStrelyaet != null) && (KogoNakazyvaem != null))
        {
            Tovar Amno = ConfigPanel.Singleton.TowarListLoad.Tovars[CanonTovarIndx];
            // The telegraph target and zone are set before CTRL_Shoot so the shot uses them; the
            // telegraph is hidden afterwards.
            KtoStrelyaet.Telegraph_LEFT.MyTargets[0] = KogoNakazyvaem;
            KtoStrelyaet.Telegraph_LEFT.MyTargZone[0] = TargZone;
            KtoStrelyaet.CTRL_Shoot(Amno, true, false, 1f, false, Precission, ZalpCount);
            KtoStrelyaet.Telegraph_LEFT.SetVisible(false);
            KtoStrelyaet.telegrCulldownL = 7;
        }

    }

    //----------------------------------------------------------

    [PunRPC]
    void ShootR(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int TargZone, float Precission, int ZalpCount)
    {


        // Mirror of ShootL for the right side: right telegraph, right-side flags in CTRL_Shoot and
        // the right cooldown.
        Ship KtoStrelyaet = null;
        Ship KogoNakazyvaem = null;

        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            Ship AlyShip = Ship.ShipsArray[i].GetComponent<Ship>();
            if (AlyShip.UniqueID == UniqueID_from)
            {
                KtoStrelyaet = AlyShip;
                if (KogoNakazyvaem != null)
                    break;
                continue;
            }
            if (AlyShip.UniqueID == UniqueID_to)
            {
                KogoNakazyvaem = AlyShip;
                if (KtoStrelyaet != null)
                    break;
            }
        }
        if ((KtoStrelyaet != null) && (KogoNakazyvaem != null))
        {
            Tovar Amno = ConfigPanel.Singleton.TowarListLoad.Tovars[CanonTovarIndx];
            KtoStrelyaet.Telegraph_RIGHT.MyTargets[0] = KogoNakazyvaem;
            KtoStrelyaet.Telegraph_RIGHT.MyTargZone[0] = TargZone;
            KtoStrelyaet.CTRL_Shoot(Amno, false, true, 1f, false, Precission, ZalpCount);
            KtoStrelyaet.Telegraph_RIGHT.SetVisible(false);
            KtoStrelyaet.telegrCulldownR = 7;
        }

    }

    /// <summary>
    /// Applies one ship's position and HP update. The sender's own ship, flagged by IsMe, also
    /// moves its map marker on the same map. In the world, the ship is moved, its boarding state
    /// and HP updated, or it is destroyed when too far away or on another map.
    /// </summary>
    [PunRPC]
    void ShpHPcrd(int UniqueID, bool IsUnderAbordage, int UnderAbordID, Vector3 coord, float Rotation, bool ON_MAP, int mapindex, int HP1, int HP2, int HP3, float speedT, int ArtefIndex1, int ArtefIndex2, int ArtefIndex3, int ArtefIndex4, bool IsMe)
    {
        // Map markers move only for player ships on the same map. Interpolation runs over 0.5 s
        // from the current position to coord divided by SCALE_COORD.
        if (IsMe && (mapindex == SavesManager.Profile.map.currentMapNumber))
            for (int i = 0; i < Ship.MapShipsArray.Length; i++)
            {
                MapShip MySh = Ship.MapShipsArray[i].GetComponent<MapShip>();
                if (MySh.UniquieID == UniqueID)
                {
                    MySh.OwnerOnMap = ON_MAP;
                    MySh.OSM_PrevMustBeHere = MySh.transform.position;
                    MySh.OSM_MustBeHere = coord / NewGlobalMap.SCALE_COORD;
                    MySh.OSM_SyncTime = 0.5f;
                    MySh.OSM_PrevMustBeRotation = MySh.transform.localRotation.eulerAngles.z;
                    // Map marker rotation is the negated heading plus 180.
                    MySh.OSM_MustBeRotation = -Rotation + 180f;

                    break;
                }
            }

        // Updates sent while the sender is on the global map do not touch world ships.
        if(!ON_MAP)
        {
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                if (Ship.ShipsArray[i].GetComponent<Ship>().UniqueID == UniqueID)
                {
                    bool TpNeed = true;

                    // Two-dimensional distance on x and z between this ship, shifted into the
                    // shared frame, and the received position.
                    float dist = H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x, T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z), new Vector2(coord.x, coord.z));
                    // Beyond 1650 units the remote ship is removed here. Shp spawns ships only
                    // within 1600, so ships between 1600 and 1650 are neither spawned nor removed.
                    TpNeed = (dist>1650f);

                    Ship My = Ship.ShipsArray[i].GetComponent<Ship>();
                    // Towers accept only updates whose hull HP is not above their current hull HP,
                    // so a tower's HP can only fall through these updates.
                    if (My.IsTower == false || (My.IsTower == true && HP1 <= My.case_HP.Get()))
                    {
                        // Same map and close enough: interpolate over 0.5 s from the previous
                        // target to the new one, shifted back from the shared frame.
                        if ((mapindex == SavesManager.Profile.map.currentMapNumber) && (TpNeed == false))
                        {
                            My.SyncTime = 0.5f;
                            My.PrevMustBeHere = My.MustBeHere;
                            My.MustBeHere = coord - NewGlobalMap.OFFSET;
                            My.MustBeRotation = Rotation;
                            // A boarding link is created only if none exists yet. The partner is
                            // found by UnderAbordID, and both ships must be undefeated.
                            if (IsUnderAbordage)
                            {
                                if (My.UnderAbordage == null)
                                {
                                    for (int p = 0; p < Ship.ShipsArray.Length; p++)
                                    {
                                        Ship BORD = Ship.ShipsArray[p].GetComponent<Ship>();
                                        if (BORD.UniqueID == UnderAbordID && ((!BORD.DEFEATED) && (!My.DEFEATED)))
                                        {
                                            // If the partner is the local ship and it is not
                                            // boarding yet, both ships switch to the boarding
                                            // view.
                                            if (BORD == T_Core.MyShip)
                                            {
                                                if(T_Core.MyShip.UnderAbordage == null)
                                                {
                                                    My.UnderAbordage = BORD;
                                                    BORD.UnderAbordage = My;
                                                    T_Core.MyShip.SetShipView(Ship.ViewType.Boarding);
                                                    My.SetShipView(Ship.ViewType.Boarding);
                                                }
                                            }
                                            My.UnderAbordage = BORD;
                                            BORD.UnderAbordage = My;

                                            // Both ships' boarding areas are hidden once they are
                                            // linked.
                                            My.BoardingArea1.SetActive(false);
                                            My.BoardingArea2.SetActive(false);

                                            BORD.BoardingArea1.SetActive(false);
                                            BORD.BoardingArea2.SetActive(false);

                                            break;
                                        }
                                    }
                                }
                            }
                            else My.UnderAbordage = null;
                            My.Ship_TargetSpeed = speedT;

                            My.case_HP.Set(HP1);
                            My.parus_HP.Set(HP2);
                            My.team_HP.Set(HP3);

                            // Open boarding areas are closed once sail HP is back to at least 15%
                            // of max, e.g. 30 of 200.
                            if ((My.BoardingArea1 != null) && (My.BoardingArea2 != null))
                            {
                                if ((My.BoardingArea1.activeSelf == true) || (My.BoardingArea2.activeSelf == true))
                                {
                                    if (My.parus_HP.Get() >= My.Max_HP_parus.Get() * 0.15f)
                                    {
                                        My.BoardingArea1.SetActive(false);
                                        My.BoardingArea2.SetActive(false);
                                    }
                                }
                            }


                            My.ArtefactOnBoard[0] = ArtefIndex1;
                            My.ArtefactOnBoard[1] = ArtefIndex2;
                            My.ArtefactOnBoard[2] = ArtefIndex3;
                            My.ArtefactOnBoard[3] = ArtefIndex4;
                            My.ResetMyArtefacts();
                            // A zero-damage call after the HP and artifact writes, with the fifth
                            // argument set to true.
                            My.DamageShip(0, 0, 0, 0, true, false);
                        }
                        else
                        {
                            // Other map or too far: non-tower ships are destroyed, and towers are
                            // kept.
                            if(!My.IsTower)
                            {
                                Debug.Log("call destruction");
                                Destroy(My.gameObject);
                            }
                        }
                    }
                    break;
                }
            }
        }
    }



    /// <summary>
    /// Applies the rain state only when it differs from the current one, so repeated broadcasts do
    /// nothing.
    /// </summary>
    [PunRPC]
    void Rain(bool setter)
    {
        if (WeatherController.RAIN != setter)
        {
            WeatherController.RAIN = setter;
            // These three weather changes run only when rain turns on.
            if (setter) WeatherController.WEA_PrecissinOffset -= 0.15f;
            if (setter) WeatherController.WEA_FireTime = 3f;
            if (setter) WeatherController.FogPowerTarg += 0.015f;
            // The rain particles are the camera's first child; emission is switched only if the
            // camera has children.
            if (H_camera.CurCamera.transform.childCount != 0)
                H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = setter;
        }
    }

    /// <summary>
    /// Replays an artifact use. The user and up to three targets are looked up by UniqueID, keeping
    /// the first match for each; RunArtefact is then called on the user if found.
    /// </summary>
    [PunRPC]
    void Artef_USE(int WhoUseID, int slotUse, float power, int OctTargID, int LotTargID, int flameTargID)
    {
        Ship user = null;
        Ship octTarget = null;
        Ship lotTarget = null;
        Ship flameTarget = null;

        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            Ship My = Ship.ShipsArray[i].GetComponent<Ship>();

            if ((user == null) && (My.UniqueID == WhoUseID))
            {
                user = My;
            }
            // A target ID of 50777 is never matched, so that target stays null when passed to
            // RunArtefact.
            if ((octTarget == null) && (My.UniqueID == OctTargID) && (OctTargID != 50777))
            {
                octTarget = My;
            }
            if ((lotTarget == null) && (My.UniqueID == LotTargID) && (LotTargID != 50777))
            {
                lotTarget = My;
            }
            if ((flameTarget == null) && (My.UniqueID == flameTargID) && (flameTargID != 50777))
            {
                flameTarget = My;
            }

        }
        // If the user is not present locally, the call is dropped.
        if (user != null)
            user.RunArtefact(slotUse, power, octTarget, lotTarget, flameTarget, false, false);
    }

    /// <summary>
    /// Applies hull and crew HP and defeat state from another client to the matching ship. The
    /// local ship is skipped, so remote updates never overwrite it.
    /// </summary>
    [PunRPC]
    void ShpHPfromClient(int UniqueID, int HPmx_c, int HPmx_t,bool defeated)
    {
        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
            {
                Ship My = Ship.ShipsArray[i].GetComponent<Ship>();
                if (My.UniqueID == UniqueID)
                {
                    My.case_HP.Set(HPmx_c);
                    My.team_HP.Set(HPmx_t);
                    My.DEFEATED = defeated;
                    break;
                }
            }
        }
    }


    //------------KILL-EXP------------------------
    public static void GainXP_call(int cnt)
    {
        // Shares a kill reward, with the local ship's ID as the source.
        if (H_Network.InRoom) photonView.RPC("giveXP", PhotonTargets.Others, cnt, T_Core.MyShip.UniqueID);
    }

    /// <summary>
    /// Grants XP only while the fight UI is open and the source ID belongs to a ship here other
    /// than the local one. Amounts above 1 are halved with a floor of 1: 5 gives 2, 3 gives 1, and
    /// 1 stays 1.
    /// </summary>
    [PunRPC]
    void giveXP(int cnt, int ID)
    {
        if (NEW_UI_aditional.singletne.UI_fight.activeSelf)
        {
            bool OurSideKill = false;
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
                {
                    Ship My = Ship.ShipsArray[i].GetComponent<Ship>();
                    if (My.UniqueID == ID)
                    {
                        OurSideKill = true;
                        break;
                    }
                }
            }
            if(OurSideKill)
            {
                if(cnt > 1)
                {
                    cnt /= 2;
                    if(cnt <= 1)
                        cnt = 1;
                }
                SavesManager.Profile.ChangeXpPoints(cnt);
            }
        }
    }

    [PunRPC]
    void DevMet()
    {
        if (H_Achieves.singletone.IsAchUnlocked(Achievement.MeetDev))
        {
            H_Achieves.singletone.UnlockAchieve(Achievement.MeetDev);
        }
    }


    /// <summary>
    /// Names already counted for the MeetDev achievement. It is static, so a name counts once per
    /// run of the app, across rooms.
    /// </summary>
    static System.Collections.Generic.List<string> reciverNames = new System.Collections.Generic.List<string>();

    [PunRPC]
    void DevMeterMeet(string nameYouMeet)
    {
        // The sender repeats its announcement on every appearance tick, so this check keeps the
        // counter from rising each time.
        if(reciverNames.Contains(nameYouMeet))
            return;

        reciverNames.Add(nameYouMeet);
        SavesManager.Profile.achievements.UpdateAchievement(Achievement.MeetDev, 1);
    }
    /// <summary>
    /// Applies one ship's appearance update. It normalizes the faction for this receiver, registers
    /// the sender's name, creates or updates its map marker, and then updates, spawns or removes
    /// the matching world ship.
    /// </summary>
    [PunRPC]
    void Shp(int LinkParam, int UniqueID, Vector3 coord, float rot, bool ONMAP, int MapIndex, float Poison, bool FireShip, float Blindness, bool Surrender,
    int FlagIndex, int FracIndex, int HerbIndex, int CaseColor, int HPmx_c, int HPmx_p, int HPmx_t, int dCase, int dPars, int dTeam,
    int DecoInx_Aura, int DecoInx_Bort, int DecoInx_Nose, int DecoInx_Path, int DecoInx_Watr, string NaME, bool AllayToAll)
    {

        // The faction as sent, kept for the flags, which show the sender's faction rather than the
        // adjusted one.
        int origFrac = FracIndex;

        // Factions of 500 and above pass through unchanged. Below that, up to three hundreds are
        // removed while the value is above 100, e.g. 305 becomes 205, then 105, then 5; 100 stays
        // 100.
        if (FracIndex < 500)
        {
            if (FracIndex > 100) FracIndex -= 100;
            if (FracIndex > 100) FracIndex -= 100;
            if (FracIndex > 100) FracIndex -= 100;
            // A different faction is shifted into the 100+ range unless the local ship is on layer
            // 11, the sender flagged itself ally-to-all, or the sender is a named player while
            // all-allies is on. For example, faction 5 against local faction 3 becomes 105.
            if (T_Core.MyShip.gameObject.layer != 11)
                if (FracIndex != T_Core.MyShip.FracIndex)
                {
                    if (!AllayToAll)
                    {
                        if (NaME.Length <= 1 || !SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly)
                        {
                            FracIndex += 100;
                        }
                    }
                }
        }

        // A name longer than one character marks a player ship; AI ships are sent with an empty
        // name.
        if (NaME.Length > 1)
        {
            bool AlreadyHere = false;
            for (int i = 1; i < PlayersNameList.Length; i++)
            {
                if (PlayersNameList[i] == NaME)
                {
                    AlreadyHere = true;
                    break;
                }
            }
            // A new name takes the first empty slot in 1..10. If all slots are full, it is not
            // stored but the list is still redrawn.
            if (!AlreadyHere)
            {
                for (int i = 1; i < PlayersNameList.Length; i++)
                {
                    if (PlayersNameList[i] == null || PlayersNameList[i] == string.Empty)
                    {
                        PlayersNameList[i] = NaME;
                        break;
                    }
                }
                RefreshPlayerList();
            }
        }

        // Map markers exist only for players on the same map index as this client.
        if (NaME.Length > 1 && MapIndex == SavesManager.Profile.map.currentMapNumber)
        {

            bool FND = false;
            for (int i = 0; i < Ship.MapShipsArray.Length; i++)
            {
                // The local ship's own ID never updates a marker here.
                if (T_Core.MyShip.UniqueID != UniqueID)
                {
                    MapShip MySh = Ship.MapShipsArray[i].GetComponent<MapShip>();
                    if (MySh.UniquieID == UniqueID)
                    {
                        FND = true;
                        MySh.Fraction = FracIndex;
                        MySh.transform.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(origFrac);
                        MySh.transform.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(origFrac);
                        MySh.OwnerOnMap = ONMAP;
                        break;
                    }
                }
            }
            // No marker yet: a new one is spawned at coord divided by SCALE_COORD and parented
            // next to the local map ship point.
            if (!FND && MapIndex == SavesManager.Profile.map.currentMapNumber)
            {
                GameObject Tmp = Instantiate(OtherShipOnMap_Prefab, coord / NewGlobalMap.SCALE_COORD, H_math.ZeroAngle) as GameObject;
                Tmp.transform.parent = NewGlobalMap.singletone.ShipPoint.parent;
                Tmp.transform.localRotation = H_math.ZeroAngle;

                // The array grows by one per new marker, so Ship.MapShipsArray stays the list
                // other handlers search.
                int Len = Ship.MapShipsArray.Length + 1;
                System.Array.Resize(ref Ship.MapShipsArray, Len);
                Ship.MapShipsArray[Len - 1] = Tmp;

                MapShip MySh = Tmp.GetComponent<MapShip>();
                MySh.UniquieID = UniqueID;
                MySh.Fraction = FracIndex;
                MySh.OwnerOnMap = ONMAP;
                // Set one below Fraction so the two differ when the marker first starts.
                MySh.WasFraction = FracIndex - 1;
                MySh.PlayerName.text = "\n\n\n" + NaME;
                MySh.transform.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(origFrac);
                MySh.transform.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(origFrac);
            }
        }

        // While the sender is on the global map, its world ship is removed instead (see the else
        // branch).
        if (ONMAP == false)
        {
            bool Exist = false;

            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
                {
                    Ship My = Ship.ShipsArray[i].GetComponent<Ship>();
                    if (My.UniqueID == UniqueID)
                    {
                        Exist = true;
                        if (MapIndex == SavesManager.Profile.map.currentMapNumber)
                        {
                            My.ESC_SURREND = Surrender;
                            My.PoisonTimer = Poison;
                            My.FireOnShip = FireShip;
                            My.BlindTimer = Blindness;
                            My.Max_HP_case.Set(HPmx_c);
                            My.Max_HP_parus.Set(HPmx_p);
                            My.Max_HP_team.Set(HPmx_t);
                            My.DefenceCase = dCase;
                            My.DefenceParus = dPars;
                            My.DefenceTeam = dTeam;
                            My.SetFlag(FlagIndex, false);


                            // The marker is rebuilt only when the faction changes, so these
                            // updates don't recreate it every tick.
                            int NowFrac = My.FracIndex;
                            if (NowFrac != FracIndex)
                            {
                                if (My.MyMarker != null)
                                    Destroy(My.MyMarker);

                                GameObject NewMarker = Instantiate(T_Core.MySelf.Marker) as GameObject;
                                My.MyMarker = NewMarker;
                                My.MyMarker.transform.SetParent(My.transform);
                                My.MyMarker.transform.localPosition = Vector3.zero;
                                // Below 100 means the sender was not shifted as a different
                                // faction, so the three marker images are recolored; otherwise
                                // marker child 6 is hidden.
                                if (FracIndex < 100)
                                {
                                    My.MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color32(85, 208, 255, 155);
                                    My.MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color32(13, 88, 176, 144);
                                    My.MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color32(68, 177, 255, 152);
                                }
                                else
                                {
                                    // Label lookup expects the marker prefab to have a Text
                                    // component on child 8.
                                    My.MyMarker.transform.GetChild(6).gameObject.SetActive(false);
                                }
                                if (My.MyMarker.transform.GetChild(8).GetComponent<UnityEngine.UI.Text>() != null)
                                    My.MyMarkerLabel = My.MyMarker.transform.GetChild(8).GetComponent<UnityEngine.UI.Text>();
                                My.SetFlag(FracIndex);
                            }

                            My.SetHerb(HerbIndex);
                            My.SetCaseColor(CaseColor);

                            My.SetDecor_Aura(DecoInx_Aura);
                            My.SetDecor_Bort(DecoInx_Bort);
                            My.SetDecor_Nose(DecoInx_Nose);
                            My.SetDecor_Patch(DecoInx_Path);
                            My.SetDecor_Water(DecoInx_Watr);


                            My.MultiplayerName = NaME;
                            // A named ship with a marker shows the player name on it and is no
                            // longer treated as AI here.
                            if (NaME.Length > 1)
                                if (My.MyMarker != null)
                                {
                                    My.MyMarkerLabel.gameObject.SetActive(true);
                                    My.MyMarkerLabel.text = NaME;
                                    My.is_AI = false;
                                }
                        }
                        else
                        {
                            // Same ID on another map: the world ship is destroyed.
                            Debug.Log("call destruction");
                            Destroy(My.gameObject);
                        }
                        break;
                    }
                }
            }

            // Spawning is allowed only within 1600 units of this ship in the shared frame; updates
            // of existing ships skip the check.
            bool TpNeed = true;
            if (Exist == false)
            {

                float dist = H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x, T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z), new Vector2(coord.x, coord.z));
                TpNeed = (dist>1600f);
            }
            // Only ships that are missing, close enough and on the same map are spawned.
            if ((TpNeed == false) && (Exist == false) && (MapIndex == SavesManager.Profile.map.currentMapNumber))
            {
                {


                    ShipParams LinkForParams = null;
                    // A non-negative LinkParam spawns from the player ship list by index. A
                    // negative one selects enemy ship parameters at index -LinkParam-1, e.g. -1
                    // gives 0 and -3 gives 2.
                    if ((LinkParam >= 0))
                    {
                        LinkForParams = null;
                    }
                    else
                    {
                        LinkForParams = ShipListLoader.SingletoneEnemy.ShipParams[(-LinkParam - 1)];
                    }

                    if (LinkForParams != null)
                    {
                        // For these monster types no new ship is spawned. Instead, an inactive
                        // ship with the same ID in a MicroEvent's ReqToKill list is activated and
                        // placed at the received position and heading, then the handler returns.
                        if ((LinkForParams.ID == "SYS_kraken") ||
                            (LinkForParams.ID == "SYS_kraken_small") ||
                            (LinkForParams.ID == "SYS_unicorn") ||
                            (LinkForParams.ID == "SYS_crab") ||
                            (LinkForParams.ID == "SYS_crab_small") ||
                            (LinkForParams.ID == "SYS_dragon"))
                        {
                            MicroEvent[] MACRO = FindObjectsOfType(typeof(MicroEvent)) as MicroEvent[];
                            foreach (MicroEvent ME in MACRO)
                            {
                                for (int i = 0; i < ME.ReqToKill.Length; i++)
                                {
                                    // Only inactive entries are moved, so an active monster is not
                                    // teleported by later updates.
                                    if ((ME.ReqToKill[i] != null) && (ME.ReqToKill[i].UniqueID == UniqueID) && (ME.ReqToKill[i].gameObject.activeSelf == false))
                                    {
                                        ME.ReqToKill[i].gameObject.SetActive(true);
                                        ME.ReqToKill[i].transform.position = coord - NewGlobalMap.OFFSET;
                                        Vector3 vr = ME.ReqToKill[i].transform.rotation.eulerAngles;
                                        vr.y = rot;
                                        ME.ReqToKill[i].transform.rotation = Quaternion.Euler(vr);
                                        Ship.RecalcShipList();
                                    }
                                }
                            }
                            // Returns even when no matching entry was found, so monsters are never
                            // spawned through InitShipAsPlayer.
                            return;
                        }

                    }


                    // Two InitShipAsPlayer overloads: one by list index, one by parameters that
                    // also takes the original faction.
                    if ((LinkForParams == null))
                    {
                        T_Core.MySelf.InitShipAsPlayer(LinkParam, UniqueID, FracIndex, -1, coord.x - NewGlobalMap.OFFSET.x, coord.z - NewGlobalMap.OFFSET.z, rot, false, false, 0.4f, false, null);
                    }
                    else
                    {
                        T_Core.MySelf.InitShipAsPlayer(LinkForParams, UniqueID, FracIndex, coord.x - NewGlobalMap.OFFSET.x, coord.z - NewGlobalMap.OFFSET.z, rot, false, false, 0.4f, false, false, origFrac);
                    }

                    // The spawned ship is read back from LastSpounedShip, set by the
                    // InitShipAsPlayer call just above.
                    Ship Enm = T_Core.LastSpounedShip;
                    Enm.ESC_SURREND = Surrender;
                    Enm.PoisonTimer = Poison;
                    Enm.FireOnShip = FireShip;
                    Enm.BlindTimer = Blindness;
                    Enm.MustBeHere = coord - NewGlobalMap.OFFSET;
                    Enm.SetFlag(FlagIndex,false);
                    Enm.SetFlag(FracIndex);
                    Enm.SetHerb(HerbIndex);
                    Enm.DefenceCase = dCase;
                    Enm.DefenceParus = dPars;
                    Enm.DefenceTeam = dTeam;

                    Enm.SetCaseColor(CaseColor);

                    Enm.SetDecor_Aura(DecoInx_Aura);
                    Enm.SetDecor_Bort(DecoInx_Bort);
                    Enm.SetDecor_Nose(DecoInx_Nose);
                    Enm.SetDecor_Patch(DecoInx_Path);
                    Enm.SetDecor_Water(DecoInx_Watr);


                    Enm.MultiplayerName = NaME;

                    // As with existing ships, a named ship with a marker is labeled and no longer
                    // treated as AI.
                    if (NaME.Length > 1)
                        if (Enm.MyMarker != null)
                        {
                            Enm.MyMarkerLabel.gameObject.SetActive(true);
                            Enm.MyMarkerLabel.text = NaME;
                            Enm.is_AI = false;
                        }
                }
            }
        }
        else
        {
            //Деструкция
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                // Every non-local ship with this ID is destroyed; the loop does not stop at the
                // first match.
                if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
                {
                    Ship My = Ship.ShipsArray[i].GetComponent<Ship>();
                    if (My.UniqueID == UniqueID)
                    {
                        Debug.Log("call destruction" + My.gameObject.name);
                        Destroy(My.gameObject);
                    }
                }
            }
        }
    }

    public void TournInfoMsg()
    {
        H_Message.ShowMessage("Tournament_Info", "Close");
    }
    /// <summary>
    /// Switches tournament mode on or off. Turning it on runs under a black screen: progress is
    /// saved, event visuals and fight bars are hidden, totem buffs cleared, and Photon
    /// disconnected. Turning it off restores the local ship, disconnects, and reloads the game.
    /// </summary>
    public void ToggleTournament()
    {
        ON_SpactatorBTN.SetActive(false);

        // Tournament mode turns off all-allies and hides its button, and shows the spectator
        // button instead.
        if (!H_Network.TournamentMode)
        {
            SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly = false;
            ON_allies.SetActive(false);
            ON_alliesBTN.SetActive(false);
            ON_Spactator.SetActive(false);
            ON_SpactatorBTN.SetActive(true);

            MAIN_List.SetActive(false);
            // The callback runs when the black screen is shown, so the world changes happen while
            // the screen is covered.
            H_Core.H_delegate Coroutine1 = new H_Core.H_delegate(() =>
            {
                // Saved before any tournament changes so the normal game state is preserved.
                H_Core.GLOBAL_SAVE(true, true, true, true);
                H_Network.TournamentMode = true;
                Tournament_V.SetActive(true);

                foreach (NewEvent NE in Events.Singletone.NewEventsList)
                {
                    if (NE.ENABLE.Get() == 1)
                    {
                        // Walks each enabled event from its current step to the end, hiding the
                        // visual components of later steps.
                        for (int i = NE.EXE.Get(); i < NE.SCR.Count; i++)
                        {
                            CommandTypes CURR = NE.SCR[i].type;
                            CommandTypes NEXT = CommandTypes.None;
                            // The next command is read only when at least two more commands follow
                            // the location check.
                            if ((CURR == CommandTypes.IfVisitLocationInOpenWorld) && (i + 2 < NE.SCR.Count))
                            {
                                NEXT = NE.SCR[i + 1].type;
                            }

                            // Towns, forts and location triggers followed by a map load keep their
                            // visuals; all other step visuals are hidden.
                            if ((NE.SCR[i].visualComponent != null) && (NEXT != CommandTypes.LoadMap) && (CURR != CommandTypes.Town) && (CURR != CommandTypes.Fort))
                            {
                                NE.SCR[i].visualComponent.SetActive(false);

                            }
                            // Visuals with five or more children also hide children 3 and 4, even
                            // when the visual itself was kept.
                            if ((NE.SCR[i].visualComponent != null) && ((NE.SCR[i].visualComponent.transform.childCount >= 5)))
                            {
                                NE.SCR[i].visualComponent.transform.GetChild(3).gameObject.SetActive(false);
                                NE.SCR[i].visualComponent.transform.GetChild(4).gameObject.SetActive(false);
                            }

                        }
                    }
                }

                // Any open fight bars among the three are closed, and their appear target is set
                // to -145.
                for (int i = 0; i < 3; i++)
                {
                    if (Events.Singletone.FightBAR[i].activeSelf)
                    {
                        Events.Singletone.FightBAR_appearTARG[i] = -145f;
                        Events.Singletone.FightBAR[i].SetActive(false);
                    }
                }

                MAIN_List.SetActive(true);
                // Disconnects so the next connection uses the tournament version key.
                if (PhotonNetwork.connected)
                {
                    PhotonNetwork.Disconnect();
                }
                // Clears every totem buff, then refreshes the buff display.
                for(int i = 0; i < SavesManager.Profile.totemBuffs.Length; i++)
                {
                    SavesManager.Profile.totemBuffs[i] = 0;
                }
                ConfigPanel.Singleton.RefreshBufs();
            });
            H_blackScreen.CallBlackScreen(Coroutine1);
        }
        else
        {
            // Leaving a tournament ends spectating and restores the local ship as active and
            // undefeated.
            TournamentSpectator = false;
            ON_Spactator.SetActive(false);
            T_Core.MyShip.gameObject.SetActive(true);
            T_Core.MyShip.DEFEATED = false;

            MAIN_List.SetActive(false);
            H_Network.TournamentMode = false;
            ON_alliesBTN.SetActive(true);
            Tournament_V.SetActive(false);
            ON_Spactator.SetActive(false);
            // Disconnects so the next connection drops the "t" suffix from the version key.
            if (PhotonNetwork.connected)
            {
                PhotonNetwork.Disconnect();
            }
            H_Core.STRICT_LOAD(false, false);
        }

    }

    /// <summary>
    /// Rebuilds the player list text from every slot, including the local name in slot 0.
    /// </summary>
    public void RefreshPlayerList()
    {
        players_name.text = string.Empty;
        for (int i = 0; i < PlayersNameList.Length; i++)
        {
            // Only names of three or more characters are shown.
            if (PlayersNameList[i] != null && PlayersNameList[i].Length > 2)
            {
                players_name.text += PlayersNameList[i] + "\n";
            }
        }
    }
    /// <summary>
    /// Static shortcut for gameplay code that must know whether this client is the Photon master
    /// client.
    /// </summary>
    static public bool IsMasterClient()
    {
        return PhotonNetwork.isMasterClient;
    }

    /// <summary>
    /// True after a random join, false after a named one; OnJoinedRoom uses it to decide whether to
    /// print the room name.
    /// </summary>
    bool inRandomRoom;

    /// <summary>
    /// Set on Enter key down when a message or result window is open; it blocks the chat toggle on
    /// the matching key up.
    /// </summary>
    bool WindowQuestWhenStartEnter = false;
}
