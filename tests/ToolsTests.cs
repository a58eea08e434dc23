/*
 * Drives the editor-only buttons of the weapon, part, view, settings, character, gun and ledge
 * tools the way the inspector calls them. Each test resets the world, builds its own data in
 * memory, and calls buttons either directly or by name through reflection. It then checks the
 * resulting lists, the JSON files written under the world's data path, the printed console text,
 * and that EngineLoop recorded no errors. Manager redirects Resources.root for a test and Dispose
 * puts it back, so saved weapon tables never land in a shared folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The inspector's buttons, pressed as the editor presses them (by name, on components that are not
/// playing: they sit on assets, as on a prefab, so no Awake runs), on data each test makes. Files go
/// under the test's own folder, which also stands for the project's Resources folder.
/// </summary>
public class ToolsTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this captures the root as it was before that
    /// test, and Dispose restores it even if Manager redirected it.
    /// </summary>
    readonly string m_Root = Resources.root;
    public void Dispose() => Resources.root = m_Root;

    /// <summary>
    /// Finds a parameterless instance method by its exact declared name, public or not, and invokes
    /// it. If the name does not match, GetMethod returns null and the call throws, so a misspelt
    /// button fails the test instead of passing silently.
    /// </summary>
    static object Press(object target, string button) =>
        target.GetType().GetMethod(button, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null).Invoke(target, null);

    /// <summary>
    /// The object is built through EngineLoop.BuildAsset before T is added, so the returned
    /// component has had no Awake. Every field a test reads was therefore set by the test itself or
    /// by a pressed button.
    /// </summary>
    static T Tool<T>(string name = "tool") where T : Component => EngineLoop.BuildAsset(() => new GameObject(name)).AddComponent<T>();

    static string Printed(Action press)
    {
        // Console.Out is swapped for a buffer and put back in finally. A button that throws
        // therefore cannot leave later tests writing into this buffer.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { press(); }
        finally { Console.SetOut(console); }
        // Carriage returns are stripped so expected text can be written with plain newlines
        // whatever the platform's line ending.
        return printed.ToString().Replace("\r", "");
    }

    /// <summary>
    /// Damage is 20 plus cost, so saved title data can be checked against cost: acr at 100 must
    /// come back with 120. Every weapon starts with one Camo component holding a single unlocked
    /// "None" part, which GiveGenericCamo grows later.
    /// </summary>
    static Weapon Wep(string id, int cost = 0) => new Weapon
    {
        weaponID = id, weaponName = id, enabled = true, cost = cost, gunData = new GunData { weaponDamage = 20 + cost },
        weaponPartsComponents = new List<WeaponPartComponent> { new WeaponPartComponent { partType = WeaponPartType.Camo, weaponParts = new List<WeaponPart> { new WeaponPart { camoName = "None", Unlocked = true } } } }
    };

    static WeaponList Table(params Weapon[] weapons) => new WeaponList { weapons = weapons.ToList() };

    /// <summary>
    /// Order matters here, since Swap and the rearrange button are checked by the order of these
    /// IDs.
    /// </summary>
    static string[] IDs(WeaponList list) => list.weapons.Select(w => w.weaponID).ToArray();

    /// <summary>A weapon manager whose inspector paths point at the Resources folder of a project
    /// under the test's folder, as the designer's paths point at the project's.</summary>
    static WeaponManager Manager()
    {
        // Fresh comes first so World.DataPath refers to this test's folder before any path is
        // built from it.
        World.Fresh();
        // CreateDirectory returns the folder's info, and FullName makes the root absolute, so the
        // weapon paths below are absolute too.
        Resources.root = Directory.CreateDirectory(Path.Combine(World.DataPath, "Resources")).FullName;
        WeaponManager manager = Tool<WeaponManager>("WeaponManager");
        manager.primaryWeaponPath = Path.Combine(Resources.root, "PrimaryWeaponData.json");
        manager.secondaryWeaponPath = Path.Combine(Resources.root, "SecondaryWeaponData.json");
        // The title data file sits beside the Resources folder, not inside it.
        manager.weaponTitleDataPath = Path.Combine(World.DataPath, "WeaponTitleData.json");
        return manager;
    }

    [Fact]
    public void WeaponManagerSavesATableThatLoadsBackTheSameSwapsAndWritesTheTitleData()
    {
        WeaponManager manager = Manager();
        manager.primaryWeapons = Table(Wep("acr", 100), Wep("uzi", 200), Wep("ak", 300));
        manager.secondaryWeapons = Table(Wep("glock", 50));
        // Both tables are serialized before saving so the reload can be compared on every
        // serialized field, not just the IDs.
        string saved = JsonUtility.ToJson(manager.primaryWeapons) + JsonUtility.ToJson(manager.secondaryWeapons);
        manager.SaveTable();
        // The primary list is emptied first, so equal JSON after LoadTable proves the data came
        // back from the files.
        manager.ClearTable();
        Assert.Empty(manager.primaryWeapons.weapons);
        manager.LoadTable();
        Assert.Equal(saved, JsonUtility.ToJson(manager.primaryWeapons) + JsonUtility.ToJson(manager.secondaryWeapons));

        (manager.first, manager.second) = (0, 2);
        manager.Swap();
        Assert.Equal(new[] { "ak", "uzi", "acr" }, IDs(manager.primaryWeapons));
        manager.second = 9; // a bad index is only logged
        manager.Swap();
        Assert.Equal(new[] { "ak", "uzi", "acr" }, IDs(manager.primaryWeapons));

        // The secondary glock starts with only "None". Afterwards the test expects 15 camo parts,
        // with "None" kept first.
        manager.GiveGenericCamo();
        List<WeaponPart> camos = manager.secondaryWeapons.weapons[0].weaponPartsComponents[0].weaponParts;
        Assert.Equal(15, camos.Count);
        Assert.Equal(("Chochip", "Wood"), (camos[1].camoName, camos[14].camoName));

        manager.CreateWeaponTitleData(); // from the saved tables, not the swapped ones
        WeaponSaveTitleData title = JsonUtility.FromJson<WeaponSaveTitleData>(File.ReadAllText(manager.weaponTitleDataPath));
        // Each entry is rendered as id:cost:damage, with damage = 20 + cost, in the saved order
        // rather than the swapped order.
        Assert.Equal(new[] { "acr:100:120", "uzi:200:220", "ak:300:320" }, title.primaryWeaponData.Select(t => $"{t.weaponID}:{t.weaponCost}:{t.weaponGunData.weaponDamage}"));
        Assert.Equal("glock", title.secondaryWeaponData.Single().weaponID);
        // Writing the title data leaves the primary table empty, so any later use must reload it.
        Assert.Empty(manager.primaryWeapons.weapons);
        // No errors may be recorded, so the bad-index Swap must be logged at a level that does not
        // count as an error.
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void WeaponManagerWritesNothingFromAnEmptyTable()
    {
        WeaponManager manager = Manager();
        manager.primaryWeapons = Table();
        manager.secondaryWeapons = Table(Wep("glock"));
        manager.SaveTable();
        // An empty primary table stops both writes, even though the secondary table has a weapon.
        Assert.False(File.Exists(manager.primaryWeaponPath) || File.Exists(manager.secondaryWeaponPath));
        manager.Swap(); // "Load weapon"

        manager.primaryWeapons = Table(Wep("acr"));
        manager.secondaryWeapons = Table();
        manager.SaveTable(); // the primary file is written before the secondary check
        Assert.True(File.Exists(manager.primaryWeaponPath));
        Assert.False(File.Exists(manager.secondaryWeaponPath));
    }

    [Fact]
    public void WeaponManagerInterfacePullsRearrangesGetsSavesAddsAndDeletesWeapons()
    {
        WeaponManager manager = Manager();
        manager.primaryWeapons = Table(Wep("acr"), Wep("uzi"), Wep("ak"));
        manager.secondaryWeapons = Table(Wep("glock"));
        manager.SaveTable();
        // A blank name leaves GetWeapon to use weaponIndex.
        WeaponManagerInterface tool = Tool<WeaponManagerInterface>();
        (tool.weaponManager, tool.isPrimary, tool.weaponName) = (manager, true, "");

        Press(tool, "PullList");
        Assert.Equal(new[] { "acr", "uzi", "ak" }, tool.weaponList);
        // Pulling copies the primary IDs into the tool and leaves the manager's primary table
        // empty.
        Assert.Empty(manager.primaryWeapons.weapons);

        // The new order drops uzi and names m4, which is not in the table. Pulling again shows the
        // saved table now follows this list exactly.
        tool.weaponList = new List<string> { "ak", "acr", "m4" };
        Press(tool, "ReArrangeList");
        Press(tool, "PullList");
        Assert.Equal(new[] { "ak", "acr", "m4" }, tool.weaponList);

        tool.weaponName = "acr";
        Press(tool, "GetWeapon");
        tool.weapon.cost = 500;
        // Save writes the edited cost back. The index-based fetch below proves it by reading 500.
        Press(tool, "Save");
        Press(tool, "Clear");
        Press(tool, "GetWeapon"); // no index and no name: nothing to get
        Assert.Null(tool.weapon);
        // Index 1 of ak, acr, m4 is acr.
        tool.weaponIndex = 1;
        Press(tool, "GetWeapon");
        Assert.Equal(("acr", 500), (tool.weapon.weaponID, tool.weapon.cost));
        Press(tool, "Clear");
        tool.weaponIndex = 2;
        Press(tool, "GetWeapon");
        // Reading weaponName here works because the blank m4 entry carries its ID as its name but
        // has no gun data.
        Assert.Equal(("m4", null), (tool.weapon.weaponName, tool.weapon.gunData)); // the blank a rearrangement leaves

        tool.weapon = Wep("famas", 900);
        // AddWeapon appends famas, giving ak, acr, m4, famas. DeleteWeapon then removes m4, the
        // entry last fetched at index 2, not the famas now held in tool.weapon.
        Press(tool, "AddWeapon");
        Press(tool, "DeleteWeapon");
        Press(tool, "PullList");
        Assert.Equal(new[] { "ak", "acr", "famas" }, tool.weaponList);
        // Reloading from the files shows both the edited cost and the added weapon were persisted.
        manager.LoadTable();
        Assert.Equal((500, 900), (manager.GetWeapon("acr", true).cost, manager.GetWeapon("famas", true).cost));

        (tool.weaponName, tool.weaponIndex) = ("famas", 0); // fetched by name, the index left as it was
        Press(tool, "GetWeapon");
        // Although weaponIndex is 0, this removes famas, the weapon fetched by name, and ak
        // survives.
        Press(tool, "DeleteWeapon");
        Press(tool, "PullList");
        Assert.Equal(new[] { "ak", "acr" }, tool.weaponList);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void PartListButtonsAddNoneTheNextPartAndCustomCamosAndWeaponObjectFindsItsMounts()
    {
        World.Fresh();
        WeaponPartComponent sights = new WeaponPartComponent { partType = WeaponPartType.Sight, weaponParts = new List<WeaponPart>() };
        for (int i = 0; i < 7; i++) sights.AddNew(); // the first press adds "None"; the list stops at its end
        // Seven presses against a shorter list still give exactly SightList: "None" comes first
        // and nothing is repeated past the end.
        Assert.Equal(WeaponPartList.SightList, sights.weaponParts.Select(p => p.Name));
        Assert.True(sights.weaponParts[0].Unlocked && !sights.weaponParts[1].Unlocked);

        WeaponPartComponent camos = new WeaponPartComponent { partType = WeaponPartType.Camo, camoStart = "gold", weaponParts = new List<WeaponPart> { new WeaponPart { partType = WeaponPartType.Camo, camoName = "UZI-Gold" } } };
        // With camoStart "gold", the existing UZI-Gold entry stays where it is and the other gold
        // camos are appended after it without duplicating it.
        camos.AddCustomCamo();
        camos.AddNone();
        camos.AddNone(); // "None" is already first
        Assert.Equal(new[] { "None", "UZI-Gold", "ACR-Gold", "AK47 Gold", "AK74U-Gold", "DESERT-Gold", "G36C-Gold", "GLOCK-Gold", "KRISS-Gold", "M4-Gold" }, camos.weaponParts.Select(p => p.Name));
        // AddNone also selects "None" by name.
        Assert.Equal("None", camos.selectedPartName);

        WeaponObject weapon = Tool<WeaponObject>();
        weapon.weaponModel = new GameObject("M4");
        Transform model = new GameObject("Model").transform;
        model.SetParent(weapon.weaponModel.transform);
        // Mounts sit under the model's "Model" child. "Camo Grip" and "Body" are decoys: the grip
        // must map to the child named exactly "Grip", and Body gets no entry.
        foreach (string mount in new[] { "Muzzle Point", "Sight_Mount", "Camo Grip", "Grip", "Body" })
            new GameObject(mount).transform.SetParent(model);
        Press(weapon, "GetAttachment");
        // Entries are sorted by key because dictionary order is not guaranteed, which keeps the
        // expected string stable.
        Assert.Equal("Grip:Grip,Muzzle:Muzzle Point,Sight:Sight_Mount", string.Join(",", weapon.partLocation.OrderBy(p => p.Key.ToString()).Select(p => p.Key + ":" + p.Value.name)));
    }

    [Fact]
    public void ViewToolsPullClearAndNameTheViewsAndWriteThePartTitleData()
    {
        WeaponManager manager = Manager();
        manager.primaryWeapons = Table(Wep("acr"), Wep("uzi"));
        manager.secondaryWeapons = Table(Wep("glock"));
        WeaponViewManager views = Tool<WeaponViewManager>();
        views.weaponManager = manager;
        // The existing uzi entry carries an object and a material so the test can check that
        // pulling keeps it and that naming records both.
        views.primaryWeaponView = new List<WeaponViewer_Menu> { new WeaponViewer_Menu { weaponID = "uzi", gameObject = new GameObject("uzi_model"), defaultMaterial = Resources.Load<Material>("Materials/Uzi_Mat") } };
        views.Pull();
        views.Pull();
        // After two pulls the kept uzi stays first and acr is appended once, so a repeated pull
        // adds no duplicates.
        Assert.Equal(("uzi,acr", "glock"), (string.Join(",", views.primaryWeaponView.Select(v => v.weaponID)), views.secondaryWeaponView.Single().weaponID));
        views.SetName();
        views.clearObj();
        // clearObj drops the object reference but keeps the names SetName recorded. The acr entry,
        // which had neither object nor material, gets "NA" for both.
        Assert.Equal(("uzi_model", "Uzi_Mat", null), (views.primaryWeaponView[0].gameObjectName, views.primaryWeaponView[0].defaultMaterialName, views.primaryWeaponView[0].gameObject));
        Assert.Equal(("NA", "NA"), (views.primaryWeaponView[1].gameObjectName, views.primaryWeaponView[1].defaultMaterialName));
        views.Clear();
        Assert.Empty(views.primaryWeaponView.Concat(views.secondaryWeaponView));

        WeaponPartViewHolderManager holders = Tool<WeaponPartViewHolderManager>();
        holders.partTitleDataPath = Path.Combine(World.DataPath, "PartTitleData.json");
        // One holder is made per part type and stored by reflection in the field named after the
        // type in lower case plus "Holder", so Camo goes into camoHolder. Every enum member needs
        // such a field, or GetField returns null and SetValue throws.
        foreach (WeaponPartType type in Enum.GetValues(typeof(WeaponPartType)))
        {
            WeaponPartViewHolder holder = Tool<WeaponPartViewHolder>(type + " Holder");
            (holder.weaponPartType, holder.weaponViewParts) = (type, new List<WeaponViewPart>());
            typeof(WeaponPartViewHolderManager).GetField(type.ToString().ToLower() + "Holder").SetValue(holders, holder);
        }
        // The existing UZI-Gold entry's cost 300 and level 4 must survive the pulls, as the title
        // data checks below show.
        holders.camoHolder.weaponViewParts.Add(new WeaponViewPart { partView = new PartView { camoName = "UZI-Gold" }, Cost = 300, WeaponLevel = 4 });
        Press(holders.camoHolder, "Pull");
        Press(holders.camoHolder, "Pull");
        // Two pulls fill the holder to exactly the camo list's length, keeping UZI-Gold and adding
        // no duplicates.
        Assert.Equal(WeaponPartList.CamoList.Length, holders.camoHolder.weaponViewParts.Count);
        holders.muzzleHolder.weaponViewParts.Add(new WeaponViewPart { partView = new PartView { muzzleName = "Supressor" }, Cost = 150 });
        Press(holders.muzzleHolder, "FixType"); // the entry and its view were left as Camo
        Assert.Equal(("Supressor", WeaponPartType.Muzzle), (holders.muzzleHolder.weaponViewParts[0].getName(), holders.muzzleHolder.weaponViewParts[0].partType));

        holders.CreatePartTitleData();
        WeaponPartTitleData title = JsonUtility.FromJson<WeaponPartTitleData>(File.ReadAllText(holders.partTitleDataPath));
        // The camo title keeps the pulled order: the kept UZI-Gold first, then "None".
        Assert.Equal(("UZI-Gold", 300, 4, "None"), (title.camoHolder.weaponViewParts[0].Name, title.camoHolder.weaponViewParts[0].Cost, title.camoHolder.weaponViewParts[0].WeaponLevel, title.camoHolder.weaponViewParts[1].Name));
        Assert.Equal("Supressor:150", string.Join(",", title.muzzleHolder.weaponViewParts.Select(p => p.Name + ":" + p.Cost)));
        // Holders with no entries still appear in the title data, as empty lists.
        Assert.Empty(title.sightHolder.weaponViewParts.Concat(title.gripHolder.weaponViewParts));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void SettingsButtonsPrintTheTitleDataTheGameReads()
    {
        World.Fresh();
        GameSettingsManager settings = Tool<GameSettingsManager>();
        settings.gameSetting = new GameSettingsListData { allGameSettings = new List<GameSettingData> { new GameSettingData { Key = "TDM_Data", allData = new List<KeyValue> { new KeyValue { key = "Max_Score", value = "45" } } } } };
        RougeGameManager game = Tool<RougeGameManager>();
        game.gameSettings = settings;
        UserManager user = Tool<UserManager>();
        user.playerMatchStatData = new PlayerMatchStatData { killCount = 7 };

        // Four printed lines are expected from the three calls: two identical settings lines, the
        // game version list, then the match stats.
        string[] printed = Printed(() => { Press(settings, "GenerateData"); game.CreatePartTitleData(); Press(user, "GenerateStates"); }).Split('\n');
        Assert.Equal(printed[0], printed[1]);
        Assert.Equal("{\"correctGameVersions\":[\"Alpha_V1.01\",\"Alpha_V1\"]}", printed[2]);
        Assert.Equal(7, JsonUtility.FromJson<PlayerMatchStatData>(printed[3]).killCount);

        // The mode settings are created first, because LoadSettings writes into objects that must
        // already exist.
        settings.gameModeSettings = new GameModeSettings { teamDeathMatchSettings = new BaseModeSettings(), freeForAllMatchSettings = new BaseModeSettings() };
        // The TDM_Data entry's Max_Score string "45" must come out as the integer MaxScore 45.
        settings.LoadSettings(JsonUtility.FromJson<GameSettingsListData>(printed[0]));
        Assert.Equal(45, settings.gameModeSettings.teamDeathMatchSettings.MaxScore);
    }

    static Transform Child(Transform parent, string name)
    {
        // Children are built as assets like the tools, and parenting with worldPositionStays false
        // keeps their local transform at identity.
        Transform child = EngineLoop.BuildAsset(() => new GameObject(name)).transform;
        child.SetParent(parent, false);
        return child;
    }

    [Fact]
    public void CharacterToolsPullNameAndClearTheViewsAndBuildAndCopyAModel()
    {
        World.Fresh();
        CharacterManager characters = Tool<CharacterManager>();
        characters.allCharacters = new List<CharacterSetVariation>
        {
            new CharacterSetVariation { baseSetName = "Soldier", variations = new List<CharacterSet> { new CharacterSet { ID = "soldier_1", variation = 5 }, new CharacterSet { ID = "soldier_2", variation = 9 } } },
            new CharacterSetVariation { baseSetName = "Ninja", variations = new List<CharacterSet> { new CharacterSet { ID = "ninja_1" } } },
        };
        // IndexFix renumbers the variations 1, 2, … in list order, replacing 5 and 9.
        Press(characters.allCharacters[0], "IndexFix");
        Assert.Equal(new[] { 1, 2 }, characters.allCharacters[0].variations.Select(v => v.variation));

        CharacterViewManager views = Tool<CharacterViewManager>();
        views.characterManager = characters;
        views.allCharacters = new List<CharacterSetVariationModel> { new CharacterSetVariationModel { baseSetName = "Soldier", variations = new List<CharacterSetModel> { new CharacterSetModel { ID = "soldier_1", gameObject = new GameObject("Soldier_Blue") } } } };
        views.Pull();
        views.Pull();
        // Pulling twice keeps the existing soldier_1 model and adds soldier_2 and Ninja only once.
        Assert.Equal("Soldier:soldier_1,soldier_2 Ninja:ninja_1", string.Join(" ", views.allCharacters.Select(c => c.baseSetName + ":" + string.Join(",", c.variations.Select(v => v.ID)))));
        views.SetAllGameObjectNames();
        views.ClearAllGameObject();
        CharacterSetModel blue = views.allCharacters[0].variations[0];
        // The object's name is recorded before the reference is cleared.
        Assert.Equal(("Soldier_Blue", null), (blue.baseGameObjectName, blue.gameObject));
        views.Clear();
        Assert.Empty(views.allCharacters);

        // The source model holds the offsets, rotation, trigger capsule and scaled values that
        // Copy is expected to carry over.
        CharacterModel source = Tool<CharacterModel>("Source");
        (source.backHolster, source.legHolster, source.rightHand, source.defaultCameraPosition) = (Child(source.transform, "b"), Child(source.transform, "l"), Child(source.transform, "r"), Child(source.transform, "c"));
        source.backHolster.localPosition = new Vector3(0, 0.2f, -0.1f);
        source.rightHand.localRotation = Quaternion.Euler(0, 90, 0);
        source.defaultCameraPosition.localPosition = new Vector3(0.5f, 1.6f, -2f);
        source.playerTrigger = Child(source.transform, "t").gameObject;
        CapsuleCollider capsule = source.playerTrigger.AddComponent<CapsuleCollider>();
        (capsule.center, capsule.radius, capsule.height) = (new Vector3(0, 0.9f, 0), 0.3f, 1.8f);
        (source.scaledCenter, source.scaledHeight) = (new Vector3(0, 0.6f, 0), 1.2f);

        CharacterModel model = Tool<CharacterModel>("Model");
        model.gameObject.AddComponent<Animator>();
        Transform spine = Child(Child(model.transform, "Hips"), "Spine");
        Transform leg = Child(model.transform, "RightUpperLeg");
        Transform hand = Child(Child(spine, "RightUpperArm"), "RightHand");
        // The left hand is named "hand_L" rather than by its humanoid name, so the name fields
        // must steer the search.
        Child(Child(spine, "LeftUpperArm"), "hand_L");
        (model.copyModel, model.rightHandName, model.leftHandName) = (source, "RightHand", "hand_L");
        // Copy is expected to add CharacterController and PlayerAnimator and to parent the back
        // holster to the spine, the leg holster to the right upper leg and the weapon position to
        // the right hand. The camera point and trigger go under the root, and local offsets are
        // copied from the source.
        Press(model, "Copy");
        Assert.True(model.GetComponent<CharacterController>() && model.GetComponent<PlayerAnimator>());
        Assert.Equal((spine, spine, leg, hand, model.transform, model.transform),
            (model.Spine, model.backHolster.parent, model.legHolster.parent, model.rightHand.parent, model.defaultCameraPosition.parent, model.playerTrigger.transform.parent));
        Assert.Equal(("Back Holster", "Weapon Position", "Player Trigger Collider"), (model.backHolster.name, model.rightHand.name, model.playerTrigger.name));
        Assert.Equal((source.backHolster.localPosition, source.defaultCameraPosition.localPosition), (model.backHolster.localPosition, model.defaultCameraPosition.localPosition));
        // The rotation is compared by its Y angle to three places, since equal rotations can come
        // back as differently signed quaternions.
        Assert.Equal(90f, model.rightHand.localEulerAngles.y, 3);
        CapsuleCollider trigger = model.playerTrigger.GetComponent<CapsuleCollider>();
        // The copied capsule must be a trigger, with the source's center, radius and height, and
        // scaledHeight comes across as 1.2.
        Assert.Equal((true, capsule.center, 0.3f, 1.8f, 1.2f), (trigger.isTrigger, trigger.center, trigger.radius, trigger.height, model.scaledHeight));
        Press(model, "FindRightHand");
        Press(model, "FindleftHand");
        Assert.Equal(("RightHand", "hand_L"), (model.rightHand.name, model.leftHand.name));

        foreach (Transform bone in new[] { spine, leg })
            bone.gameObject.AddComponent<Rigidbody>();
        spine.gameObject.AddComponent<HitBox>();
        hand.gameObject.AddComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Continuous;
        hand.gameObject.AddComponent<HitBox>();
        // Only the spine counts: it has a HitBox and a discrete Rigidbody. The hand is already
        // continuous, and the leg has no HitBox, so it stays discrete.
        Assert.Equal("Corrected: 1\n", Printed(() => Press(model, "CorrectiRagdollRigidbody")));
        Assert.Equal((CollisionDetectionMode.Continuous, CollisionDetectionMode.Discrete), (spine.GetComponent<Rigidbody>().collisionDetectionMode, leg.GetComponent<Rigidbody>().collisionDetectionMode));

        Gun gun = Tool<Gun>("M4");
        gun.gameObject.layer = 9;
        // The first press builds a child audio source on the gun's layer 9, with volume 0.5, fully
        // 3D blend and range 30.
        Press(gun, "GetAudioSources");
        AudioSource made = gun.weaponAudioSource;
        Assert.Equal(("Weapon Audio Source", gun.transform, 9, 0.5f, 1f, 30f), (made.name, made.transform.parent, made.gameObject.layer, made.volume, made.spatialBlend, made.maxDistance));
        AudioSource old = gun.gameObject.AddComponent<AudioSource>();
        old.outputAudioMixerGroup = new UnityEngine.Audio.AudioMixerGroup();
        // With an AudioSource on the gun itself, the second press copies its mixer group onto the
        // child and removes it. Removal only shows after a frame, since Unity defers Destroy to
        // the frame's end.
        Press(gun, "GetAudioSources");
        EngineLoop.Frame();
        Assert.Equal((old.outputAudioMixerGroup, null), (made.outputAudioMixerGroup, gun.GetComponent<AudioSource>()));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void LedgeToolsFindTheNeighboursAndCornersAndSetTheMesh()
    {
        World.Fresh();
        Transform wall = new GameObject("Wall").transform; // turned, so ledges face along x
        (wall.position, wall.rotation) = (new Vector3(3, 0, 5), Quaternion.Euler(0, 90, 0));
        LedgeObject Add(string name, float x, float y, float z, float yaw, bool canMove = true, int layer = 8)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(wall, false);
            (go.layer, go.transform.localPosition, go.transform.localRotation, go.transform.localScale) = (layer, new Vector3(x, y, z), Quaternion.Euler(0, yaw, 0), new Vector3(1, 0.1f, 0.1f));
            go.AddComponent<BoxCollider>();
            LedgeObject ledge = go.AddComponent<LedgeObject>();
            ledge.canMoveOnLedge = canMove;
            return ledge;
        }
        LedgeObject ledge = Add("Ledge", 0, 1, 0, 0);
        LedgeObject right = Add("Right", 1.8f, 1, 0, 0);
        Add("Above", 0, 1.9f, 0, 0, canMove: false);
        Add("Facing away", -1.6f, 1, 0, 180);
        Add("Other layer", 0.5f, 1.5f, 0, 0, layer: 9);
        LedgeObject outside = Add("Corner out", 0.6f, 1, 0.3f, 90);
        LedgeObject inside = Add("Corner in", -1.2f, 1, -0.6f, 90);

        ledge.FindLedge();
        Assert.True(ledge.hasNeighbors);
        Assert.Equal("Above(0.00, 1.00) Right(1.00, 0.00)", string.Join(" ", ledge.allNeighbors.Select(n => n.neighbor.name + n.relativeDirection).OrderBy(n => n)));

        ledge.hasPivotLedge = true; // its ledge was lost
        ledge.FindConers();
        Assert.Equal((true, false, false, true, true, false), (ledge.hasRightCornerOut, ledge.hasRightCornerIn, ledge.hasLeftCornerOut, ledge.hasLeftCornerIn, ledge.hasCorners, ledge.hasPivotLedge));
        Assert.Equal((outside, inside), (ledge.rightCornerOut.corner, ledge.leftCornerIn.corner));
        Assert.Equal(0f, Vector3.Distance(new Vector3(0.65f, 1, 0.3f), wall.InverseTransformPoint(ledge.rightCornerOut.cornerPosition)), 3);
        right.FindConers();
        Assert.False(right.hasCorners || right.hasCornerNeighbor(true) || right.hasCornerNeighbor(false));

        MeshRenderer mesh = new GameObject("Mesh").AddComponent<MeshRenderer>();
        mesh.transform.SetParent(ledge.transform, false);
        ledge.HideLedgeMesh();
        Assert.False(mesh.enabled);
        ledge.ShowLedgeMesh();
        ledge.materialToSet = Resources.Load<Material>("Materials/Ledge Debug");
        ledge.SetLedgeMeshMaterial();
        Assert.Equal((true, ledge.materialToSet), (mesh.enabled, mesh.material));
        Assert.Empty(EngineLoop.Errors);
    }
}
