/// <summary>
/// How the connector logs in: a device id, a PlayFab username and password, or a new account.
/// </summary>
public enum LoginType
{
    None,
    LoginWithCustomID,
    LoginWithPlayFab,
    RegisterNewPlayer
}
