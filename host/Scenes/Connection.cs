/*
 * Builds the login canvas and wires it to ConnectionSceneControl. It makes one hidden panel per
 * Panels name, each with an open/close motion, and stores them in control.panels. Each panel then
 * gets its buttons and input fields, picked by list index. Two hidden message boxes are added
 * last, and the control fills their text. The fixed indices 0 to 4 below rely on the list
 * following the enum's order.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The login screen: ConnectionSceneControl with its five panels in the order of its Panels enum,
    /// the login and register fields, the message and info boxes.
    /// </summary>
    static void ConnectionScene()
    {
        Transform canvas = Build.UI("ConnectionCanvas", null).transform;
        // The control lives on the canvas object itself, so every panel and box below is built as
        // its child.
        ConnectionSceneControl control = Build.Add<ConnectionSceneControl>(canvas.gameObject);

        List<GameObject> panels = new List<GameObject>();
        // GetNames returns the names sorted by their values, so panels[i] is the panel for the
        // i-th value; the int casts passed to ShowPanel below depend on that match.
        foreach (string name in System.Enum.GetNames(typeof(ConnectionSceneControl.Panels)))
        {
            GameObject panel = Build.UI(name, canvas, false);
            Build.Add<EMOpenCloseMotion>(panel);
            panels.Add(panel);
        }
        control.panels = panels;

        Transform start = panels[0].transform;
        Build.Button(start, "Connect", control.Connect);
        Build.Button(start, "PlayAsGuest", control.PlayAsGuest);

        Transform login = panels[1].transform;
        control.loginUsernameField = Build.Field(login, "loginUsernameField");
        control.loginPasswordField = Build.Field(login, "loginPasswordField");
        Build.Button(login, "ConnectWithUsername", control.ConnectWithUsername);
        // Switches from login to register; the register panel's ShowPanel button below does the
        // reverse.
        Build.Button(login, "ShowPanel", () => control.ShowPanel((int)ConnectionSceneControl.Panels.RegisterPanel));

        Transform register = panels[2].transform;
        control.registerUsernameField = Build.Field(register, "registerUsernameField");
        control.registerPasswordField = Build.Field(register, "registerPasswordField");
        Build.Button(register, "RegisterNewUser", control.RegisterNewUser);
        Build.Button(register, "ShowPanel", () => control.ShowPanel((int)ConnectionSceneControl.Panels.LoginPanel));

        Transform retry = panels[3].transform;
        Build.Button(retry, "Reconnect", control.Reconnect);
        Build.Button(retry, "RetryConnection", control.RetryConnection);

        // The fifth panel holds only the app store button.
        Build.Button(panels[4].transform, "OpenAppStore", control.OpenAppStore);

        // Both boxes are built hidden and kept out of control.panels, and each has its own close
        // button.
        control.messageBoxPanel = Build.UI("MessageBox", canvas, false);
        control.messageText = Build.Tmp(control.messageBoxPanel.transform, "messageText");
        Build.Button(control.messageBoxPanel.transform, "CloseMessageBox", control.CloseMessageBox);

        control.infoMessageBoxPanel = Build.UI("InfoMessageBox", canvas, false);
        control.infoMessage = Build.Tmp(control.infoMessageBoxPanel.transform, "infoMessage");
        Build.Button(control.infoMessageBoxPanel.transform, "CloseInfoMessageBox", control.CloseInfoMessageBox);
    }
}
