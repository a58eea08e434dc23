// Stand-in for the game's server functions, the title's PlayFab cloud script, which is not in the
// project and is not rebuilt: each function the game calls does the plainest thing that its name,
// its parameters and the caller's reading of the answer say, over the service's saved data, the
// catalog and the title data. FunctionResult is a JSON object in the shape the caller reads with
// JsonUtility; a refusal is its Error, by the numbers of the caller's own enum (PurchaseObject's
// for purchases, LootBoxItem's for crates); a failed script is the result's Error with a Message.
// Functions nothing calls answer as missing. A new account is granted the catalog's free items.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab.Internal
{
    public static partial class PlayFabLocalServer
    {
        static readonly Dictionary<string, Func<Account, JObject, JObject>> s_Functions = new Dictionary<string, Func<Account, JObject, JObject>>
        {
            { "PurchaseItem", PurchaseItem },
            { "PurchaseWeaponPart", PurchaseWeaponPart },
            { "SelectPart", SelectPart },
            { "PurchaseLootBox", PurchaseLootBox },
            { "OpenMatchCrate", OpenMatchCrate },
            { "UpdateMatchStatistics", UpdateMatchStatistics },
            { "SendFriendRequest", SendFriendRequest },
            { "AcceptFriendRequest", AcceptFriendRequest },
            { "RemoveFriend", RemoveFriend },
        };

        // PurchaseObject.ErrorType; LootBoxItem.ErrorType swaps the funds and level numbers.
        const int NotFound = 1, LowLevel = 2, LowFunds = 3, WrongParameter = 10, CrateLowFunds = 2;

        /// <summary>Thrown by a function: the script fails with this message.</summary>
        sealed class ScriptError : Exception
        {
            public ScriptError(string message) : base(message) { }
        }

        internal static ExecuteCloudScriptResult ExecuteCloudScript(ExecuteCloudScriptRequest r)
        {
            Account acc = Me();
            ExecuteCloudScriptResult result = new ExecuteCloudScriptResult();
            if (r.FunctionName == null || !s_Functions.TryGetValue(r.FunctionName, out Func<Account, JObject, JObject> function))
            {
                result.Error = new ScriptExecutionError { Message = "No function named " + r.FunctionName + " was found to execute" };
                return result;
            }
            try
            {
                result.FunctionResult = function(acc, r.FunctionParameter == null ? new JObject() : JObject.FromObject(r.FunctionParameter));
                Save();
            }
            catch (ScriptError e)
            {
                result.Error = new ScriptExecutionError { Message = e.Message };
            }
            return result;
        }

        static JObject Refusal(int error, string message) => new JObject { ["Error"] = error, ["ErrorMessage"] = message };

        static JToken CatalogItem(string itemId) => Catalog.FirstOrDefault(i => (string)i["ItemId"] == itemId);

        /// <summary>UserManager.GetLevelForExperience, the game's level of an XP total (a player's or a weapon's).</summary>
        static int Level(int xp) => Mathf.FloorToInt((1 + Mathf.Sqrt(xp / (float)125 + 1)) / 2f);

        /// <summary>The game's VirtualCurrency.CashToGold.</summary>
        static int CashToGold(int cash) => (int)(cash * 0.05f);

        static void Pay(Account acc, string currency, int price) => acc.Currency[currency] = Balance(acc, currency) - price;

        /// <summary>A weapon's instance holds what Weapon.InitializeParts reads: its XP, the part in each
        /// slot ("None", the tables' empty part) and, by part name, the part type of each part bought.</summary>
        static ItemInstance Grant(Account acc, JToken item, Dictionary<string, string> customData = null)
        {
            if (customData == null && (string)item["ItemClass"] == "Weapon")
                customData = new Dictionary<string, string> { { "WeaponXP", "0" }, { "Camo", "None" }, { "Grip", "None" }, { "Muzzle", "None" }, { "Sight", "None" } };
            ItemInstance instance = new ItemInstance { ItemId = (string)item["ItemId"], ItemInstanceId = NewId(16), ItemClass = (string)item["ItemClass"], DisplayName = (string)item["DisplayName"], CustomData = customData };
            acc.Inventory.Add(instance);
            return instance;
        }

        /// <summary>A new account owns the catalog items whose prices are all 0.</summary>
        static void GrantFreeItems(Account acc)
        {
            foreach (JToken item in Catalog)
                if (item["VirtualCurrencyPrices"] is JObject prices && prices.Properties().All(p => (int)p.Value == 0)) Grant(acc, item);
        }

        // ---------------------------------------------------------------- purchases

        /// <summary>weaponType (the catalog ItemClass), itemId, currency "CA" or "GO". The level check
        /// holds for cash only, as the weapon page offers gold below the required level.</summary>
        static JObject PurchaseItem(Account acc, JObject p)
        {
            JToken item = CatalogItem((string)p["itemId"]);
            if (item == null || (string)item["ItemClass"] != (string)p["weaponType"] || (int?)item["CustomData"]?["enabled"] == 0)
                return Refusal(NotFound, "Item not found");
            string currency = (string)p["currency"];
            if (currency != "CA" && currency != "GO") return Refusal(WrongParameter, "Wrong currency");
            int? cash = (int?)item["VirtualCurrencyPrices"]?["CA"];
            int? price = (int?)item["VirtualCurrencyPrices"]?[currency] ?? (currency == "GO" && cash != null ? CashToGold(cash.Value) : (int?)null);
            if (price == null) return Refusal(NotFound, "Item has no price in " + currency);
            if (currency == "CA" && Level(Stat(acc, "XP")) < ((int?)item["CustomData"]?["requiredUserLevel"] ?? 0)) return Refusal(LowLevel, "Level too low");
            if (Balance(acc, currency) < price) return Refusal(LowFunds, "Insufficient funds");
            Pay(acc, currency, price.Value);
            return new JObject { ["Error"] = 0, ["Result"] = JObject.FromObject(Grant(acc, item)), ["Balance"] = Balance(acc, currency) };
        }

        /// <summary>The part's weapon level and cash cost, from the title data that
        /// WeaponPartViewHolderManager.CreatePartTitleData writes; null when it names no such part.</summary>
        static JToken Part(string type, string name) => type == null ? null
            : Title.TitleData.GetValueOrDefault("WeaponPartTitleData")?[char.ToLower(type[0]) + type.Substring(1) + "Holder"]?["weaponViewParts"]?.FirstOrDefault(t => (string)t["Name"] == name);

        static ItemInstance Weapon(Account acc, string instanceId) => acc.Inventory.FirstOrDefault(i => i.ItemInstanceId == instanceId && i.ItemClass == "Weapon" && i.CustomData != null);

        /// <summary>WeaponPartType, itemId (the part), instanceId (the weapon), currency. Cash needs the
        /// weapon's level; gold costs CashToGold of the cash cost, as the part panel shows.</summary>
        static JObject PurchaseWeaponPart(Account acc, JObject p)
        {
            string type = (string)p["WeaponPartType"], name = (string)p["itemId"], currency = (string)p["currency"];
            ItemInstance weapon = Weapon(acc, (string)p["instanceId"]);
            JToken part = Part(type, name);
            if (weapon == null || part == null) return Refusal(NotFound, "Weapon or part not found");
            if (weapon.CustomData.ContainsKey(name) || (int)part["Cost"] == 0) return Refusal(WrongParameter, "Part already owned");
            if (currency != "CA" && currency != "GO") return Refusal(WrongParameter, "Wrong currency");
            int price = currency == "CA" ? (int)part["Cost"] : CashToGold((int)part["Cost"]);
            if (currency == "CA" && Level(int.Parse(weapon.CustomData["WeaponXP"])) < (int)part["WeaponLevel"]) return Refusal(LowLevel, "Weapon level too low");
            if (Balance(acc, currency) < price) return Refusal(LowFunds, "Insufficient funds");
            Pay(acc, currency, price);
            weapon.CustomData[name] = type;
            return new JObject { ["Error"] = 0, ["Result"] = JObject.FromObject(weapon), ["Balance"] = Balance(acc, currency) };
        }

        /// <summary>weaponPartType, partName, instanceId: fits an owned part (or a free one) in its slot.</summary>
        static JObject SelectPart(Account acc, JObject p)
        {
            string type = (string)p["weaponPartType"], name = (string)p["partName"];
            ItemInstance weapon = Weapon(acc, (string)p["instanceId"]);
            JToken part = Part(type, name);
            if (weapon == null || part == null || ((int)part["Cost"] > 0 && !weapon.CustomData.ContainsKey(name))) return Refusal(NotFound, "Part not owned");
            weapon.CustomData[type] = name;
            return new JObject { ["Error"] = 0, ["Result"] = JObject.FromObject(weapon) };
        }

        // ---------------------------------------------------------------- crates

        /// <summary>The gold that MainPage takes to open a match crate, its only price in the project.</summary>
        const int MatchCrateGold = 10;

        /// <summary>
        /// Four cards as LootPage reads them, each drawn at random from "CASH" and the enabled catalog
        /// characters the player does not own. The project holds no loot table: each card is worth a
        /// quarter of the crate's gold price in cash (20 cash to a gold, the inverse of CashToGold),
        /// as cash or as that many character points. Cash cards are credited.
        /// </summary>
        static JObject Loot(Account acc, int gold)
        {
            List<string> draw = new List<string> { "CASH" };
            draw.AddRange(Catalog.Where(i => (string)i["ItemClass"] == "Characters" && (int?)i["CustomData"]?["enabled"] != 0
                && !acc.Inventory.Any(o => o.ItemId == (string)i["ItemId"])).Select(i => (string)i["ItemId"]));
            int amount = gold * 20 / 4;
            JArray cards = new JArray();
            for (int n = 0; n < 4; n++)
            {
                string id = draw[s_Random.Next(draw.Count)];
                if (id == "CASH") acc.Currency["CA"] = Balance(acc, "CA") + amount;
                cards.Add(new JObject { ["ID"] = id, ["ItemInstanceId"] = "", ["Amount"] = amount });
            }
            return new JObject { ["Error"] = 0, ["Result"] = cards, ["Balance"] = new JObject { ["cash"] = Balance(acc, "CA"), ["gold"] = Balance(acc, "GO") } };
        }

        /// <summary>ceratetype, a UserManager.LootBox name; its gold price is IAPData's crateProductData.</summary>
        static JObject PurchaseLootBox(Account acc, JObject p)
        {
            string crate = (string)p["ceratetype"];
            int? price = crate == null ? null : (int?)Title.TitleData.GetValueOrDefault("IAPData")?["crateProductData"]?[crate]?["currentCost"];
            if (price == null) return Refusal(NotFound, "Crate not found");
            if (Balance(acc, "GO") < price) return Refusal(CrateLowFunds, "Insufficient funds");
            Pay(acc, "GO", price.Value);
            return Loot(acc, price.Value);
        }

        /// <summary>The player's match crates, the read-only MatchCrate data: { "crates": [ type, ... ] }.</summary>
        static List<string> Crates(Account acc) => acc.ReadOnlyData.TryGetValue("MatchCrate", out UserDataRecord record)
            ? JObject.Parse(record.Value)["crates"].ToObject<List<string>>() : new List<string>();

        static void SetCrates(Account acc, List<string> crates) => acc.ReadOnlyData["MatchCrate"] = new UserDataRecord
        {
            Value = new JObject { ["crates"] = JArray.FromObject(crates) }.ToString(Newtonsoft.Json.Formatting.None),
            LastUpdated = DateTime.UtcNow, Permission = UserDataPermission.Private,
        };

        /// <summary>instanceId: the type of a crate the player holds (UserManager keeps the type).</summary>
        static JObject OpenMatchCrate(Account acc, JObject p)
        {
            List<string> crates = Crates(acc);
            if (!crates.Remove((string)p["instanceId"])) return Refusal(NotFound, "Crate not found");
            SetCrates(acc, crates);
            return Loot(acc, MatchCrateGold);
        }

        // ---------------------------------------------------------------- match results

        static int Stat(Account acc, string name) => acc.Statistics.GetValueOrDefault(name);

        /// <summary>
        /// StatisticData (a PlayerMatchStatData as JSON), primaryInstanceId, secondaryInstanceId. The
        /// rewards are UserReward's, shipped as title data; where it gives a range, a lost match gets
        /// its x and a won one its y; the score is the match's assistScore, the only score it sends.
        /// A level gained pays levelUpCashReward; cashBonusCashReward names no event and is not paid.
        /// A WINNER crate for a win, else DEFAULT, while fewer than four are held.
        /// </summary>
        static JObject UpdateMatchStatistics(Account acc, JObject p)
        {
            JObject m = JObject.Parse((string)p["StatisticData"] ?? throw new ScriptError("No StatisticData"));
            JToken reward = Title.TitleData["UserReward"];
            bool won = (int)m["WinFlag"] == 1;
            int Range(string name) => (int)reward[name][won ? "y" : "x"];
            int kills = (int)m["killCount"], score = (int)m["assistScore"], level = Level(Stat(acc, "XP"));
            foreach (var (name, add) in new[] { ("KILLS", kills), ("DEATH", (int)m["deathCount"]), ("ASSIST", (int)m["assist"]),
                ("HEADSHOTS", (int)m["pHeadShotCount"] + (int)m["sHeadShotCount"]), ("GAMES", 1), ("XP", kills * Range("xpRewardPerKill") + score * (int)reward["xpPerScore"]) })
                acc.Statistics[name] = Stat(acc, name) + add;
            acc.Currency["CA"] = Balance(acc, "CA") + kills * (int)reward["cashPerKill"] + score * (int)reward["cashPerScore"] + Range("cashPerGame")
                + (Level(Stat(acc, "XP")) - level) * (int)reward["levelUpCashReward"];

            int WeaponXP(string instanceId, int weaponKills)
            {
                ItemInstance weapon = Weapon(acc, instanceId);
                if (weapon == null) return 0;
                weapon.CustomData["WeaponXP"] = (int.Parse(weapon.CustomData["WeaponXP"]) + weaponKills * (int)reward["weaponXpPerKill"]).ToString();
                return int.Parse(weapon.CustomData["WeaponXP"]);
            }
            int primaryXP = WeaponXP((string)p["primaryInstanceId"], (int)m["pKillCount"]), secondaryXP = WeaponXP((string)p["secondaryInstanceId"], (int)m["sKillCount"]);

            List<string> crates = Crates(acc);
            string crate = crates.Count < 4 ? (won ? "WINNER" : "DEFAULT") : "";
            if (crate != "") crates.Add(crate);
            SetCrates(acc, crates);
            return new JObject
            {
                ["Error"] = 0,
                ["Result"] = new JObject
                {
                    ["playerStatistics"] = JObject.FromObject(new GetPlayerStatisticsResult { Statistics = Statistics(acc, null) }),
                    ["primaryWeaponXP"] = primaryXP, ["secondaryWeaponXP"] = secondaryXP, ["CrateType"] = crate,
                },
                ["Balance"] = Balance(acc, "CA"),
            };
        }

        // ---------------------------------------------------------------- friends

        /// <summary>The friend's account and each side's entry for the other (null if none).</summary>
        static (Account other, Friend mine, Friend theirs) Friends(Account acc, JObject p)
        {
            Account other = Find((string)p["friendPlayfabId"]) ?? throw new ScriptError("User not found");
            if (other == acc) throw new ScriptError("You cannot be your own friend");
            return (other, acc.Friends.FirstOrDefault(f => f.PlayFabId == other.PlayFabId), other.Friends.FirstOrDefault(f => f.PlayFabId == acc.PlayFabId));
        }

        /// <summary>The sender's entry reads Pending, the receiver's Requested, as SocialManager sorts them.</summary>
        static JObject SendFriendRequest(Account acc, JObject p)
        {
            var (other, mine, theirs) = Friends(acc, p);
            if (mine != null || theirs != null) throw new ScriptError("This player is already in your friends list");
            acc.Friends.Add(new Friend { PlayFabId = other.PlayFabId, Tags = new List<string> { "Pending" } });
            other.Friends.Add(new Friend { PlayFabId = acc.PlayFabId, Tags = new List<string> { "Requested" } });
            return new JObject();
        }

        static JObject AcceptFriendRequest(Account acc, JObject p)
        {
            var (other, mine, theirs) = Friends(acc, p);
            if (mine == null || !mine.Tags.Contains("Requested")) throw new ScriptError("No friend request from this player");
            mine.Tags = new List<string> { "Friend" };
            if (theirs == null) other.Friends.Add(theirs = new Friend { PlayFabId = acc.PlayFabId });
            theirs.Tags = new List<string> { "Friend" };
            return new JObject();
        }

        /// <summary>Removes a friend, a request or a sent request from both lists.</summary>
        static JObject RemoveFriend(Account acc, JObject p)
        {
            var (other, mine, theirs) = Friends(acc, p);
            if (mine == null) throw new ScriptError("This player is not in your friends list");
            acc.Friends.Remove(mine);
            if (theirs != null) other.Friends.Remove(theirs);
            return new JObject();
        }
    }
}
