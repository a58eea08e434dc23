/*
 * A settings page with tabbed panels and an account tab. The account tab shows either the linking
 * form or the PlayFab account details, chosen by UserManager.playfabAccount. Open resets the
 * camera pose, fills the account labels once per instance and hides the 3D menu scene. Logout asks
 * for confirmation before calling RougeGameManager.Logout.
 */
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;

public class SettingsPage : Page
{

    public ChoiceSelector tabSelector;

    public List<GameObject> accountPanels;
    public List<GameObject> panels;

    bool hasInitializedAccountValues;

    [Header("Linking account")]
    public InputField emailInputBox;
    public InputField usernameInputBox;
    public InputField passwordInputBox;

    [Header("User account"), Space(5)]
    public TextMeshProUGUI playfabAccountText;
    public TextMeshProUGUI usernameText;

    public override void Initialize()
    {
        base.Initialize();
        OpenPanels(0);
    }

    public override void Open(int index = 0)
    {
        base.Open(index); 
        CharacterMenuViewer.GetInstance().SetCameraPosition();

        // The labels are filled only on the first Open with a PlayFab account; later opens keep
        // the same text.
        if (UserManager.GetInstance().playfabAccount && !hasInitializedAccountValues)
        {
            InitializeAccountValues();
        }

        OpenPanels(0);
        CharacterMenuViewer.GetInstance().EnableScene(false);
    }

    public override void close()
    {        
        base.close();
    }

    public void OpenPanels(int index)
    {
        for(int i = 0; i < panels.Count; i++)
        {
            // Only the panel at index stays active; an out-of-range index hides them all.
            panels[i].SetActive(i == index);
        }

        if(index == 0)
        {
            bool isPlayfabAccount = UserManager.GetInstance().playfabAccount;
            // accountPanels 0 is shown to non-PlayFab users and 1 to PlayFab users. AccountLinked
            // reruns this so the tab switches after linking.
            accountPanels[0].SetActive(!isPlayfabAccount);
            accountPanels[1].SetActive(isPlayfabAccount);
        }
    }

    public void clearPlayerPrefs()
    {
        // Deletes every saved PlayerPrefs key, not just the settings.
        PlayerPrefs.DeleteAll();
    }
    #region Linking_Account
    public void LinkAccount()
    {
    }

    public void AccountLinked()
    {
        PageManager.GetInstance().CloseMessageBox();
        OpenPanels(0);
    }
    #endregion

    public void Logout()
    {
        PageManager.GetInstance().OpenDialogBox("Are you sure you want to logout?", ()=>{
            RougeGameManager.GetInstance().Logout();
        },()=>{});
    }

    void InitializeAccountValues()
    {
        playfabAccountText.text = NetworkConnector.AccountInfo.PlayFabId;
        usernameText.text = UserManager.GetInstance().username;
        hasInitializedAccountValues = true;
    }

    
}
