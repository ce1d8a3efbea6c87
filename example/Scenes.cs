/*
 * Build is the delegate that Host.Start hands to SceneManager, which calls it with the name of
 * each scene it loads. The static constructor registers layer names and the Inventory button
 * before any scene exists. The game scene's builders create objects on the ground plane, add
 * components and set their fields by reflection, using blank named assets for art and sound.
 * Repeated set pieces, such as doors, items, light switches and music sources, come from helpers
 * that fill the same field list each time.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// The game's scenes, built in code when they load, as Unity loads them from the scene files.
public static partial class Host
{
    /// <summary>
    /// Runs before Start first touches Host, so layer numbers are fixed before any object is built:
    /// Default 0, Player 1, Obstacles 2, groundMask 3, which makes LayerMask.GetMask("Obstacles")
    /// equal 4.
    /// </summary>
    static Host()
    {
        LayerMask.names.AddRange(new[] { "Default", "Player", "Obstacles", "groundMask" });
        Input.buttons["Inventory"] = KeyCode.I;
    }

    /// <summary>
    /// Each check stands alone; a name that matches none only prints and leaves the scene empty.
    /// </summary>
    static void Build(string scene)
    {
        Console.WriteLine("scene: " + scene);
        if (scene == "MainMenu") Add<MainMenu>(Object("MainMenu"));
        if (scene == "GameOver") Add<MenuGameOver>(Object("MenuGameOver"));
        if (scene == "TutorialContext")
            Add<IntroSceneController>(Object("IntroSceneController"), ("introText", Add<TextMeshProUGUI>(Object("IntroText"))),
                ("controlText", Add<TextMeshProUGUI>(Object("ControlText"))), ("displayImage", Add<Image>(Object("DisplayImage"), ("sprite", Asset<Sprite>("HandCursorImage")))));
        if (scene == "Game") BuildGame();
    }

    /// <summary>
    /// Objects join the scene list in creation order, which the frame loop follows when it calls
    /// Awake, Start and Update, so scripts here run in the order they are added.
    /// </summary>
    static void BuildGame()
    {
        var player = Object("Player", 0, 0, "Player", "Player");
        // Radius 1 against the enemy's default 0.5: the trigger fires once their centres are less
        // than 1.5 apart.
        Add<Collider>(player, ("radius", 1f));
        var playerCam = Object("PlayerCam", 0, 0, "PlayerCam");
        Add<Camera>(playerCam);
        Add<MoveCamera>(playerCam, ("cameraPosition", player.transform));
        var gameManager = Object("GameManager");
        Add<PauseMenu>(gameManager, ("pauseMenuUI", Object("PauseMenuPanel", active: false)));
        Add<CursorManager>(gameManager, ("customCursor", Asset<Texture2D>("HandCursor")));
        Add<AudioSource>(Object("JumpScare"), ("clip", Asset<AudioClip>("JumpScareSound")));
        Add<TextMeshProUGUI>(Object("DoorMessageTMP"));

        // One description image, name and text are shared by all three slots.
        var descriptionImage = Add<Image>(Object("ItemDescriptionImage"));
        var descriptionName = Add<TextMeshProUGUI>(Object("ItemDescriptionName"));
        var description = Add<TextMeshProUGUI>(Object("ItemDescriptionText"));
        var slots = new ItemSlots[3];
        for (int i = 0; i < slots.Length; i++)
        {
            var slot = Object("Slot" + (i + 1));
            // Each slot's Image sits on the slot itself and starts disabled; its SlotNSelected
            // object starts inactive.
            slots[i] = Add<ItemSlots>(slot, ("itemImage", Add<Image>(slot, ("enabled", false))), ("selectedShader", Object($"Slot{i + 1}Selected", active: false)),
                ("itemDescriptionImage", descriptionImage), ("itemDescriptionNameText", descriptionName), ("itemDescriptionText", description));
        }
        Add<InventoryManager>(Object("InventoryCanvas"), ("inventoryMenu", Object("InventoryMenu", active: false)), ("itemSlots", slots));

        AddDoor("InvertedDoor", -8, 4, 0);
        // requiredKeyID 1 is the itemID that Key gets below.
        AddDoor("LockedDoor", -4, 4, 3, "LockedDoor", 1);
        AddDoor("Door", 0, 4, 1);
        AddDoor("Door2", 4, 4, 2);
        AddDoor("Door6", 8, 4, 6);
        AddItem("Key", -4, -4, "Chave", 1, "Uma chave velha e enferrujada. Deve abrir alguma porta desta casa.");
        AddSwitch("LightSwitch", 0, -4, "LightSwitch");
        AddItem("Flashlight", 4, -4, "Lanterna", 2, "Uma lanterna sem pilhas.");
        AddSwitch("FaultyLightSwitch", 8, -4, "FaultyLightSwitch");

        // Obstacles is layer 2, so Physics.Raycast hits this wall only with a mask that includes
        // 4.
        Add<Collider>(Object("Wall", 14, 30, layer: "Obstacles"), ("radius", 1f));
        AddDoor("EnemyDoor", 20, 30, 7);
        var music = Object("Music");
        // Three separate sources on one object; MusicController tells them apart by reference.
        Add<MusicController>(music, ("patrolAudioSource", Music(music, "PatrolMusic")), ("chaseAudioSource", Music(music, "ChaseMusic")),
            ("searchAudioSource", Music(music, "SearchMusic")));
        // PatrolPoint2 lies at the enemy's start, and PatrolPoint1 lies 20 units further along z.
        var enemy = Object("Enemy", 20, 20);
        Add<Collider>(enemy, ("isTrigger", true));
        Add<NavMeshAgent>(enemy, ("height", 1f));
        Add<AudioSource>(enemy);
        Add<AudioSource>(enemy);
        Add<EnemyController>(enemy, ("range", 10f), ("player", player.transform), ("musicController", music.GetComponent<MusicController>()),
            ("patrolPoints", new[] { Object("PatrolPoint1", 20, 40).transform, Object("PatrolPoint2", 20, 20).transform }),
            ("enemyAudioClip", Asset<AudioClip>("EnemyBreathing")), ("enemyFound", Asset<AudioClip>("EnemyFound")));
    }

    // Doors turn from 0 to 90 degrees; the inverted one (door ID 0) from 180 to 90.
    static GameObject AddDoor(string name, float x, float z, int doorID, string tag = "Door", int requiredKeyID = 0)
    {
        var door = Object(name, x, z, tag);
        Add<Collider>(door);
        Add<AudioSource>(door);
        (string, object)[] fields = { ("door", door), ("openRot", 90f), ("closeDelay", 5f), ("detectionRange", 3f), ("requiredKeyID", requiredKeyID),
            ("doorOpenSound", Asset<AudioClip>("DoorOpen")), ("doorCloseSound", Asset<AudioClip>("DoorClose")) };
        // Both controller types get the same field list, so each must declare every name in it, or
        // Add throws.
        if (doorID == 0)
        {
            door.transform.localEulerAngles = new Vector3(0, 180, 0);
            Add<InvertedDoorController>(door, fields).closeRot = 180;
        }
        else Add<DoorController>(door, fields).doorID = doorID;
        return door;
    }

    static void AddItem(string name, float x, float z, string itemName, int itemID, string itemDescription)
    {
        var item = Object(name, x, z, "Collectible");
        Add<Collider>(item);
        // Assets are named after the object, such as KeySprite and KeyImage; keyPrefab refers to
        // the item's own object.
        Add<Item>(item, ("itemName", itemName), ("itemID", itemID), ("sprite", Asset<Sprite>(name + "Sprite")), ("keyPrefab", item),
            ("itemDescription", itemDescription), ("descriptionImageSprite", Asset<Sprite>(name + "Image")));
    }

    static void AddSwitch(string name, float x, float z, string tag)
    {
        var lightSwitch = Object(name, x, z, tag);
        Add<Collider>(lightSwitch);
        Add<AudioSource>(lightSwitch);
        // The lamp shares the switch's position, starts inactive and has its own AudioSource.
        var lamp = Object(name + "Lamp", x, z, active: false);
        Add<AudioSource>(lamp);
        Add<LightSwitch>(lightSwitch, ("lightSwitch", lightSwitch), ("lightSource", lamp), ("faultyLightSound", Asset<AudioClip>("FaultyLightBuzz")),
            ("turnOnSound", Asset<AudioClip>("SwitchOn")), ("turnOffSound", Asset<AudioClip>("SwitchOff")));
    }

    static AudioSource Music(GameObject music, string clip) => Add<AudioSource>(music, ("clip", Asset<AudioClip>(clip)), ("loop", true));

    /// <summary>
    /// y is always 0, the plane that NavMesh.SamplePosition treats as navmesh; a layer name that is
    /// not registered gives layer -1.
    /// </summary>
    static GameObject Object(string name, float x = 0, float z = 0, string tag = "Untagged", string layer = "Default", bool active = true)
    {
        var g = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer(layer) };
        g.transform.position = new Vector3(x, 0, z);
        // The constructor has already put the object in the scene list, so inactive objects stay
        // reachable by Host.Find, though not by GameObject.Find.
        g.SetActive(active);
        return g;
    }

    // Sets the fields as Unity's serializer does from the scene, private [SerializeField] ones too.
    static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component, new()
    {
        // Fields are set right after AddComponent and before the script's Awake, which runs on the
        // next frame, so they are in place as serialized data would be.
        var component = g.AddComponent<T>();
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
        return component;
    }

    // Missing art and sound: blank named placeholders.
    static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };
}
