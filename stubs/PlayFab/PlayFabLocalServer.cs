// Stand-in for the PlayFab service behind the client SDK (PlayFab.Internal): a plain in-process
// service. Accounts, user data, statistics, currency, inventory and friends are saved to
// playfab.json under Application.persistentDataPath after each change. Calls are answered on the
// next frame. The game's cloud script functions have a plain stand-in in
// PlayFabLocalServer.CloudScript.cs. The title's data ships with the game, under Resources.root:
//   PlayFab/TitleData.json: { "VirtualCurrencies": { code: starting balance }, "TitleData": { key: value } }
//   PlayFab/Catalog.json:   [ CatalogItem, ... ]
// A title data value or a CustomData that is not a JSON string is served as its compact JSON text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using UnityEngine;

namespace PlayFab.Internal
{
    using FriendInfo = PlayFab.ClientModels.FriendInfo; // PUN classic declares a global FriendInfo too

    public static partial class PlayFabLocalServer
    {
        /// <summary>
        /// TEST HOOK (host/tests only; no game code sets it): while true every call fails with
        /// PlayFabErrorCode.ConnectionError and HttpCode 0, as with a lost connection.
        /// EngineLoop.Reset sets it back to false.
        /// </summary>
        public static bool ConnectionLost;

        /// <summary>
        /// TEST HOOK (host/tests only): puts friendPlayFabId in playFabId's friends list with these
        /// tags ("Friend", "Requested", "Pending"), as the game's friend cloud script would.
        /// </summary>
        public static void SetFriendTags(string playFabId, string friendPlayFabId, params string[] tags)
        {
            Account acc = Find(playFabId) ?? throw new ArgumentException("No account " + playFabId);
            if (Find(friendPlayFabId) == null) throw new ArgumentException("No account " + friendPlayFabId);
            Friend f = acc.Friends.FirstOrDefault(x => x.PlayFabId == friendPlayFabId);
            if (f == null) acc.Friends.Add(f = new Friend { PlayFabId = friendPlayFabId });
            f.Tags = tags.ToList();
            Save();
        }

        /// <summary>
        /// TEST HOOK (host/tests only): puts an instance of the catalog item in playFabId's inventory
        /// with this custom data, as the game's purchase cloud script would.
        /// </summary>
        public static void GrantItem(string playFabId, string itemId, Dictionary<string, string> customData)
        {
            Account acc = Find(playFabId) ?? throw new ArgumentException("No account " + playFabId);
            Grant(acc, CatalogItem(itemId) ?? throw new ArgumentException("No catalog item " + itemId), customData);
            Save();
        }

        // ---------------------------------------------------------------- stored state

        class Store
        {
            public List<Account> Accounts = new List<Account>();
        }

        class Account
        {
            public string PlayFabId, Username, Password, Email, DisplayName, CustomId;
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, UserDataRecord> ReadOnlyData = new Dictionary<string, UserDataRecord>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public Dictionary<string, int> Currency = new Dictionary<string, int>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
            public List<Friend> Friends = new List<Friend>();
        }

        class Friend
        {
            public string PlayFabId;
            public List<string> Tags = new List<string>();
        }

        /// <summary>Resources/PlayFab/TitleData.json: starting currency balances and title data.</summary>
        class TitleFile
        {
            public Dictionary<string, int> VirtualCurrencies = new Dictionary<string, int>();
            public Dictionary<string, JToken> TitleData = new Dictionary<string, JToken>();
        }

        sealed class ServerError : Exception
        {
            public readonly PlayFabError Error;
            public ServerError(PlayFabError error) : base(error.ErrorMessage) { Error = error; }
        }

        static Store s_Store;
        static TitleFile s_Title;
        static JArray s_Catalog;
        static string s_SessionId;
        static readonly List<Action> s_Pending = new List<Action>();
        static readonly System.Random s_Random = new System.Random();

        static PlayFabLocalServer()
        {
            EngineLoop.OnFrame += Answer;
            EngineLoop.OnReset += () =>
            {
                s_Store = null;
                s_Title = null;
                s_Catalog = null;
                s_SessionId = null;
                s_Pending.Clear();
                ConnectionLost = false;
            };
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "playfab.json");

