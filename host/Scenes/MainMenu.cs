/*
 * Builds the main menu's object tree in code. It makes a 3D view (camera, CharacterMenuViewer,
 * virtual camera) and a canvas carrying MainMenuPageManager, its pages, the overlay boxes and the
 * footer tabs. MainMenu fills one MainMenuParts before any page builder runs, and every builder
 * reads the shared canvas, footer, view, camera and viewer from it. Page<T> gives each page the
 * same shape: a holder named by its key, with a "Panel" child wired as pageParent. Changer ties
 * buttons to MainMenuPageChanger.Change. MenuManagers separately puts the character, weapon and
 * part view managers on a managers object and fills their entries.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>What the page builders share: the canvas, the footer with the tabs and the menu's 3D
    /// view (its camera and CharacterMenuViewer).</summary>
    public class MainMenuParts
    {
        /// <summary>
        /// All five fields are set in MainMenu before the first page builder (MainPage) is called,
        /// so any builder can read any of them, including footer.
        /// </summary>
        public Transform canvas;
        public GameObject footer;
        public Transform view;
        public Camera camera;
        public CharacterMenuViewer viewer;
    }

    /// <summary>
    /// The main menu: the 3D view with CharacterMenuViewer, and the canvas with MainMenuPageManager,
    /// its pages under the page holder (each named with the key its code opens it by), the screen
    /// fade, the message, dialog and purchase boxes, and the footer's tabs (MainMenuPageChanger).
    /// </summary>
    static void MainMenu()
    {
        MainMenuParts menu = new MainMenuParts();
        // The view comes first, so CharacterMenuViewer.Start finds the camera before the page
        // manager's Start opens the home page.
        menu.view = Build.Obj("Menu Scene").transform;
        // Starts at the same point as "Home Camera Position" below, so the camera's first frame
        // matches the home framing.
        GameObject cameraGO = Build.Obj("Main Camera", menu.view, new Vector3(0, 1.4f, -3.5f));
        // The MainCamera tag is what makes Unity return this camera from Camera.main.
        cameraGO.tag = "MainCamera";
        menu.camera = Build.Add<Camera>(cameraGO, c => c.fieldOfView = 60);
        menu.viewer = Build.Add<CharacterMenuViewer>(menu.view.gameObject, v =>
        {
            v.menuController = new RuntimeAnimatorController { name = "MenuController" };
            v.characterHolder = Build.Obj("Character Holder", menu.view).transform;
            v.animations = Build.List("Idle", "Idle_Look");
            // Index 0 is the home framing. Index 1 looks from x 0.8, the same x as CharacterPage's
            // "Selector Character Holder".
            v.cameraPositionTransforms = new[]
            {
                Build.Obj("Home Camera Position", menu.view, new Vector3(0, 1.4f, -3.5f)).transform,
                Build.Obj("Selector Camera Position", menu.view, new Vector3(0.8f, 1.2f, -3f)).transform,
            };
            v.cameraTransform = cameraGO.transform;
            // The virtual camera sits on its own child of the view, apart from the real camera
            // object.
            v.cinemachineVirtual = Build.Add<CinemachineVirtualCamera>(Build.Obj("CM vcam", menu.view));
        });

        menu.canvas = Build.UI("MainMenuCanvas", null).transform;
        MainMenuPageManager manager = Build.Add<MainMenuPageManager>(menu.canvas.gameObject, m => m.useStack = true);
        // Page<T> parents each page under pageHolder, so this must be set before any page is built
        // below.
        manager.pageHolder = Build.UI("Pages", menu.canvas).transform;
        // Built before the pages because BattlePage and LootPage keep a reference to the footer
        // object.
        menu.footer = Footer(menu.canvas);

        // The home and character pages get their full builders in this file. The pages below first
        // get the fields their components need, and then their own area's builder.
        MainPage(Page<MainPage>(manager.pageHolder, MainMenuPageManager.MainMenuPage, out Transform home), home, menu);
        SettingsPage settings = Page<SettingsPage>(manager.pageHolder, MainMenuPageManager.SettingsPage, out Transform settingsPanel);
        CharacterPage(Page<CharacterSelectionPage>(manager.pageHolder, MainMenuPageManager.CharacterPage, out Transform characters), characters, menu);
        WeaponSelectionPage weapons = Page<WeaponSelectionPage>(manager.pageHolder, MainMenuPageManager.PrimaryWeaponPage, out Transform weaponPanel);
        BattlePage battle = Page<BattlePage>(manager.pageHolder, MainMenuPageManager.BattlePage, out Transform battlePanel);
        SocialPage social = Page<SocialPage>(manager.pageHolder, MainMenuPageManager.Social_Page, out Transform socialPanel);
        IAPPage store = Page<IAPPage>(manager.pageHolder, MainMenuPageManager.IAP_Page, out Transform storePanel);
        LootPage loot = Page<LootPage>(manager.pageHolder, MainMenuPageManager.Loot_Page, out Transform lootPanel);

        // The other areas' pages: the blank each needs to register and open, then its area's
        // builder (a file of its own) fills it.
        settings.accountPanels = Build.List(Build.UI("Guest Account", settingsPanel).gameObject, Build.UI("PlayFab Account", settingsPanel).gameObject);
        // Index 1 is "PlayFab Account" from the list above, so both texts sit on that panel and
        // the guest panel gets no text here.
        settings.playfabAccountText = Build.Tmp(settings.accountPanels[1].transform, "playfabAccountText");
        settings.usernameText = Build.Tmp(settings.accountPanels[1].transform, "usernameText");
        SettingsPageContent(settings, settingsPanel, menu);

        // The selector UI lives on the canvas, but the weapon display object is in the 3D view
        // next to the character.
        weapons.selectorView = Build.UI("Selector View", weaponPanel).gameObject;
        weapons.weaponDisplayGO = Build.Obj("Weapon Display", menu.view);
        GameObject weaponList = Build.UI("Weapon List", weapons.selectorView.transform);
        weapons.weaponListComponent = Build.Add<WeaponListComponent>(weaponList, l =>
        {
            // The template row is a child of the list object, while parent is its separate
            // "Content" child. The template is a sibling of Content, not inside it.
            l.buttonPrefab = IconButtonTemplate(weaponList.transform);
            l.parent = Build.UI("Content", weaponList.transform).transform;
        });
        // The part options component sits on a sibling object under the selector view and is
        // reached through the part list's partOption field.
        weapons.weaponPartListComponent = Build.Add<WeaponPartListComponent>(Build.UI("Part List", weapons.selectorView.transform).gameObject,
            l => l.partOption = Build.Add<WeaponPartOptionComponent>(Build.UI("Part Options", weapons.selectorView.transform).gameObject));
        WeaponPageContent(weapons, weaponPanel, menu);

        // Battle and loot pages share the one footer object built above, not copies of it.
        battle.footerObject = menu.footer;
        battle.modeSelector = Build.Add<ChoiceSelector>(Build.UI("Modes", battlePanel).gameObject);
        battle.dropdown = Build.Add<Dropdown>(Build.UI("Region", battlePanel).gameObject);
        BattlePageContent(battle, battlePanel, menu);

        social.friendListComponent = Build.Add<FriendListComponent>(Build.UI("Friend List", socialPanel).gameObject);
        social.friendRequestListComponent = Build.Add<FriendRequestListComponent>(Build.UI("Request List", socialPanel).gameObject);
        SocialPageContent(social, socialPanel, menu);

        store.choiceSelector = Build.Add<ChoiceSelector>(Build.UI("Store Tabs", storePanel).gameObject);
        // Each pass adds one choice image and one panel, so choice i and panels[i] match: Crates
        // 0, Cash 1, Gold 2.
        foreach (string tab in new[] { "Crates", "Cash", "Gold" })
        {
            store.choiceSelector.allChoices.Add(Build.Image(store.choiceSelector.transform, tab));
            store.panels.Add(Build.UI(tab + " Panel", storePanel).gameObject);
        }
        store.salesPanlGO = Build.UI("Sales", storePanel).gameObject;
        store.salesText = Build.Tmp(store.salesPanlGO.transform, "salesText");
        store.crateStatGO = Build.UI("Crate Stats", storePanel).gameObject;
        store.crateStatText = Build.Tmp(store.crateStatGO.transform, "crateStatText");
        StorePageContent(store, storePanel, menu);

        loot.footerObject = menu.footer;
        loot.mainCamera = menu.camera;
        loot.lootHolder = Build.UI("Loot Cards", lootPanel).transform;
        LootPageContent(loot, lootPanel, menu);

        // Unity UI draws later siblings over earlier ones. The fade, made after Pages and Footer,
        // covers them; the three boxes made after it draw above the fade.
        manager.screenFadeComponent = Build.Add<ScreenFadeComponent>(Build.UI("Screen Fade", menu.canvas).gameObject, f => f.animator = Build.Add<Animator>(f.gameObject));

        // Built under the canvas rather than pageHolder, with a literal name instead of a manager
        // key. The manager reaches it only through the MessageBoxPage field set below.
        MessageBoxPage message = Page<MessageBoxPage>(menu.canvas, "Message Box", out Transform box);
        message.isSubPage = true;
        message.messageText = Build.Tmp(box, "messageText");
        // The Okay button's object is kept so the page can show or hide it apart from the waiting
        // and warning marks.
        message.okayButtonGO = Build.Button(box, "Okay", message.Okay).gameObject;
        message.waitingGO = Build.Tmp(box, "Waiting", "...").gameObject;
        message.warningGO = Build.Image(box, "Warning").gameObject;
        manager.MessageBoxPage = message;

        DialogBoxPage dialog = Page<DialogBoxPage>(menu.canvas, "Dialog Box", out box);
        dialog.isSubPage = true;
        dialog.messageText = Build.Tmp(box, "messageText");
        dialog.warningGO = Build.Image(box, "Warning").gameObject;
        // Yes and No are wired to the dialog's handlers but not stored, so the dialog cannot
        // toggle them individually.
        Build.Button(box, "Yes", dialog.Yes);
        Build.Button(box, "No", dialog.No);
        manager.dialogBoxPage = dialog;

        PurchaseBoxPage purchase = Page<PurchaseBoxPage>(menu.canvas, "Purchase Box", out box);
        purchase.isSubPage = true;
        purchase.messageText = Build.Tmp(box, "messageText");
        // The cost text and both currency icons are children of this holder, so hiding
        // costHolderGO hides all three together.
        purchase.costHolderGO = Build.UI("Cost", box).gameObject;
        purchase.costText = Build.Tmp(purchase.costHolderGO.transform, "costText");
        purchase.cashIconGO = Build.Image(purchase.costHolderGO.transform, "Cash").gameObject;
        purchase.goldIconGO = Build.Image(purchase.costHolderGO.transform, "Gold").gameObject;
        purchase.warningGO = Build.Image(box, "Warning").gameObject;
        Build.Button(box, "Yes", purchase.Yes);
        Build.Button(box, "No", purchase.No);
        manager.purchaseBoxPage = purchase;
    }

    /// <summary>A page: its object carries the name it is opened by, its content sits in a child
    /// panel (pageParent) that opening shows.</summary>
    static T Page<T>(Transform parent, string name, out Transform panel) where T : Page
    {
        GameObject go = Build.UI(name, parent);
        GameObject content = Build.UI("Panel", go.transform);
        panel = content.transform;
        // pageParent is set inside the Add callback, so the content panel is linked as soon as the
        // component exists. Callers fill that panel through the out parameter.
        return Build.Add<T>(go, p => p.pageParent = content);
    }

    /// <summary>
    /// The footer: a background, a tab that only shows a message, and the tabs (a ChoiceSelector,
    /// the footer's third child, whose choice 5 is the store, as LootPage reads it). Each tab's
    /// button highlights its choice and opens its page.
    /// </summary>
    static GameObject Footer(Transform canvas)
    {
        GameObject footer = Build.UI("Footer", canvas);
        Build.Image(footer.transform, "Background");
        // A changer whose target is the home page, with a message set. Its "Change" button is
        // built as a child of the Events object.
        Changer(Build.UI("Events", footer.transform).transform, MainMenuPageManager.Pages.MainMenuPage, c => c.message = "Events are coming soon!");

        ChoiceSelector tabs = Build.Add<ChoiceSelector>(Build.UI("Tabs", footer.transform).gameObject);
        // Only Weapons carries index 1; the other tabs pass 0. That value goes to the changer's
        // index, and the sound type picks the tab's click sound.
        var all = new (string name, MainMenuPageManager.Pages page, int index, UISoundFx.TabButtonSoundType sound)[]
        {
            ("Home", MainMenuPageManager.Pages.MainMenuPage, 0, UISoundFx.TabButtonSoundType.Default),
            ("Characters", MainMenuPageManager.Pages.CharacterPage, 0, UISoundFx.TabButtonSoundType.Character),
            ("Weapons", MainMenuPageManager.Pages.PrimaryWeaponPage, 1, UISoundFx.TabButtonSoundType.Weapon),
            ("Battle", MainMenuPageManager.Pages.BattlePage, 0, UISoundFx.TabButtonSoundType.Default),
            ("Social", MainMenuPageManager.Pages.SocialPage, 0, UISoundFx.TabButtonSoundType.Default),
            ("Store", MainMenuPageManager.Pages.IAP_Page, 0, UISoundFx.TabButtonSoundType.Default),
        };
        for (int i = 0; i < all.Length; i++)
        {
            // The for variable is shared by every iteration. Without this copy, each lambda would
            // read i after the loop ends (6), and all[6] would throw IndexOutOfRangeException.
            int choice = i;
            // The tab's image is its selectable choice, and the button is its child, so choice i
            // of tabs is tab i of this table.
            Image highlight = Build.Image(tabs.transform, all[i].name);
            tabs.allChoices.Add(highlight);
            // The highlight listener is added here, before Changer adds changer.Change to the same
            // button, so one click does both.
            Button button = Build.Button(highlight.transform, "Change", () => tabs.Select(choice));
            Changer(button, all[i].page, c =>
            {
                // Reads the table through the copied choice so each tab's changer gets its own
                // row's index and sound.
                c.index = all[choice].index;
                c.soundType = all[choice].sound;
            });
        }
        return footer;
    }

    /// <summary>A "Change" button under parent with its MainMenuPageChanger.</summary>
    static void Changer(Transform parent, MainMenuPageManager.Pages page, System.Action<MainMenuPageChanger> set = null)
    {
        // The button is created with no handler; the other overload adds changer.Change as its
        // listener.
        Changer(Build.Button(parent, "Change", null), page, set);
    }

    /// <summary>
    /// Sets page first, then runs set if given, so set can add index, sound or message on top. A
    /// null set leaves the changer's other fields as they are.
    /// </summary>
    static void Changer(Button button, MainMenuPageManager.Pages page, System.Action<MainMenuPageChanger> set = null)
    {
        MainMenuPageChanger changer = Build.Add<MainMenuPageChanger>(button.gameObject, c => { c.page = page; set?.Invoke(c); });
        button.onClick.AddListener(changer.Change);
    }

    /// <summary>
    /// The home page: the header (name, level, XP bar, cash, gold) on the user panel, the player
    /// details panel, the match crate slots with their unlock dialog, the weapon and settings
    /// shortcuts, and the social-link buttons.
    /// </summary>
    static void MainPage(MainPage page, Transform panel, MainMenuParts menu)
    {
        // The home page uses the same CharacterMenuViewer the view was built with.
        page.characterMenuViewer = menu.viewer;

        page.userpanelGo = Build.UI("User Panel", panel).gameObject;
        Build.Add<EMOpenCloseMotion>(page.userpanelGo);
        page.usernameText = Build.Tmp(page.userpanelGo.transform, "usernameText");
        page.userLevelText = Build.Tmp(page.userpanelGo.transform, "userLevelText");
        page.userXPSlider = Build.Image(page.userpanelGo.transform, "userXPSlider");
        // The user panel's button passes 1, and the display's own button further down passes 0.
        // This pair of values opens and closes the same display from two places.
        Build.Button(page.userpanelGo.transform, "OpenUserDisplay", () => page.OpenUserDisplay(1));

        page.cashAmountText = Build.Tmp(panel, "cashAmountText");
        page.goldAmountText = Build.Tmp(panel, "goldAmountText");

        page.userDisplayParent = Build.UI("User Display", panel).gameObject;
        Build.Add<EMOpenCloseMotion>(page.userDisplayParent);
        page.userDisplay = Build.Add<UserDisplay>(page.userDisplayParent);
        // The leaderboard is a child of the user display, so it shows and hides with it.
        page.staticsticList = Build.Add<StaticsticListComponent>(Build.UI("Leaderboard", page.userDisplayParent.transform).gameObject);
        Build.Button(page.userDisplayParent.transform, "OpenUserDisplay", () => page.OpenUserDisplay(0));
        PlayerDetailsContent(page.userDisplay, page.staticsticList, menu);

        page.cratePanelGO = Build.UI("Crates", panel).gameObject;
        page.lootBoxHolder = Build.UI("lootBoxHolder", page.cratePanelGO.transform).transform;
        // Sprite order matters where the icons are chosen by index: 0 is "Crate_Winner", 1 is
        // "Crate_Default".
        page.lootBoxIcons = Build.List(Build.Sprite("Crate_Winner"), Build.Sprite("Crate_Default"));
        // Four slots, named Crate1 to Crate4, each with its own CrateWidget and "OpenCrate"
        // button.
        for (int i = 1; i <= 4; i++)
        {
            GameObject slot = Build.UI("Crate" + i, page.lootBoxHolder);
            // The widget's fields are all set inside the callback before OpenCrate is bound to the
            // slot's button below.
            CrateWidget widget = Build.Add<CrateWidget>(slot, w =>
            {
                w.emptyGO = Build.Tmp(slot.transform, "Empty", "Empty").gameObject;
                w.crateGO = Build.UI("Crate", slot.transform).gameObject;
                w.crateImage = Build.Image(w.crateGO.transform, "crateImage");
            });
            Build.Button(slot.transform, "OpenCrate", widget.OpenCrate);
        }

        GameObject crateDialog = Build.UI("Crate Dialog", panel);
        page.crateDialogBox = Build.Add<CrateDialogBox>(crateDialog, d =>
        {
            d.parentGO = Build.UI("Panel", crateDialog.transform).gameObject;
            d.adGo = Build.UI("Ad", d.parentGO.transform).gameObject;
            // The ad option passes 0 and the gold option passes 1 to the same UnlockCrate handler.
            Build.Button(d.adGo.transform, "UnlockCrate", () => d.UnlockCrate(0));
            d.goldGO = Build.UI("Gold", d.parentGO.transform).gameObject;
            Build.Button(d.goldGO.transform, "UnlockCrate", () => d.UnlockCrate(1));
            Build.Button(d.parentGO.transform, "Cancel", d.Cancel);
        });

        // The Primary shortcut passes 1 and the Secondary shortcut passes 0 to OpenWeaponPage.
        Build.Button(Build.UI("Primary", panel).transform, "OpenWeaponPage", () => page.OpenWeaponPage(1));
        Build.Button(Build.UI("Secondary", panel).transform, "OpenWeaponPage", () => page.OpenWeaponPage(0));
        // No set action, so this changer keeps MainMenuPageChanger's default index and sound type.
        Changer(Build.UI("Settings", panel).transform, MainMenuPageManager.Pages.SettingsPage);

        Build.Button(panel, "OpenTwitter", page.OpenTwitter);
        Build.Button(panel, "OpenFacebook", page.OpenFacebook);
        Build.Button(panel, "OpenYoutube", page.OpenYoutube);
        Build.Button(panel, "OpenInstagram", page.OpenInstagram);
    }

    /// <summary>
    /// The character page: the list of sets (CharacterSetList of IconButton rows), a button per
    /// variation id, the rank, cost and currency labels, the three state buttons (selected, Select,
    /// TryBuy: the unlock), the points bar, and the preview spot and camera position in the 3D view.
    /// </summary>
    static void CharacterPage(CharacterSelectionPage page, Transform panel, MainMenuParts menu)
    {
        page.selectorView = Build.UI("Selector View", panel).gameObject;
        page.characterDisplayGO = Build.Obj("Character Display", menu.view);
        // The holder is at x 0.8, the x of the selector camera position. The page's own camera
        // spot at z -2.5 frames it from closer in than the selector view's -3.
        page.characterHolder = Build.Obj("Selector Character Holder", menu.view, new Vector3(0.8f, 0, 0)).transform;
        page.cameraTransformHolder = Build.Obj("Character Camera Position", menu.view, new Vector3(0.8f, 1.2f, -2.5f)).transform;

        GameObject list = Build.UI("Character List", page.selectorView.transform);
        page.characterSetListComponent = Build.Add<CharacterSetList>(list, l =>
        {
            l.buttonPrefab = IconButtonTemplate(list.transform);
            l.parent = Build.UI("Content", list.transform).transform;
            // Three rank sprites in order, Rank1 to Rank3, for the list to pick by rating.
            l.ratingsSprite = Build.List(Build.Sprite("Rank1"), Build.Sprite("Rank2"), Build.Sprite("Rank3"));
        });

        // A variation's button shows its set (the list's choice), then that variation.
        Transform variations = Build.UI("SelectCharacter", page.selectorView.transform).transform;
        foreach (string id in Prefabs.CharacterIds)
        {
            string characterID = id;
            // Takes the id up to its last underscore, so "Set_Var_2" gives "Set_Var". Every id
            // must contain '_': with none, LastIndexOf gives -1 and Substring throws
            // ArgumentOutOfRangeException.
            string set = id.Substring(0, id.LastIndexOf('_'));
            Build.Button(variations, characterID, () => page.characterSetListComponent.Click(set)).onClick.AddListener(() => page.SelectCharacter(characterID));
        }

        page.tagText = Build.Tmp(panel, "tagText");
        page.tagImage = Build.Image(panel, "tagImage");
        page.characterCost = Build.Text(panel, "characterCost");
        page.cashAmountText = Build.Tmp(panel, "cashAmountText");
        page.goldAmountText = Build.Tmp(panel, "goldAmountText");
        page.LoadingGo = Build.Tmp(panel, "Loading", "Loading...").gameObject;

        // Not a button: a plain inactive object with a "Selected" label that marks the current
        // choice.
        GameObject selected = Build.UI("Selected", panel, false);
        Build.Tmp(selected.transform, "Label", "Selected");
        // Order is the state index: 0 Selected, 1 Select, 2 TryBuy. All three start inactive.
        page.buttons = Build.List(selected, Build.Button(panel, "Select", page.Select, false).gameObject, Build.Button(panel, "TryBuy", page.TryBuy, false).gameObject);
        // Every state button gets its own EMOpenCloseMotion, so each can open or close
        // independently.
        foreach (GameObject button in page.buttons) Build.Add<EMOpenCloseMotion>(button);

        GameObject progression = Build.UI("Progression", panel);
        page.progressionUI = Build.Add<CharacterProgressionUI>(progression, p =>
        {
            // The bar starts inactive; its label and fill are its children and show only with it.
            p.parentGO = Build.UI("Bar", progression.transform, false).gameObject;
            p.currentPointLabel = Build.Tmp(p.parentGO.transform, "currentPointLabel");
            p.currentPointSlider = Build.Image(p.parentGO.transform, "currentPointSlider");
        });
    }

    /// <summary>
    /// The row the lists copy (weapons, parts, part options, character sets): an inactive IconButton
    /// template under the list, with its icon, name, active, selected, lock (with the unlock level)
    /// and new marks, and the "Click" button.
    /// </summary>
    public static GameObject IconButtonTemplate(Transform list)
    {
        // Public so other builders can give their lists the same row; here both the weapon list
        // and the character set list use it.
        GameObject row = Build.UI("IconButton", list, false);
        IconButton icon = Build.Add<IconButton>(row, b =>
        {
            b.icon = Build.Image(row.transform, "icon");
            b.iconName = Build.Tmp(row.transform, "iconName");
            b.activeGO = Build.UI("Active", row.transform).gameObject;
            b.selectedGO = Build.UI("Selected", row.transform).gameObject;
            b.lockGO = Build.UI("Lock", row.transform).gameObject;
            b.unlockLevelText = Build.Tmp(b.lockGO.transform, "unlockLevelText");
            b.newGO = Build.UI("New", row.transform).gameObject;
        });
        // Bound after the IconButton exists, so the button calls Click on this row's own
        // component.
        Build.Button(row.transform, "Click", icon.Click);
        return row;
    }

    /// <summary>The managers the menus reach across scenes: the character, weapon and part views
    /// (the matches load their models through them too).</summary>
    static partial void MenuManagers(GameObject managers)
    {
        // Both managers read components already on the managers object. If CharacterManager or
        // WeaponManager is absent, GetComponent returns null.
        Build.Add<CharacterViewManager>(managers, v =>
        {
            // The inspector's Pull button: an entry per set and variation id of CharacterManager;
            // each model is the Resources prefab named after its id.
            v.characterManager = managers.GetComponent<CharacterManager>();
            // Pull fills allCharacters, so the loop below must run after it.
            v.Pull();
            foreach (CharacterSetVariationModel set in v.allCharacters)
                foreach (CharacterSetModel model in set.variations)
                {
                    // The model's object name is its id, and the two icons are looked up by id
                    // with " Icon" and " Portrait" appended.
                    model.baseGameObjectName = model.ID;
                    model.iconImage_s = Build.Sprite(model.ID + " Icon");
                    model.iconImage_L = Build.Sprite(model.ID + " Portrait");
                }
        });
        // WeaponManager must already be on the managers object, like CharacterManager above.
        WeaponViewManager weaponViews = Build.Add<WeaponViewManager>(managers, w => w.weaponManager = managers.GetComponent<WeaponManager>());
        WeaponPartViewHolderManager partViews = Build.Add<WeaponPartViewHolderManager>(managers);
        // Called only after both managers exist, so WeaponViews receives live components to fill.
        WeaponViews(weaponViews, partViews);
    }

    // The areas that fill their parts of the menu, each in a file of its own.
    static partial void WeaponViews(WeaponViewManager weaponViews, WeaponPartViewHolderManager partViews);
    static partial void PlayerDetailsContent(UserDisplay userDisplay, StaticsticListComponent leaderboard, MainMenuParts menu);
    static partial void SettingsPageContent(SettingsPage page, Transform panel, MainMenuParts menu);
    static partial void WeaponPageContent(WeaponSelectionPage page, Transform panel, MainMenuParts menu);
    static partial void BattlePageContent(BattlePage page, Transform panel, MainMenuParts menu);
    static partial void SocialPageContent(SocialPage page, Transform panel, MainMenuParts menu);
    static partial void StorePageContent(IAPPage page, Transform panel, MainMenuParts menu);
    static partial void LootPageContent(LootPage page, Transform panel, MainMenuParts menu);
}
