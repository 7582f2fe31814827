// Stand-in for the Unity player's scene and prefab files: builds the main scene's objects with the
// game's components and inspector fields, registers the prefabs and loads levels, all as blank
// placeholders (no meshes, art or animation clips).
using System;
using UnityEngine;

public static class Scene {
    public static readonly string[] Maps = { "Lvl0", "lvl4", "lvl6", "lvl20", "lvl12", "lvl17", "lvl24", "lvl27" };

    public static void Build() {
        GameObject game = Inactive("Game");
        game.AddComponent<Mouse>();
        game.AddComponent<StartGame>();
        game.AddComponent<GuiInterface>();
        game.AddComponent<Sounds>();
        game.SetActive(true);

        GameObject cameraCenter = new GameObject("CameraCenter");
        GameObject cameraObject = Inactive("Camera");
        cameraObject.transform.parent = cameraCenter.transform;
        cameraObject.transform.localPosition = new Vector3(0, 20, 0);
        Camera camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<MouseMove>();
        cameraObject.SetActive(true);
        GameObject background = Inactive("Background");
        background.AddComponent<Sprite>().size = new Vector2(2, 1);
        background.SetActive(true);

        GameObject cursor = Inactive("HexCursor");
        cursor.AddComponent<MeshRenderer>();
        cursor.AddComponent<HexCursor>().Camera0 = camera;
        cursor.SetActive(true);

        GameObject dressingRoom = Inactive("DressingRoom");
        GameObject doll = Character("Doll", true);
        doll.AddComponent<DollShift>();
        doll.transform.parent = dressingRoom.transform;
        GameObject battleControls = Inactive("BattleControls");
        GameObject lobbyObject = Inactive("Lobby");
        Lobby lobby = lobbyObject.AddComponent<Lobby>();
        lobby.Doll = doll.GetComponent<VisualEuipment>();
        lobby.bodyCustom = doll.GetComponent<BodyCustom>();
        lobby.CameraCenter = cameraCenter.transform;
        lobby.BattleControls = battleControls;
        lobby.DressingRoom = dressingRoom;
        dressingRoom.SetActive(true);
        lobbyObject.SetActive(true);

        Engine.AddAsset("Characters/0SecondChar/Player", Character("Player", false));
        Engine.AddAsset("Characters/0SecondChar/1_mob", Character("1_mob", false));
        GameObject hex = new GameObject("HexNew");
        hex.AddComponent<MeshRenderer>();
        Engine.AddAsset("Enveroment/HexNew", hex);
        GameObject specialHex = Inactive("HexNewSpecial");
        specialHex.AddComponent<MeshRenderer>();
        specialHex.AddComponent<SpecialHexCellParams>();
        specialHex.SetActive(true);
        Engine.AddAsset("Enveroment/HexNewSpecial", specialHex);

        // Levels come from LoadLevel, which builds each one in code from its map mask, whereas
        // Unity loads a level as the named scene file with the objects saved in it.
        Engine.LevelLoader = LoadLevel;
    }

    static GameObject Inactive(string name) {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    /// <summary>
    /// A fighter or the lobby doll: one child part for each item that has a visual object.
    /// </summary>
    static GameObject Character(string name, bool inLobby) {
        GameObject character = Inactive(name);
        Animator animator = character.AddComponent<Animator>();
        BattleScene battleScene = character.AddComponent<BattleScene>();
        battleScene.Anim = animator;
        battleScene.InLobby = inLobby;
        character.AddComponent<VisualEuipment>();
        character.AddComponent<BodyCustom>();
        character.AddComponent<AudioSource>();
        foreach (ItemTemplate item in VirtualItemDB.GetItems()) {
            if (item.VisualObjectPath != "none" && !string.IsNullOrEmpty(item.VisualObjectPath)) {
                new GameObject(item.VisualObjectPath).transform.parent = character.transform;
            }
        }
        character.SetActive(true);
        return character;
    }

    /// <summary>
    /// A level holds its CurrentScene: a home on the hero's spawn cell and, but on the last map, a
    /// door in the far corner to the next map.
    /// </summary>
    static void LoadLevel(string name) {
        GameObject level = Inactive(name);
        MyUtils.PushString map = new MyUtils.PushString(((TextAsset)Resources.Load("MapMasks/" + name)).text);
        int[] grid = map.GetInts("grid");
        int[] size = map.GetInts("size");
        int spawn = Array.FindIndex(grid, v => (v & 0xFFFF) == (int)SpecialHexCellParams.CellType.PlayersSpawn1);
        GameObject home = new GameObject("Home");
        home.transform.position = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(spawn / size[1], spawn % size[1]));
        home.transform.parent = level.transform;
        CurrentScene scene = level.AddComponent<CurrentScene>();
        int next = Array.FindIndex(Maps, m => m.Equals(name, StringComparison.OrdinalIgnoreCase)) + 1;
        if (next > 0 && next < Maps.Length) {
            GameObject door = new GameObject("Door");
            door.transform.position = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(size[0] - 1, size[1] - 1));
            door.transform.parent = level.transform;
            door.AddComponent<rot>();
            scene.KeyObjects = new[] { home.transform, door.transform };
            scene.Type = new[] { SpecialHexCellParams.CellType.Home, SpecialHexCellParams.CellType.PlayersSpawn1 };
            scene.Where = new[] { string.Empty, Maps[next] };
        } else {
            scene.KeyObjects = new[] { home.transform };
            scene.Type = new[] { SpecialHexCellParams.CellType.Home };
            scene.Where = new[] { string.Empty };
        }
        GameObject torch = new GameObject("Torch");
        torch.transform.parent = level.transform;
        GameObject cap = new GameObject("Cap");
        cap.transform.parent = torch.transform;
        TorchCapWind wind = torch.AddComponent<TorchCapWind>();
        wind.light = torch.AddComponent<Light>();
        wind.capRigidbody = cap.AddComponent<Rigidbody>();
        GameObject fire = new GameObject("Fire");
        fire.transform.parent = level.transform;
        GameObject flames = Inactive("Flames");
        flames.transform.parent = fire.transform;
        flames.AddComponent<RacshasLight>().RLight = flames.AddComponent<Light>();
        fire.AddComponent<RacshasFireOn>().enabledObjects = flames;
        level.SetActive(true);
    }
}
