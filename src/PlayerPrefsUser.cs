using UnityEngine;

// for storing player's username, password locally
[System.Serializable]
public class PlayerPrefsUser
{
    public string username;
    /// <summary>
    /// Username and password as plain strings, for storing the login locally.
    /// </summary>
    public string password;
}