        static Store Data
        {
            get
            {
                if (s_Store == null)
                    s_Store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                return s_Store;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
        }

        static TitleFile Title
        {
            get
            {
                if (s_Title == null)
                {
                    string file = Path.Combine(Resources.root, "PlayFab", "TitleData.json");
                    s_Title = File.Exists(file) ? JsonConvert.DeserializeObject<TitleFile>(File.ReadAllText(file)) : new TitleFile();
                    if (!File.Exists(file)) Debug.LogWarning("PlayFab stand-in: no title data file at " + file);
                }
                return s_Title;
            }
        }

        static JArray Catalog
        {
            get
            {
                if (s_Catalog == null)
                {
                    string file = Path.Combine(Resources.root, "PlayFab", "Catalog.json");
                    s_Catalog = File.Exists(file) ? JArray.Parse(File.ReadAllText(file)) : new JArray();
                    if (!File.Exists(file)) Debug.LogWarning("PlayFab stand-in: no catalog file at " + file);
                }
                return s_Catalog;
            }
        }

        /// <summary>A string value is served as is; any other JSON value as its compact JSON text.</summary>
        static string Text(JToken token) => token == null || token.Type == JTokenType.Null ? null
            : token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);

        // ---------------------------------------------------------------- calls and answers

        internal static void Call<TResult>(string api, bool needsLogin, Func<TResult> handle, Action<TResult> resultCallback,
            Action<PlayFabError> errorCallback) where TResult : PlayFabResultCommon
        {
            s_Pending.Add(() =>
            {
                TResult result = null;
                PlayFabError error = null;
                if (ConnectionLost)
                    error = new PlayFabError { Error = PlayFabErrorCode.ConnectionError, HttpCode = 0, ErrorMessage = "Cannot resolve destination host" };
                else if (needsLogin && s_SessionId == null)
                    error = Error(PlayFabErrorCode.NotAuthenticated, "This API method does not allow anonymous callers.", 401);
                else
                {
                    try { result = handle(); }
                    catch (ServerError e) { error = e.Error; }
                    catch (Exception e)
                    {
                        EngineLoop.Report(e);
                        error = Error(PlayFabErrorCode.Unknown, "Internal server error: " + e.Message, 500);
                    }
                }
                try
                {
                    if (error != null)
                    {
                        error.ApiEndpoint = "/Client/" + api;
                        if (errorCallback != null) errorCallback(error);
                        else Debug.LogWarning("PlayFab error: " + error.GenerateErrorReport());
                    }
                    else
                    {
                        resultCallback?.Invoke(result);
                    }
                }
                catch (Exception e) { EngineLoop.Report(e); }
            });
        }

        static void Answer()
        {
            if (s_Pending.Count == 0) return;
            Action[] due = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (Action a in due) a();
        }

        static PlayFabError Error(PlayFabErrorCode code, string message, int httpCode = 400, Dictionary<string, List<string>> details = null)
        {
            return new PlayFabError { Error = code, ErrorMessage = message, HttpCode = httpCode, ErrorDetails = details };
        }

        static ServerError Fail(PlayFabErrorCode code, string message, int httpCode = 400) => new ServerError(Error(code, message, httpCode));

        /// <summary>Collects InvalidParams details; Check throws if any field was wrong.</summary>
        sealed class Params
        {
            readonly Dictionary<string, List<string>> m_Details = new Dictionary<string, List<string>>();

            public void Add(string field, string message)
            {
                if (!m_Details.TryGetValue(field, out List<string> list)) m_Details[field] = list = new List<string>();
                list.Add(message);
            }

            public void Required(string field, string value)
            {
                if (string.IsNullOrEmpty(value)) Add(field, "The " + field + " field is required.");
            }

            public void Length(string field, string value, int min, int max)
            {
                if (string.IsNullOrEmpty(value)) return;
                if (value.Length < min || value.Length > max) Add(field, field + " must be between " + min + " and " + max + " characters.");
            }

            public void Email(string value)
            {
                if (string.IsNullOrEmpty(value)) return;
                int at = value.IndexOf('@');
                if (at < 1 || value.IndexOf('.', at) < at + 2 || value.EndsWith(".") || value.Contains(" ")) Add("Email", "Email address is not valid.");
            }

            public void Check()
            {
                if (m_Details.Count > 0) throw new ServerError(Error(PlayFabErrorCode.InvalidParams, "Invalid input parameters", 400, m_Details));
            }
        }

        // ---------------------------------------------------------------- helpers

