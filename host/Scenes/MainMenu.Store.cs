using EZCameraShake;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The store: a Select button on each tab (0 crates, 1 cash, 2 gold, the tabs the game's "go to
    /// store" boxes open), the crate cells (massive, epic, legendary: the UserManager.LootBox order
    /// BuyLootBox casts to) with their buy and stats buttons, the cash cells (cashCell[i] buys cash
    /// product i + 1), the gold cells (goldCell[i] is the store's product i) and the free gold button,
    /// the crate stats popup with its close button, and the sales banner on the canvas.
    /// </summary>
    static partial void StorePageContent(IAPPage page, Transform panel, MainMenuParts menu)
    {
        for (int i = 0; i < page.choiceSelector.allChoices.Count; i++)
        {
            int tab = i;
            Build.Button(page.choiceSelector.allChoices[i].transform, "Select", () => page.choiceSelector.Select(tab));
        }

        string[] crates = { "massive_box", "epic_box", "legendary_box" };
        string[] crateNames = { "Massive Crate", "Epic Crate", "Legendary Crate" };
        for (int i = 0; i < crates.Length; i++)
        {
            int crate = i;
            Transform cell = Build.UI(crates[i], page.panels[0].transform).transform;
            page.allCrateCells.Add(new IAPPage.CrateCell
            {
                crateID = crates[i],
                crateStats = crateNames[i] + "\n4 cards of cash or character points",
                cell = Cell(cell, crateNames[i]),
            });
            Build.Button(cell, "BuyLootBox", () => page.BuyLootBox(crate));
            Build.Button(cell, "ShowLootStat", () => page.ShowLootStat(crate));
        }

        foreach (IAPManager.CashProduct product in System.Enum.GetValues(typeof(IAPManager.CashProduct)))
        {
            int key = (int)product;
            Transform cell = Build.UI(product.ToString(), page.panels[1].transform).transform;
            page.cashCell.Add(Cell(cell));
            Build.Button(cell, "BuyCash", () => page.BuyCash(key));
        }

        foreach (IAPManager.StoreProduct product in System.Enum.GetValues(typeof(IAPManager.StoreProduct)))
        {
            int index = (int)product;
            Transform cell = Build.UI(product.ToString(), page.panels[2].transform).transform;
            page.goldCell.Add(Cell(cell));
            Build.Button(cell, "BuyGold", () => page.BuyGold(index));
        }
        Build.Button(page.panels[2].transform, "GetFreeGold", page.GetFreeGold);

        // The sales banner shows outside the store (Initialize and close show it, Open hides it).
        page.salesPanlGO.transform.SetParent(menu.canvas, false);
        Build.Add<EMOpenCloseMotion>(page.crateStatGO);
        Build.Button(page.crateStatGO.transform, "CloseLootStat", page.CloseLootStat);
    }

    /// <summary>A store cell: the cost, the value, and the old value shown during a sale.</summary>
    static IAPPage.IAPCell Cell(Transform cell, string value = "")
    {
        IAPPage.IAPCell c = new IAPPage.IAPCell
        {
            costLabel = Build.Text(cell, "costLabel"),
            valueLabel = Build.Tmp(cell, "valueLabel", value),
            oldValueHolderGO = Build.UI("Old Value", cell, false).gameObject,
        };
        c.oldValueLabel = Build.Text(c.oldValueHolderGO.transform, "oldValueLabel");
        return c;
    }

    /// <summary>
    /// The loot page: the opening panel and the card panel (allPanels, in LootPanels order; the card
    /// holder moves into the card panel), four cards, the crate (Loot_Box_FX, its mesh and the
    /// material per crate kind: massive or match default, epic or match winner, legendary) in the 3D
    /// view, the camera spot and the camera's shaker.
    /// </summary>
    static partial void LootPageContent(LootPage page, Transform panel, MainMenuParts menu)
    {
        page.selectorView = Build.UI("Selector View", panel, false).gameObject;
        page.allPanels = Build.List(Build.UI("Open Loot", page.selectorView.transform).gameObject, Build.UI("Loot Panel", page.selectorView.transform, false).gameObject);
        page.lootHolder.SetParent(page.allPanels[1].transform, false);
        for (int i = 1; i <= 4; i++) LootCard(page.lootHolder, "Card" + i);

        page.cameraTransformHolder = Build.Obj("Loot Camera Position", menu.view, new Vector3(0, 1.2f, -2.5f)).transform;
        page.shaker = Build.Add<CameraShaker>(menu.camera.gameObject);

        page.LootDisplayGO = Build.Obj("Loot Display", menu.view, false);
        GameObject box = Build.Obj("Loot Box", page.LootDisplayGO.transform, false);
        page.lootObject = Build.List(Build.Add<MeshRenderer>(box));
        page.lootMat = Build.List(Build.Material("Crate Massive"), Build.Material("Crate Epic"), Build.Material("Crate Legendary"));
        page.loot_Box_FX = Build.Add<Loot_Box_FX>(page.LootDisplayGO, fx =>
        {
            fx.boxGO = box;
            fx.boxAnimator = Build.Add<Animator>(box);
            fx.openEffects = Build.List(Build.Add<ParticleSystem>(Build.Obj("Open Effect", box.transform)));
        });
    }

    /// <summary>
    /// A loot card: its first child is the card itself (the Flip button, with the flip animator and
    /// the open motion), with the back and the front (cash, or the character with its points bar).
    /// </summary>
    static void LootCard(Transform holder, string name)
    {
        GameObject card = Build.UI(name, holder, false);
        Build.Add<LootCardComponent>(card, c =>
        {
            Button face = Build.Button(card.transform, "Flip", c.Flip, false);
            Build.Add<Animator>(face.gameObject);
            c.motion = Build.Add<EMOpenCloseMotion>(face.gameObject);
            c.flipTime = 0.3f;
            c.backGO = Build.Image(face.transform, "Back").gameObject;
            c.frontGO = Build.UI("Front", face.transform, false).gameObject;

            c.cashGO = Build.UI("Cash", c.frontGO.transform, false).gameObject;
            c.cashAmount = Build.Tmp(c.cashGO.transform, "cashAmount");

            c.characterGO = Build.UI("Character", c.frontGO.transform, false).gameObject;
            c.characterIconImage = Build.Image(c.characterGO.transform, "characterIconImage");
            c.characterName = Build.Tmp(c.characterGO.transform, "characterName");
            c.tagLabel = Build.Tmp(c.characterGO.transform, "tagLabel");
            c.characterAmount = Build.Tmp(c.characterGO.transform, "characterAmount");
            c.characterPointSlider = Build.Slider(c.characterGO.transform, "characterPointSlider", 1000);
            c.characterPointMinMax = Build.Tmp(c.characterGO.transform, "characterPointMinMax");
        });
    }
}
