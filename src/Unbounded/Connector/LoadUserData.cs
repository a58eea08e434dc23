/*
 * Fetches the catalog, and inside that answer reads the title data and player data from
 * TryLogin.loginResult instead of requesting them again. The version check runs first, and a
 * rejected version stops before settings, catalog or player data are touched. The settings and
 * catalog are loaded and UserManager is initialised for every player. Then guests branch to
 * AuthenticatePhoton, and other players load their saved data and go to LoadLeaderBoard.
 */
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
namespace Unbounded.Connector
{
    /// <summary>
    /// Checks the game version against the title data, then hands the title data, the catalog and
    /// the player's data, statistics, currency, inventory and match crates to the managers that
    /// hold them. A guest gets the guest loadout instead of saved data.
    /// </summary>
    public class LoadUserData : NetworkConnectorInitialization_States
    {
        /// <summary>
        /// The match crates kept in the player's read-only data (MatchCrate).
        /// </summary>
        [System.Serializable]
        public class CrateUserData
        {
            /// <summary>
            /// Starts empty, so a player with no MatchCrate record still passes an empty list to
            /// UserManager.
            /// </summary>
            public List<string> crates = new List<string>();
        }

        public LoadUserData(NetworkConnector _connector) : base(_connector)
        {

        }

        public override void Enter()
        {

        }

        public override void Exit()
        {

        }

        public override void Update()
        {
            // Waiting comes first, so the callback below can reject an answer that arrives after
            // the attempt has ended.
            connector.EnterState(NetworkConnector.ConnectorInitializationState.Waiting);

            PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(),
                (result) =>
                {
                    if (connector.currentInitializationState != NetworkConnector.ConnectorInitializationState.Waiting)
                        return;

                    // TryLogin asked for these title-data keys and the player data in its login
                    // request, so only the catalog needs a request of its own.
                    GetPlayerCombinedInfoResultPayload payload = TryLogin.loginResult.InfoResultPayload;

                    GameVersions gameVersions = JsonUtility.FromJson<GameVersions>(payload.TitleData[GameTitleDataType.GameVersions]);
                    GameTitleData gameTitleData = JsonUtility.FromJson<GameTitleData>(payload.TitleData[GameTitleDataType.GameTitleData]);

                    // LoadGameTitleData gets the parsed title data and the accepted versions. A
                    // false result ends the attempt here.
                    if (!Singleton<RougeGameManager>.GetInstance().LoadGameTitleData(gameTitleData, gameVersions.correctGameVersions))
                    {
                        connector.EnterState(NetworkConnector.ConnectorInitializationState.ConnectorFail);
                        connector.InvalidVersion();
                        return;
                    }

                    Singleton<GameSettingsManager>.GetInstance().LoadSettings(JsonUtility.FromJson<GameSettingsListData>(payload.TitleData[GameTitleDataType.GameModeSettings]));

                    // The catalog is loaded before the guest branch, so guests get it too.
                    LoadCatalog(result.Catalog);

                    Singleton<UserManager>.GetInstance().InitiliazedLoad();

                    // Guests skip the saved data and the leaderboard and go straight to Photon
                    // authentication.
                    if (UserManager.isGuestAccount)
                    {
                        Singleton<WeaponManager>.GetInstance().SetAsGuest();
                        connector.EnterState(NetworkConnector.ConnectorInitializationState.AuthenticatePhoton);
                        return;
                    }

                    LoadPlayerData(payload);
                    connector.EnterState(NetworkConnector.ConnectorInitializationState.LoadLeaderBoard);
                },
                RequestFailed);
        }

        /// <summary>
        /// Sorts each catalog item by ItemClass: weapons go to WeaponManager and characters to
        /// CharacterManager. Items of any other class are passed over.
        /// </summary>
        private void LoadCatalog(List<CatalogItem> catalog)
        {
            for (int i = 0; i < catalog.Count; i++)
            {
                if (catalog[i].ItemClass == CatalogItemClass.Weapon)
                {
                    Singleton<WeaponManager>.GetInstance().AddCatalogWeapon(catalog[i]);
                }
                else if (catalog[i].ItemClass == CatalogItemClass.Characters)
                {
                    Singleton<CharacterManager>.GetInstance().AddCatalogCharacter(catalog[i]);
                }
            }
        }

        /// <summary>
        /// Each saved selection falls back to the NewUserData value when its key is absent. For
        /// example, a player with no PrimaryWeapon record loads
        /// newUserData.SelectedPrimaryWeaponID. The bool passed to WeaponManager is true with the
        /// primary key and false with the secondary one.
        /// </summary>
        private void LoadPlayerData(GetPlayerCombinedInfoResultPayload payload)
        {
            // A new player has no saved selection yet and starts with the NewUserData loadout.
            NewUserData newUserData = new NewUserData();

            Singleton<WeaponManager>.GetInstance().LoadUserSaveData(GetUserData(payload.UserData, userDataType.PrimaryWeapon, newUserData.SelectedPrimaryWeaponID), true);
            Singleton<WeaponManager>.GetInstance().LoadUserSaveData(GetUserData(payload.UserData, userDataType.SecondaryWeapon, newUserData.SelectedSecondaryWeaponID), false);
            Singleton<CharacterManager>.GetInstance().LoadUserSaveData(GetUserData(payload.UserData, userDataType.Character, newUserData.SelectedCharacterID));

            // Inventory items are split by ItemClass the same way as catalog items. Any other
            // class is not loaded.
            for (int i = 0; i < payload.UserInventory.Count; i++)
            {
                ItemInstance item = payload.UserInventory[i];
                if (item.ItemClass == CatalogItemClass.Weapon)
                {
                    Singleton<WeaponManager>.GetInstance().LoadUserWeaponInventory(item);
                }
                else if (item.ItemClass == CatalogItemClass.Characters)
                {
                    Singleton<CharacterManager>.GetInstance().LoadUserCharacterInventory(item);
                }
            }

            Singleton<UserManager>.GetInstance().HandleStatLoad(new GetPlayerStatisticsResult() { Statistics = payload.PlayerStatistics });
            // Gold and Cash are read by key with no fallback, unlike the user data above.
            Singleton<UserManager>.GetInstance().updateGold(payload.UserVirtualCurrency[VirtualCurrency.Gold]);
            Singleton<UserManager>.GetInstance().updateCash(payload.UserVirtualCurrency[VirtualCurrency.Cash]);

            CrateUserData crateData = new CrateUserData();
            // The crate list is read from the read-only data, not the player-editable data. It is
            // parsed from JSON only when the record exists.
            if (payload.UserReadOnlyData.ContainsKey(userDataType.ReadOnly_MatchCrate))
            {
                crateData = JsonUtility.FromJson<CrateUserData>(payload.UserReadOnlyData[userDataType.ReadOnly_MatchCrate].Value);
            }
            Singleton<UserManager>.GetInstance().HandleMatchCrateData(crateData);
        }

        /// <summary>
        /// Returns the record's Value when the key is present, otherwise defaultValue. For example,
        /// with no "Character" entry, the caller's default character id comes back.
        /// </summary>
        private string GetUserData(Dictionary<string, UserDataRecord> data, string key, string defaultValue)
        {
            return data.ContainsKey(key) ? data[key].Value : defaultValue;
        }
    }
}