        static string NewId(int hexDigits)
        {
            byte[] bytes = new byte[hexDigits / 2];
            s_Random.NextBytes(bytes);
            return Convert.ToHexString(bytes);
        }

        static Account Find(string playFabId) => Data.Accounts.FirstOrDefault(a => a.PlayFabId == playFabId);

        static bool Same(string a, string b) => !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        static Account Me() => Find(s_SessionId) ?? throw Fail(PlayFabErrorCode.NotAuthenticated, "This API method does not allow anonymous callers.", 401);

        static Account Other(string playFabId) => Find(playFabId) ?? throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");

        static Account Create()
        {
            string id;
            do id = NewId(16); while (Find(id) != null);
            Account acc = new Account { PlayFabId = id };
            Data.Accounts.Add(acc);
            GrantFreeItems(acc);
            return acc;
        }

        static LoginResult LogIn(Account acc, GetPlayerCombinedInfoRequestParams info)
        {
            s_SessionId = acc.PlayFabId;
            // The result carries only PlayFabId and the requested payload; SessionTicket,
            // NewlyCreated and EntityToken stay unset in this stub, unlike the PlayFab service,
            // which returns a session ticket and flags a newly created account.
            LoginResult result = new LoginResult
            {
                PlayFabId = acc.PlayFabId,
                InfoResultPayload = Payload(acc, info),
            };
            Save();
            return result;
        }

        static GetPlayerCombinedInfoResultPayload Payload(Account acc, GetPlayerCombinedInfoRequestParams p)
        {
            if (p == null) return null;
            return new GetPlayerCombinedInfoResultPayload
            {
                AccountInfo = p.GetUserAccountInfo ? AccountInfo(acc) : null,
                UserData = p.GetUserData ? Records(acc.Data, p.UserDataKeys, true) : null,
                UserReadOnlyData = p.GetUserReadOnlyData ? Records(acc.ReadOnlyData, p.UserReadOnlyDataKeys, true) : null,
                PlayerStatistics = p.GetPlayerStatistics ? Statistics(acc, p.PlayerStatisticNames) : null,
                UserVirtualCurrency = p.GetUserVirtualCurrency ? Balances(acc) : null,
                UserInventory = p.GetUserInventory ? Inventory(acc) : null,
                TitleData = p.GetTitleData ? TitleData(p.TitleDataKeys) : null,
            };
        }

        /// <summary>
        /// Only PlayFabId, Username and the title display name are filled here, whereas the PlayFab
        /// service also returns fields such as Created and PrivateInfo with the email.
        /// </summary>
        static UserAccountInfo AccountInfo(Account acc) => new UserAccountInfo
        {
            PlayFabId = acc.PlayFabId,
            Username = acc.Username,
            TitleInfo = new UserTitleInfo { DisplayName = acc.DisplayName },
        };

        /// <summary>Without constraints the profile shows the display name only, as the title default.</summary>
        static PlayerProfileModel Profile(Account acc, PlayerProfileViewConstraints c)
        {
            // Only ShowDisplayName and ShowStatistics are honoured in this stub; PlayFab's other
            // Show flags, such as ShowCreated or ShowLastLogin, are ignored, and the fields they
            // would fill stay null.
            c = c ?? new PlayerProfileViewConstraints { ShowDisplayName = true };
            return new PlayerProfileModel
            {
                PlayerId = acc.PlayFabId,
                DisplayName = c.ShowDisplayName ? acc.DisplayName : null,
                Statistics = c.ShowStatistics ? acc.Statistics.Select(s => new StatisticModel { Name = s.Key, Value = s.Value }).ToList() : null,
            };
        }

        static Dictionary<string, UserDataRecord> Records(Dictionary<string, UserDataRecord> data, List<string> keys, bool includePrivate)
        {
            Dictionary<string, UserDataRecord> result = new Dictionary<string, UserDataRecord>();
            foreach (KeyValuePair<string, UserDataRecord> kv in data)
            {
                if (keys != null && keys.Count > 0 && !keys.Contains(kv.Key)) continue;
                if (!includePrivate && kv.Value.Permission != UserDataPermission.Public) continue;
                result[kv.Key] = new UserDataRecord { Value = kv.Value.Value, LastUpdated = kv.Value.LastUpdated, Permission = kv.Value.Permission };
            }
            return result;
        }

        static List<StatisticValue> Statistics(Account acc, List<string> names) => acc.Statistics
            .Where(s => names == null || names.Count == 0 || names.Contains(s.Key))
            .Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList();

