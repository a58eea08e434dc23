using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The match results: StatsSceneControl with its three panels in order (waiting for the
    /// server's answer, the crate won with OpenMainStat, the stats with Double and TryContinue),
    /// the player's kills, deaths, assists, cash earned, level and XP bar with the level-up mark,
    /// each selected weapon's name, kills, level and XP bar, and the saving panel.
    /// </summary>
    static void StatsMenu()
    {
        GameObject canvas = Build.UI("Stats Canvas", null);
        StatsSceneControl control = Build.Add<StatsSceneControl>(canvas);
        Transform waiting = Build.UI("Waiting Panel", canvas.transform).transform;
        Build.Tmp(waiting, "Label", "Saving match results...");
        Transform crate = Build.UI("Crate Panel", canvas.transform).transform;
        Transform stats = Build.UI("Stats Panel", canvas.transform).transform;
        control.mainPanels = Build.List(waiting.gameObject, crate.gameObject, stats.gameObject);
        control.savingPanel = Build.UI("Saving Panel", canvas.transform).gameObject;

        control.crateImage = Build.Image(crate, "crateImage");
        control.allCrateIcon = Build.List(Build.Sprite("Crate_Default"), Build.Sprite("Crate_Winner"));
        Build.Button(crate, "OpenMainStat", control.OpenMainStat);

        control.killAmountText = Build.Tmp(stats, "killAmountText");
        control.deathAmountText = Build.Tmp(stats, "deathAmountText");
        control.assistAmountText = Build.Tmp(stats, "assistAmountText");
        control.xpAmountText = Build.Tmp(stats, "xpAmountText");
        control.levelAmountText = Build.Tmp(stats, "levelAmountText");
        control.xpSlider = Build.Slider(stats, "xpSlider");
        control.resourceEarnedText = Build.Tmp(stats, "resourceEarnedText");
        control.doubleButton = Build.Button(stats, "Double", control.Double).gameObject;
        control.leveledUpGO = Build.UI("Leveled Up", stats).gameObject;
        control.levelUpBonusText = Build.Tmp(control.leveledUpGO.transform, "levelUpBonusText");

        Transform primary = Build.UI("Primary Weapon", stats).transform;
        control.pWeaponName = Build.Tmp(primary, "pWeaponName");
        control.pKillAmountText = Build.Tmp(primary, "pKillAmountText");
        control.pXpAmountText = Build.Tmp(primary, "pXpAmountText");
        control.pLevelAmountText = Build.Tmp(primary, "pLevelAmountText");
        control.pWeaponXpSlider = Build.Slider(primary, "pWeaponXpSlider");

        Transform secondary = Build.UI("Secondary Weapon", stats).transform;
        control.sWeaponName = Build.Tmp(secondary, "sWeaponName");
        control.sKillAmountText = Build.Tmp(secondary, "sKillAmountText");
        control.sXpAmountText = Build.Tmp(secondary, "sXpAmountText");
        control.sLevelAmountText = Build.Tmp(secondary, "sLevelAmountText");
        control.sWeaponXpSlider = Build.Slider(secondary, "sWeaponXpSlider");

        Build.Button(stats, "TryContinue", control.TryContinue);
    }
}
