using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The weapon page: the primary and secondary tabs (OpenPanel), the cash and gold labels, the
    /// six stat bars (StatsSlider, a percentage out of 100) with the name, level and XP bar, the
    /// loading mark, the four state buttons in the page's order (equipped mark, Select, TryBuy with
    /// the cash cost, TryBuy_Gold with the gold cost and required level), the holder of the model
    /// in the 3D view, the part slot list and the part options panel with its own four buttons
    /// (equipped mark, SelectPart, BuyPart_WithCash, BuyPart_WithGold).
    /// </summary>
    static partial void WeaponPageContent(WeaponSelectionPage page, Transform panel, MainMenuParts menu)
    {
        page.weaponHolder = Build.Obj("Weapon Holder", page.weaponDisplayGO.transform, new Vector3(0.8f, 1.2f, -2.2f)).transform;
        page.cashAmountText = Build.Tmp(panel, "cashAmountText");
        page.goldAmountText = Build.Tmp(panel, "goldAmountText");
        Build.Button(Build.UI("Primary", panel).transform, "OpenPanel", () => page.OpenPanel(1));
        Build.Button(Build.UI("Secondary", panel).transform, "OpenPanel", () => page.OpenPanel(0));

        Transform stats = Build.UI("Stats", panel).transform;
        page.weaponNameText = Build.Tmp(stats, "weaponNameText");
        page.weaponLevelText = Build.Tmp(stats, "weaponLevelText");
        page.weaponXPSlider = Build.Image(stats, "weaponXPSlider");
        page.powerStats = StatBar(stats, "Damage");
        page.recoilStats = StatBar(stats, "Recoil");
        page.rangeStats = StatBar(stats, "Range");
        page.fireSpeedStats = StatBar(stats, "Fire Rate");
        page.accuracyStats = StatBar(stats, "Accuracy");
        page.capacityStats = StatBar(stats, "Capacity");
        page.LoadingGo = Build.Tmp(panel, "Loading", "Loading...", false).gameObject;

        Button buy = Build.Button(panel, "TryBuy", page.TryBuy, false);
        page.weaponCostText = Build.Text(buy.transform, "weaponCostText");
        Button buyGold = Build.Button(panel, "TryBuy_Gold", page.TryBuy_Gold, false);
        page.weaponGoldCostText = Build.Text(buyGold.transform, "weaponGoldCostText");
        page.weaponLockText = Build.Tmp(buyGold.transform, "weaponLockText");
        page.buttons = StateButtons(panel, Build.Button(panel, "Select", page.Select, false), buy, buyGold);

        WeaponPartListComponent parts = page.weaponPartListComponent;
        parts.buttonPrefab = IconButtonTemplate(parts.transform);
        parts.parent = Build.UI("Content", parts.transform).transform;
        parts.bgImages = Build.List(Build.Image(parts.transform, "Background"));

        WeaponPartOptionComponent options = parts.partOption;
        options.panelGameObject = Build.UI("Panel", options.transform, false).gameObject;
        Transform optionPanel = options.panelGameObject.transform;
        options.buttonPrefab = IconButtonTemplate(optionPanel);
        options.parent = Build.UI("Content", optionPanel).transform;
        Button buyPart = Build.Button(optionPanel, "BuyPart_WithCash", options.BuyPart_WithCash, false);
        options.partCostText = Build.Tmp(buyPart.transform, "partCostText");
        Button buyPartGold = Build.Button(optionPanel, "BuyPart_WithGold", options.BuyPart_WithGold, false);
        options.partGoldCostText = Build.Tmp(buyPartGold.transform, "partGoldCostText");
        options.partLevelText = Build.Tmp(buyPartGold.transform, "partLevelText");
        options.buttons = StateButtons(optionPanel, Build.Button(optionPanel, "SelectPart", options.SelectPart, false), buyPart, buyPartGold);
    }

    static StatsSlider StatBar(Transform parent, string label)
    {
        GameObject bar = Build.UI(label, parent);
        Build.Tmp(bar.transform, "Label", label);
        return Build.Add<StatsSlider>(bar, s =>
        {
            s.maxValue = 100;
            s.valueImage = Build.Image(bar.transform, "Value");
            s.geaterValueImage = Build.Image(bar.transform, "Greater", false);
            s.lowerValueImage = Build.Image(bar.transform, "Lower", false);
        });
    }

    /// <summary>The equipped mark and the three buttons, hidden, each with its open/close motion.</summary>
    static List<GameObject> StateButtons(Transform parent, params Button[] actions)
    {
        GameObject equipped = Build.UI("Equipped", parent, false);
        Build.Tmp(equipped.transform, "Label", "Equipped");
        List<GameObject> buttons = Build.List(equipped);
        foreach (Button action in actions) buttons.Add(action.gameObject);
        foreach (GameObject button in buttons) Build.Add<EMOpenCloseMotion>(button);
        return buttons;
    }

    /// <summary>
    /// The weapon views, as the inspector's LoadTable and Pull buttons fill them (an entry per
    /// weapon of the tables, its model the Resources prefab "Weapons/ID", its default material and
    /// icon blank), and the part holders: per part type the entries the weapon tables name, each
    /// with its stat change, model or camo material, icon, weapon level and cost. The page sets a
    /// bar from one part at a time, so each type changes one stat of its own (a grip and a camo
    /// only the look), and "None" keeps that stat kind (the page shows it adding nothing).
    /// </summary>
    static partial void WeaponViews(WeaponViewManager weaponViews, WeaponPartViewHolderManager partViews)
    {
        weaponViews.weaponManager.LoadTable();
        weaponViews.Pull();
        foreach (WeaponViewer_Menu view in weaponViews.primaryWeaponView.Concat(weaponViews.secondaryWeaponView))
        {
            view.image = Build.Sprite(view.weaponID + " Icon");
            view.gameObjectName = Prefabs.WeaponPath(view.weaponID);
            view.defaultMaterialName = view.weaponID;
        }

        partViews.camoHolder = PartHolder(partViews.transform, WeaponPartType.Camo,
            Part("None", WeaponStatList.None, 0, 0, 0),
            Part("ACR-Silver", WeaponStatList.None, 0, 2, 1000), Part("ACR-Gold", WeaponStatList.None, 0, 5, 5000),
            Part("UZI-Silver", WeaponStatList.None, 0, 2, 1000), Part("UZI-Gold", WeaponStatList.None, 0, 5, 5000),
            Part("M4-Gold", WeaponStatList.None, 0, 5, 5000),
            Part("AK47-Silver", WeaponStatList.None, 0, 2, 1000), Part("AK47 Gold", WeaponStatList.None, 0, 5, 5000));
        partViews.muzzleHolder = PartHolder(partViews.transform, WeaponPartType.Muzzle,
            Part("None", WeaponStatList.Recoil, 0, 0, 0),
            Part("Compensator", WeaponStatList.Recoil, 0.1f, 1, 200), Part("Supressor", WeaponStatList.Recoil, 0.05f, 3, 800));
        partViews.sightHolder = PartHolder(partViews.transform, WeaponPartType.Sight,
            Part("None", WeaponStatList.Accuracy, 0, 0, 0),
            Part("Kobra", WeaponStatList.Accuracy, 0.05f, 1, 300), Part("Red Dot Sight", WeaponStatList.Accuracy, 0.1f, 2, 600));
        partViews.gripHolder = PartHolder(partViews.transform, WeaponPartType.Grip,
            Part("None", WeaponStatList.None, 0, 0, 0),
            Part("Vertical Fore Grip", WeaponStatList.None, 0, 1, 250));
    }

    static (string, WeaponStatList, float, int, int) Part(string name, WeaponStatList stat, float value, int weaponLevel, int cost)
        => (name, stat, value, weaponLevel, cost);

    static WeaponPartViewHolder PartHolder(Transform parent, WeaponPartType type, params (string name, WeaponStatList stat, float value, int weaponLevel, int cost)[] parts)
    {
        return Build.Add<WeaponPartViewHolder>(Build.Obj(type + " Parts", parent), h =>
        {
            h.weaponPartType = type;
            h.partIcon = Build.Sprite(type + " Icon");
            foreach (var p in parts)
            {
                // The holder's type on the entry and its view, as the FixType button sets it; a camo
                // has a material, the others a model.
                PartView view = new PartView { partType = type };
                switch (type)
                {
                    case WeaponPartType.Camo: view.camoName = p.name; break;
                    case WeaponPartType.Muzzle: view.muzzleName = p.name; break;
                    case WeaponPartType.Sight: view.sightName = p.name; break;
                    case WeaponPartType.Grip: view.gripName = p.name; break;
                }
                h.weaponViewParts.Add(new WeaponViewPart
                {
                    partType = type,
                    partView = view,
                    statsUpdater = new WeaponStat { statsToUpdate = p.stat, value = p.value },
                    material = type == WeaponPartType.Camo ? Build.Material(p.name) : null,
                    gameObject = type != WeaponPartType.Camo && p.name != "None" ? Prefabs.Load(Prefabs.PartPath(p.name)) : null,
                    icon = Build.Sprite(p.name + " Icon"),
                    WeaponLevel = p.weaponLevel,
                    Cost = p.cost,
                });
            }
        });
    }
}
