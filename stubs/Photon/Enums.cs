// Stand-in for PUN classic's enums and server settings: CloudRegionCode (classic values, stored as ints
// by the game), DisconnectCause, ClientState and ServerSettings (PhotonNetwork.PhotonServerSettings).

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, none = 4, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12 }

public enum DisconnectCause { }

public enum ClientState { PeerCreated, ConnectingToNameServer, ConnectedToMaster, JoinedLobby, Joined }

public class ServerSettings
{
    // A project that connects to the cloud has an AppID; this one stands for it.
    public string AppID = "local-room-service";
    public CloudRegionCode PreferredRegion = CloudRegionCode.none;
}