        /// <summary>The title's currencies; a balance not yet held starts at the title's initial deposit.</summary>
        static Dictionary<string, int> Balances(Account acc)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            foreach (string code in Title.VirtualCurrencies.Keys) result[code] = Balance(acc, code);
            return result;
        }

        static int Balance(Account acc, string code)
        {
            if (code == null || !Title.VirtualCurrencies.TryGetValue(code, out int initial))
                throw Fail(PlayFabErrorCode.InvalidVirtualCurrency, "Virtual currency " + code + " not found");
            if (!acc.Currency.TryGetValue(code, out int balance)) acc.Currency[code] = balance = initial;
            return balance;
        }

        static List<ItemInstance> Inventory(Account acc) => acc.Inventory.Select(i => new ItemInstance
        {
            ItemId = i.ItemId,
            ItemInstanceId = i.ItemInstanceId,
            ItemClass = i.ItemClass,
            DisplayName = i.DisplayName,
            CustomData = i.CustomData == null ? null : new Dictionary<string, string>(i.CustomData),
        }).ToList();

        internal static Dictionary<string, string> TitleData(List<string> keys)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (KeyValuePair<string, JToken> kv in Title.TitleData)
                if (keys == null || keys.Count == 0 || keys.Contains(kv.Key)) result[kv.Key] = Text(kv.Value);
            return result;
        }

        // ---------------------------------------------------------------- login and account

        internal static LoginResult LoginWithPlayFab(LoginWithPlayFabRequest r)
        {
            Params p = new Params();
            p.Required("Username", r.Username);
            p.Required("Password", r.Password);
            p.Check();
            Account acc = Data.Accounts.FirstOrDefault(a => Same(a.Username, r.Username))
                ?? throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            if (acc.Password != r.Password) throw Fail(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password", 401);
            return LogIn(acc, r.InfoRequestParameters);
        }

        internal static LoginResult LoginWithCustomID(LoginWithCustomIDRequest r)
        {
            Params p = new Params();
            p.Required("CustomId", r.CustomId);
            p.Check();
            Account acc = Data.Accounts.FirstOrDefault(a => a.CustomId == r.CustomId);
            if (acc == null)
            {
                if (r.CreateAccount != true) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                acc = Create();
                acc.CustomId = r.CustomId;
            }
            return LogIn(acc, r.InfoRequestParameters);
        }

        internal static RegisterPlayFabUserResult RegisterPlayFabUser(RegisterPlayFabUserRequest r)
        {
            Params p = new Params();
            p.Required("Username", r.Username);
            p.Length("Username", r.Username, 3, 20);
            p.Required("Password", r.Password);
            p.Length("Password", r.Password, 6, 100);
            if (r.RequireBothUsernameAndEmail != false) p.Required("Email", r.Email);
            p.Email(r.Email);
            p.Length("DisplayName", r.DisplayName, 3, 25);
            p.Check();
            CheckAvailable(r.Username, r.Email, r.DisplayName, null);
            Account acc = Create();
            acc.Username = r.Username;
            acc.Password = r.Password;
            acc.Email = string.IsNullOrEmpty(r.Email) ? null : r.Email;
            acc.DisplayName = string.IsNullOrEmpty(r.DisplayName) ? null : r.DisplayName;
            LogIn(acc, null);
            // Only PlayFabId is returned in this stub, while PlayFab's RegisterPlayFabUserResult
            // also carries SessionTicket and Username.
            return new RegisterPlayFabUserResult { PlayFabId = acc.PlayFabId };
        }

        static void CheckAvailable(string username, string email, string displayName, Account self)
        {
            IEnumerable<Account> others = Data.Accounts.Where(a => a != self);
            if (others.Any(a => Same(a.Username, username))) throw Fail(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
            if (others.Any(a => Same(a.Email, email))) throw Fail(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
            if (others.Any(a => Same(a.DisplayName, displayName))) throw Fail(PlayFabErrorCode.NameNotAvailable, "Name not available");
        }

        internal static AddUsernamePasswordResult AddUsernamePassword(AddUsernamePasswordRequest r)
        {
            Account acc = Me();
            if (acc.Username != null) throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account already has a username and password");
            Params p = new Params();
            p.Required("Username", r.Username);
            p.Length("Username", r.Username, 3, 20);
            p.Required("Password", r.Password);
            p.Length("Password", r.Password, 6, 100);
            p.Required("Email", r.Email);
            p.Email(r.Email);
            p.Check();
            CheckAvailable(r.Username, r.Email, null, acc);
            acc.Username = r.Username;
            acc.Password = r.Password;
            acc.Email = r.Email;
            Save();
            return new AddUsernamePasswordResult { Username = acc.Username };
        }

        internal static UnlinkCustomIDResult UnlinkCustomID(UnlinkCustomIDRequest r)
        {
            Account acc = Me();
            if (acc.CustomId == null) throw Fail(PlayFabErrorCode.AccountNotLinked, "Account not linked");
            if (!string.IsNullOrEmpty(r.CustomId) && r.CustomId != acc.CustomId)
                throw Fail(PlayFabErrorCode.CustomIdNotLinked, "Custom ID not linked with this account");
            acc.CustomId = null;
            Save();
            return new UnlinkCustomIDResult();
        }

        internal static GetAccountInfoResult GetAccountInfo(GetAccountInfoRequest r)
        {
            Account acc;
            if (!string.IsNullOrEmpty(r.PlayFabId)) acc = Find(r.PlayFabId);
            else if (!string.IsNullOrEmpty(r.Username)) acc = Data.Accounts.FirstOrDefault(a => Same(a.Username, r.Username));
            else acc = Me();
            if (acc == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            return new GetAccountInfoResult { AccountInfo = AccountInfo(acc) };
        }

        internal static GetPlayerProfileResult GetPlayerProfile(GetPlayerProfileRequest r)
        {
            Account acc = string.IsNullOrEmpty(r.PlayFabId) ? Me() : Other(r.PlayFabId);
            return new GetPlayerProfileResult { PlayerProfile = Profile(acc, r.ProfileConstraints) };
        }

        // ---------------------------------------------------------------- user data

        internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest r)
        {
            Account acc = Me();
            DateTime now = DateTime.UtcNow;
            if (r.Data != null)
                foreach (KeyValuePair<string, string> kv in r.Data)
                {
                    if (kv.Value == null) acc.Data.Remove(kv.Key);
                    else acc.Data[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = now, Permission = r.Permission ?? UserDataPermission.Private };
                }
            if (r.KeysToRemove != null)
                foreach (string key in r.KeysToRemove) acc.Data.Remove(key);
            Save();
            return new UpdateUserDataResult();
        }

        // ---------------------------------------------------------------- statistics and leaderboard

        internal static UpdatePlayerStatisticsResult UpdatePlayerStatistics(UpdatePlayerStatisticsRequest r)
        {
            Account acc = Me();
            Params p = new Params();
            if (r.Statistics == null || r.Statistics.Count == 0) p.Add("Statistics", "The Statistics field is required.");
            else if (r.Statistics.Any(s => s == null || string.IsNullOrEmpty(s.StatisticName))) p.Add("StatisticName", "The StatisticName field is required.");
            p.Check();
            // The new value always overwrites the stored one in this stub, with no statistic
            // version and no aggregation method, unlike PlayFab, which applies the statistic's
            // configured aggregation.
            foreach (StatisticUpdate s in r.Statistics) acc.Statistics[s.StatisticName] = s.Value;
            Save();
            return new UpdatePlayerStatisticsResult();
        }

        internal static GetLeaderboardAroundPlayerResult GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest r)
        {
            Account me = Me();
            Params p = new Params();
            p.Required("StatisticName", r.StatisticName);
            p.Check();
            Account centre = string.IsNullOrEmpty(r.PlayFabId) ? me : Other(r.PlayFabId);
            int max = Mathf.Clamp(r.MaxResultsCount ?? 10, 1, 100);
            // Every account holding the statistic, highest first (ties keep the order of creation).
            List<Account> ranked = Data.Accounts.Where(a => a.Statistics.ContainsKey(r.StatisticName))
                .OrderByDescending(a => a.Statistics[r.StatisticName]).ToList();
            int at = ranked.IndexOf(centre);
            int start = at < 0 ? 0 : Math.Max(0, Math.Min(at - max / 2, ranked.Count - max));
            List<PlayerLeaderboardEntry> board = new List<PlayerLeaderboardEntry>();
            for (int i = start; i < ranked.Count && board.Count < max; i++)
                board.Add(new PlayerLeaderboardEntry
                {
                    PlayFabId = ranked[i].PlayFabId,
                    DisplayName = ranked[i].DisplayName,
                    StatValue = ranked[i].Statistics[r.StatisticName],
                    Position = i,
                });
            return new GetLeaderboardAroundPlayerResult { Leaderboard = board };
        }

        // ---------------------------------------------------------------- currency, inventory, catalog

        internal static ModifyUserVirtualCurrencyResult ModifyCurrency(string code, int amount, int sign)
        {
            Account acc = Me();
            if (amount <= 0)
                throw new ServerError(Error(PlayFabErrorCode.InvalidParams, "Invalid input parameters", 400,
                    new Dictionary<string, List<string>> { { "Amount", new List<string> { "The field Amount must be between 1 and 2147483647." } } }));
            int balance = Balance(acc, code);
            if (sign < 0 && amount > balance) throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
            long next = balance + (long)sign * amount;
            acc.Currency[code] = (int)Math.Min(int.MaxValue, next);
            Save();
            return new ModifyUserVirtualCurrencyResult
            {
                VirtualCurrency = code,
                Balance = acc.Currency[code],
            };
        }

        internal static GetUserInventoryResult GetUserInventory()
        {
            Account acc = Me();
            // Only the currency balances are returned; the Inventory list stays null in this stub,
            // unlike PlayFab, which returns the player's item instances.
            GetUserInventoryResult result = new GetUserInventoryResult { VirtualCurrency = Balances(acc) };
            Save();
            return result;
        }

        internal static GetCatalogItemsResult GetCatalogItems()
        {
            List<CatalogItem> items = new List<CatalogItem>();
            foreach (JToken token in Catalog)
            {
                JObject item = (JObject)token.DeepClone();
                if (item["CustomData"] != null) item["CustomData"] = Text(item["CustomData"]);
                items.Add(item.ToObject<CatalogItem>());
            }
            return new GetCatalogItemsResult { Catalog = items };
        }

        // ---------------------------------------------------------------- friends

        internal static AddFriendResult AddFriend(AddFriendRequest r)
        {
            Account me = Me();
            Account friend;
            if (!string.IsNullOrEmpty(r.FriendPlayFabId)) friend = Find(r.FriendPlayFabId);
            else if (!string.IsNullOrEmpty(r.FriendUsername)) friend = Data.Accounts.FirstOrDefault(a => Same(a.Username, r.FriendUsername));
            else
            {
                Params p = new Params();
                p.Add("FriendPlayFabId", "One of FriendPlayFabId or FriendUsername is required.");
                p.Check();
                friend = null;
            }
            if (friend == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
            if (friend == me)
            {
                Params p = new Params();
                p.Add("FriendPlayFabId", "Cannot add yourself as a friend.");
                p.Check();
            }
            if (me.Friends.Any(f => f.PlayFabId == friend.PlayFabId)) throw Fail(PlayFabErrorCode.UsersAlreadyFriends, "Users are already friends");
            me.Friends.Add(new Friend { PlayFabId = friend.PlayFabId });
            Save();
            return new AddFriendResult();
        }

        internal static GetFriendsListResult GetFriendsList(GetFriendsListRequest r)
        {
            List<FriendInfo> friends = new List<FriendInfo>();
            foreach (Friend f in Me().Friends)
            {
                Account acc = Find(f.PlayFabId);
                if (acc == null) continue;
                // Only FriendPlayFabId, Tags and an optional Profile are filled in this stub;
                // PlayFab's FriendInfo also carries fields such as Username and TitleDisplayName.
                friends.Add(new FriendInfo
                {
                    FriendPlayFabId = acc.PlayFabId,
                    Tags = f.Tags != null && f.Tags.Count > 0 ? new List<string>(f.Tags) : null,
                    Profile = r?.ProfileConstraints != null ? Profile(acc, r.ProfileConstraints) : null,
                });
            }
            return new GetFriendsListResult { Friends = friends };
        }

        // ---------------------------------------------------------------- Photon

        internal static GetPhotonAuthenticationTokenResult GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest r)
        {
            Me();
            Params p = new Params();
            p.Required("PhotonApplicationId", r.PhotonApplicationId);
            p.Check();
            // An empty result is returned; PhotonCustomAuthenticationToken is never set in this
            // stub, unlike PlayFab, which returns a token for Photon custom authentication.
            return new GetPhotonAuthenticationTokenResult();
        }
    }
}
