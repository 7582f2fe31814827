/*
 * Runs one turn-based hex battle on an additively loaded scene. LoadObstacles reads a map mask,
 * builds the pathfinding grid and spawns the local player, preset mobs and random chaos mobs as
 * VisualPlayer entries in Players, then draws the hex tiles. TimePassed is the turn scheduler: it
 * picks the living unit with the lowest CurrentTime, subtracts that time from every living unit,
 * and either hands control to the local player or runs AiTurn after a delay. Each VisualPlayer
 * action sets its own CurrentTime cost and schedules TimePassed again, so the loop continues until
 * OnlyOneTeam or the local player's death ends it. Update and DrawGUI drive the camera and overlay
 * each frame, and Stop or Reload tear the scene down through RemoveTrash, which installs a fresh
 * Location on Lobby.self.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityTimer;
using MyUtils;
using Object = UnityEngine.Object;

public class Location {

    /// <summary>
    /// Transform shared with Lobby.self. Update eases it toward CameraCenterMoveTo, pans it from
    /// keys and screen edges, and clamps it to cameraMoveLimit.
    /// </summary>
    public Transform CameraCenter;
    /// <summary>
    /// Update treats Vector3.one * 1000 as "no target" and eases toward any other value, including
    /// the default zero, resetting it to the sentinel once the camera arrives.
    /// </summary>
    public Vector3 CameraCenterMoveTo;

    /// <summary>
    /// When set, Update re-targets CameraCenterMoveTo to this transform every frame, so the camera
    /// follows a moving unit. TimePassed sets it for AI turns and clears it otherwise.
    /// </summary>
    private Transform CameraCenterMoveToTransform;
    /// <summary>
    /// Hex tile prefab, loaded on the first LoadObstacles and instanced by DrawField for each free
    /// cell.
    /// </summary>
    private GameObject Hex = null;
    /// <summary>
    /// Rebuilt by each LoadObstacles. Cells are marked blocked for obstacles and spawned units; the
    /// mark follows units through PathFindMoveObstacle and is cleared when a unit dies.
    /// </summary>
    private PathFind.World FindPathWorld;
    /// <summary>
    /// Parent of all spawned units and tiles, so RemoveTrash can destroy the whole battle with one
    /// DestroyImmediate.
    /// </summary>
    private GameObject _rootGameObject;
    private GameObject prefab;

    private int sizeX, sizeY;
    /// <summary>
    /// Scale for the time bar in DrawGUI: a CurrentTime of 500 fills half the bar, and values above
    /// 1000 wrap as handled in DrawBar.
    /// </summary>
    private float maxTime = 1000f;

    /// <summary>
    /// Keyed by Player.id. SortedList.Add throws on a duplicate key, so every spawned unit needs a
    /// distinct id. Indexing Values walks the units in id order.
    /// </summary>
    public SortedList<int, VisualPlayer> Players = new SortedList<int, VisualPlayer>();

    /// <summary>
    /// Set by LoadObstacles. On a win, TimePassed uses it to record the room as visited and to
    /// register its portal.
    /// </summary>
    private string locationName = string.Empty;

    /// <summary>
    /// Cells of mask type 3. GetTypeForAvailableCellActions and DrawField consult it, and
    /// LoadObstacles replaces it wholesale after reading the grid.
    /// </summary>
    public List<Vector2i> Obstacles = new List<Vector2i>();
    /// <summary>
    /// The clamp in Update reads this as min x, min z, max x, max z, not as a position and size.
    /// LoadObstacles overwrites it from the map's limits.
    /// </summary>
    private Rect cameraMoveLimit = new Rect(2, 10, 20, 31);

    /// <summary>
    /// Requires Lobby.self to exist, because the camera transform is taken from it.
    /// </summary>
    public Location() {
        CameraCenter = Lobby.self.CameraCenter;
    }

    public int SizeX {
        get { return sizeX; }
    }

    public int SizeY {
        get { return sizeY; }
    }

    /// <summary>
    /// Удаление игровой сцены из памяти
    /// </summary>
    public void RemoveTrash() {
        // Destroying the root removes every unit and tile. Replacing Lobby.self.CurrentLocation
        // means any later call has to go through Lobby.self rather than this instance, as Reload
        // does.
        Object.DestroyImmediate(_rootGameObject);
        Players.Clear();
        Lobby.self.CurrentLocation = new Location();
    }

    /// <summary>
    /// Entry point for a fresh battle: restores the local player fully, swaps the lobby UI for
    /// battle controls, loads the scene additively and reads its mask. The final TimePassed call
    /// starts the turn loop.
    /// </summary>
    public void Load(string locationName) {
        StartGame.Player1.RegenLimbsFull();
        StartGame.Player1.AddHP(10000);
        StartGame.Player1.AddSP(10000);
        StartGame.Player1.ClearVisitedRooms();
        StartGame.Player1.Status = Player.BasicStatus.OnLocation;

        Lobby.self.DressingRoom.SetActive(false);
        Lobby.self.BattleControls.SetActive(true);

        Application.LoadLevelAdditive(locationName);
        LoadObstacles(locationName);

        // Switches to Music[0] when nothing is playing or Music[1] is playing; any other track
        // keeps playing.
        if (!Sounds.Self.Source.isPlaying || Sounds.Self.Source.clip == Sounds.Self.Music[1]) {
            Sounds.Self.Source.clip = Sounds.Self.Music[0];
            Sounds.Self.Source.Play();
        }

        TimePassed();
    }

    /// <summary>
    /// Reload runs on the old instance, but after RemoveTrash the new Location is
    /// Lobby.self.CurrentLocation, so the mask load and the first TimePassed are sent there. place
    /// chooses which spawn cell type the local player appears on.
    /// </summary>
    public void Reload(string locationName, SpecialHexCellParams.CellType place) {
        // Cleared first so the player cannot act during the switch; TimePassed hands the turn
        // back.
        StartGame.Player1.YouTurn = false;
        RemoveTrash();
        CurrentScene.Self.Stop();
        StartGame.Player1.Status = Player.BasicStatus.OnLocation;
        Application.LoadLevelAdditive(locationName);
        Lobby.self.CurrentLocation.LoadObstacles(locationName, place);
        Lobby.self.CurrentLocation.TimePassed();
    }

    /// <summary>
    /// Ends the battle and returns to town. It resets time scale, effects, limbs, defence, HP and
    /// SP, tears down the scene and restores the lobby UI. TimePassed calls it two seconds after
    /// the local player dies.
    /// </summary>
    public void Stop() {
        Time.timeScale = 1f;
        Portals.StrengerNextAppearance = 0;
        GuiInterface.CurrentTab = "Character";
        StartGame.Player1.Detoxication(100000);
        StartGame.Player1.RegenLimbsFull();
        StartGame.Player1.ResetDefence();
        StartGame.Player1.AddHP(10000);
        StartGame.Player1.AddSP(10000);
        RemoveTrash();
        CurrentScene.Self.Stop();
        StartGame.Player1.Status = Player.BasicStatus.InTown;
        Lobby.self.DressingRoom.SetActive(true);
        Lobby.self.BattleControls.SetActive(false);
        Sounds.Self.MusicVolumeDown = 1;
    }

    /// <summary>
    /// Advances each unit's walk by Time.deltaTime, so it has to run once per frame for a walk to
    /// last timerSlower seconds.
    /// </summary>
    public void ProcessingMovements() {
        for (int i = 0; i < Players.Count; i++) {
            Players.Values[i].Move();
        }
    }

    /// <summary>
    /// Returns null when the local player has no entry in Players, for example before LoadObstacles
    /// or after RemoveTrash.
    /// </summary>
    public VisualPlayer GetPlayer() {
        return Players.ContainsKey(StartGame.Player1.id) ? Players[StartGame.Player1.id] : null;
    }

    /// <summary>
    /// Chooses the action menu for a clicked cell in priority order: obstacle, the local player's
    /// own cell, a living unit, then empty cells split by direction. Dead units do not count as
    /// occupants, so their cells fall through to the empty-cell checks. The local player must be in
    /// Players, because the indexer is used without a check.
    /// </summary>
    public ActionMenu.MenuType GetTypeForAvailableCellActions(Vector2i cellCoord) {
        if (Obstacles.Contains(cellCoord)) {
            return ActionMenu.MenuType.OnObstacles;
        }

        for (int i = 0; i < Players.Count; i++) {
            if (Players.Values[i].Coord == cellCoord) {
                if (Players.Keys[i] == StartGame.Player1.id) {
                    return ActionMenu.MenuType.OnSelf;
                }
                if (!Players.Values[i].die) {
                    return Players.Values[i].Team != Players[StartGame.Player1.id].Team ? ActionMenu.MenuType.OnEnemy : ActionMenu.MenuType.OnEnemy;
                }
            }
        }

        // Compares the hex direction from the player to the cell with the player's facing. With a
        // facing of 60, a cell at direction 240 gives |240 - 60| = 180, a back cell. With a facing
        // of 0, a cell at 60 gives 60, a front cell.
        int angle = Mathf.Abs(Vector2i.Zero.HexAngle(cellCoord - Players[StartGame.Player1.id].Coord, Players[StartGame.Player1.id].Coord.x) - Players[StartGame.Player1.id].Angle);
        if (angle == 180 || angle == 120 || angle == 240) {
            return ActionMenu.MenuType.OnBackEmptyCell;
        }

        return ActionMenu.MenuType.OnEmptyCell;
    }

    /// <summary>
    /// Splits a 32-bit grid value into its low and high 16 bits. Example: 60 * 65536 + 3 = 3932163
    /// gives [3, 60]. LoadObstacles reads the low half as the cell type and the high half as a
    /// spawn angle.
    /// </summary>
    public static short[] ConvertIntTo2Short(int number) {
        return new[] {
                         (short) number, (short) (number >> 16)
                     };
    }

    /// <summary>
    /// Keeps the pathfinding grid in step with a unit's move: the cell it leaves becomes free and
    /// the target cell becomes blocked, so other units route around it.
    /// </summary>
    public void PathFindMoveObstacle(Vector2i from, Vector2i to) {
        FindPathWorld.MarkPosition(from, false);
        FindPathWorld.MarkPosition(to, true);
    }

    public void PathFindRemoveObstacle(Vector2i position) {
        FindPathWorld.MarkPosition(position, false);
    }

    /// <summary>
    /// Returns only the next step of the path, not the whole route. When no path exists, it returns
    /// from, which AiTurn uses as its "unreachable" test.
    /// </summary>
    public Vector2i FindPath(Vector2i from, Vector2i to) {
        PathFind.SearchNode node = PathFind.PathFinder.FindPath(FindPathWorld, new PathFind.Point3D(from.x, from.y, 0),
                                                                new PathFind.Point3D(to.x, to.y, 0));
        return node != null && node.next != null ? new Vector2i(node.next.position.X, node.next.position.Y) : from;
    }

    /// <summary>
    /// Builds the battle from the text asset MapMasks/&lt;mapName&gt;, which must contain grid,
    /// size and limits integer arrays. grid is read with one running index, x outer and y inner, so
    /// it needs size[0] * size[1] entries in that order. Each cell becomes an obstacle, a chaos
    /// candidate, a spawn for the local player or a preset mob, or stays free. Units spawn as their
    /// cells are met; chaos mobs are added afterwards and the tiles drawn last.
    /// </summary>
    public void LoadObstacles(string mapName, SpecialHexCellParams.CellType place = SpecialHexCellParams.CellType.PlayersSpawn1) {
        // Decremented on every map load, reloads included.
        Portals.StrengerNextAppearance--;
        locationName = mapName;
        List<Vector2i> chaosCells = new List<Vector2i>();
        if (Portals.GetRoomName(mapName) != string.Empty) {
            // Shows the room name after 0.2 seconds rather than at once.
            new Timer(() => DamageNumbers.AddNumber(0, 0, Portals.GetRoomName(mapName), Color.white, 2), 0.2f);
        }
        // Kept across loads, so repeated loads on the same instance reuse one root.
        if (_rootGameObject == null) {
            _rootGameObject = new GameObject();
            _rootGameObject.name = "locationGameObject";
        }
        List<Vector2i> obstacles = new List<Vector2i>();
        PushString buffer = new PushString(((TextAsset) Resources.Load("MapMasks/" + mapName)).text);
        int[] grid = buffer.GetInts("grid");
        int[] size = buffer.GetInts("size");
        int[] limits = buffer.GetInts("limits");

        // A new world on each load, so marks from an earlier map are dropped.
        FindPathWorld = new PathFind.World(new Vector2i(size[0], size[1]));

        cameraMoveLimit = new Rect(limits[0], limits[1], limits[2], limits[3]);

        int iter = 0;
        for (int i = 0; i < size[0]; i++) {
            for (int j = 0; j < size[1]; j++) {
                short[] converted = ConvertIntTo2Short(grid[iter]);
                if (converted[0] == 3) // instance box
                {
                    obstacles.Add(new Vector2i(i, j));
                    FindPathWorld.MarkPosition(new Vector2i(i, j), true);
                }
                else if (Portals.Chaos && converted[0] != 1 && converted[0] != 4 && converted[0] != 5 && converted[0] != 6 && !Portals.PortalIsFound(mapName)
                         && converted[0] != 107 && converted[0] != 109 && converted[0] != 112 && converted[0] != 114) {
                    // In chaos mode on a room whose portal is not found, every cell whose type is
                    // outside the excluded list becomes a chaos candidate and is left unmarked.
                    // Only the excluded types and type 3 can then reach the spawn branch below.
                    chaosCells.Add(new Vector2i(i, j));
                }
                else if (converted[0] == (int)place || (converted[0] > 100 && !StartGame.Player1.RoomIsVisited(mapName) && !Portals.PortalIsFound(mapName))) {
                    // Reached for the spawn cell matching place, and for mob cells (type above
                    // 100) only while the room is neither visited nor has a found portal, so a
                    // cleared room reloads without its mobs.
                    FindPathWorld.MarkPosition(new Vector2i(i, j), true);
                    if (converted[0] == (int)place) {
                        prefab = Resources.Load("Characters/0SecondChar/Player") as GameObject;
                    }
                    else {
                        prefab = Resources.Load("Characters/0SecondChar/1_mob") as GameObject;
                    }
                    GameObject result = Object.Instantiate(prefab) as GameObject;

                    result.transform.parent = _rootGameObject.transform;
                    Player pl = null;
                    if (converted[0] == (int)place) {
                        pl = StartGame.Player1;
                        if (!Portals.Chaos) {
                            // Outside chaos the local player starts at time 0 and takes the first
                            // turn. In chaos mode a random start can let a mob act first.
                            pl.CurrentTime = 0;
                        }
                        else {
                            pl.CurrentTime = UnityEngine.Random.Range(0, pl.SpeedTime);
                        }
                    }
                    else if (converted[0] > 100) {
                        // The preset index is the cell value minus 100: a value of 105 creates
                        // preset 5.
                        pl = PlayersPresets.CreatePlayer(converted[0] - 100);
                        pl.CurrentTime = UnityEngine.Random.Range(0, pl.SpeedTime);
                    }
                    // Mobs get team 2 and the local player team 1. The high 16 bits of the cell
                    // value become the initial facing.
                    Players.Add(pl.id, new VisualPlayer(pl, result, new Vector2i(i, j), pl.Name, converted[0] > 100 ? 2 : 1, converted[1], this));
                    // Only the unit with id 0 places the camera, offsetting its yaw by 255 degrees
                    // from the spawn angle.
                    if (pl.id == 0) {
                        CameraCenter.position = result.transform.position + Vector3.up * 1.5f;
                        CameraCenter.localEulerAngles = new Vector3(CameraCenter.localEulerAngles.x, converted[1] + 255,
                                                                    CameraCenter.localEulerAngles.z);
                    }
                }
                // Incremented for every cell, whatever branch ran, so grid stays aligned with (i,
                // j).
                iter++;
            }
        }

        if (Portals.Chaos && !Portals.PortalIsFound(mapName)) {
            // Random.Range with ints excludes the upper bound. At level 0 this is Range(1, 3), so
            // one or two mobs; at level 10, one to four; from level 15 the Min(6, ...) cap gives
            // one to five.
            int count = UnityEngine.Random.Range(1, Mathf.Min(6, 3 + StartGame.Player1.Lvl / 5));
            for (int a = 0; a < count; a++) {
                // Stops early when there are fewer candidate cells than mobs rolled.
                if (chaosCells.Count == 0) {
                    break;
                }
                int chaosIndex = UnityEngine.Random.Range(0, chaosCells.Count);
                Vector2i chaosPos = chaosCells[chaosIndex];
                // Removing the chosen cell keeps two chaos mobs from landing on the same cell.
                chaosCells.RemoveAt(chaosIndex);

                FindPathWorld.MarkPosition(chaosPos, true);
                prefab = Resources.Load("Characters/0SecondChar/1_mob") as GameObject;

                GameObject result = Object.Instantiate(prefab) as GameObject;
                result.transform.parent = _rootGameObject.transform;
                // Every chaos mob uses preset 100 and is given one of six hex facings at random.
                Player pl = PlayersPresets.CreatePlayer(100);
                pl.CurrentTime = UnityEngine.Random.Range(0, pl.SpeedTime);

                Players.Add(pl.id, new VisualPlayer(pl, result, chaosPos, pl.Name, 2, new[] {
                                                                                                 0, 60, 120, 180, -60, -120
                                                                                             } [UnityEngine.Random.Range(0, 6)], this));
            }
        }

        sizeX = size[0];
        sizeY = size[1];
        // Assigned after the loop, so Obstacles still holds the previous map's list while the grid
        // is being read.
        Obstacles = obstacles;
        if (Hex == null) {
            Hex = Resources.Load("Enveroment/HexNew") as GameObject;
        }
        // Depends on sizeX, sizeY and Obstacles being set above.
        DrawField();
    }

    private void CreateChaos() {
        
    }

    /// <summary>
    /// Draws one 117-pixel bar centred on position.x. For textures other than 98, values are
    /// clamped to 0..1 and a red trailing bar of width percentOld sits under the current bar, so a
    /// drop leaves red visible. Texture 98 instead allows values above 1 and shows the overflow by
    /// tinting.
    /// </summary>
    public static void DrawBar(Vector2 position, float percent, float percentOld, int texture) {
        if (texture != 98 && percent > 1) {
            percent = 1;
        }
        if (percent < 0) {
            percent = 0;
        }
        if (percentOld > 1) {
            percentOld = 1;
        }
        if (percentOld < 0) {
            percentOld = 0;
        }

        if (texture != 98) {
            GUI.color = Color.red;
            GUI.DrawTexture(new Rect(position.x - 58, position.y + 1, 117 * percentOld, 3), GuiInterface.Textures[119]);
            GUI.color = Color.white;
            GUI.DrawTexture(new Rect(position.x - 58, position.y, 117 * percent, 5), GuiInterface.Textures[texture]);
        }
        else {
            // An overflowing value first draws a full bar tinted one step, then draws the
            // fractional part on top tinted one step further. Example: 2.3 draws a full bar with
            // green reduced by 0.1, then a 0.3-wide bar with green reduced by 0.2.
            if (percent > 1) {
                GUI.color = Color.white - Color.green * Mathf.Floor(percent - 1) * 0.1f;
                GUI.DrawTexture(new Rect(position.x - 58, position.y, 117, 5), GuiInterface.Textures[texture]);
                GUI.color = Color.white - Color.green * Mathf.Floor(percent) * 0.1f;
            }
            GUI.DrawTexture(new Rect(position.x - 58, position.y, 117 * (percent - Mathf.Floor(percent)), 5), GuiInterface.Textures[texture]);
            GUI.color = Color.white;
        }
    }

    /// <summary>
    /// Runs every frame. It regenerates the local player after a battle, moves and clamps the
    /// camera, and eases every unit's bars.
    /// </summary>
    public void Update() {
        if (StartGame.Player1.Status == Player.BasicStatus.AfterBattle && StartGame.Player1.HP > 0) {
            // Converts frame time into game time at 1500 units per second, never less than 1. At
            // 60 fps that is 25 per frame.
            int spendTime = Mathf.Max(1, (int) (Time.deltaTime * 1500));
            StartGame.Player1.RegenSP(spendTime);
            StartGame.Player1.RegenLimbs(spendTime);
            StartGame.Player1.Detoxication(spendTime);
        }

        if (CameraCenterMoveToTransform != null) {
            CameraCenterMoveTo = CameraCenterMoveToTransform.position + Vector3.up * 1.5f;
        }

        if (CameraCenterMoveTo != Vector3.one * 1000) {
            // Each frame moves a deltaTime * 4 share of the way toward the target, so the ease
            // depends on frame rate. At 60 fps that is about 6.7 percent of the remaining distance
            // per frame.
            CameraCenter.position = CameraCenter.position * Mathf.Max(0, 1 - Time.deltaTime * 4) + CameraCenterMoveTo * Mathf.Min(1, Time.deltaTime * 4);
            // Snaps and clears the target once within 0.02, which also hands control back to
            // manual panning.
            if (Vector3.Distance(CameraCenter.position, CameraCenterMoveTo) < 0.02f) {
                CameraCenter.position = CameraCenterMoveTo;
                CameraCenterMoveTo = Vector3.one * 1000;
            }
        }
        else if (GuiInterface.Focus) {
            // Manual panning only works on the local player's turn or after the battle.
            if (StartGame.Player1.YouTurn || StartGame.Player1.Status == Player.BasicStatus.AfterBattle) {
                int speedMoveCamera = 10;
                // Corner or diagonal movement lowers the speed from 10 to 7, so the two combined
                // axes move about 9.9 units per second instead of 14.
                if ((Mouse.curentMousePositionX < 5 || Mouse.curentMousePositionX > Screen.width - 5) &&
                    (Screen.height - Mouse.curentMousePositionY > Screen.height - 5 || Screen.height - Mouse.curentMousePositionY < 5) ||
                    ((Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D)) && (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S)))) {
                    speedMoveCamera = 7;
                }
                if (Mouse.curentMousePositionX < 5 || Input.GetKey(KeyCode.A)) {
                    CameraCenter.Translate(-Time.deltaTime * speedMoveCamera, 0, 0);
                }
                if (Mouse.curentMousePositionX > Screen.width - 5 || Input.GetKey(KeyCode.D)) {
                    CameraCenter.Translate(Time.deltaTime * speedMoveCamera, 0, 0);
                }
                if (Screen.height - Mouse.curentMousePositionY > Screen.height - 5 || Input.GetKey(KeyCode.S)) {
                    // Pitch is zeroed before Translate so the move stays in the horizontal plane
                    // along the yaw, then the pitch is restored.
                    Vector3 angle = CameraCenter.eulerAngles;
                    CameraCenter.eulerAngles = new Vector3(0, angle.y, 0);
                    CameraCenter.Translate(0, 0, -Time.deltaTime * speedMoveCamera);
                    CameraCenter.eulerAngles = new Vector3(angle.x, angle.y, 0);
                }
                if (Screen.height - Mouse.curentMousePositionY < 5 || Input.GetKey(KeyCode.W)) {
                    Vector3 angle = CameraCenter.eulerAngles;
                    CameraCenter.eulerAngles = new Vector3(0, angle.y, 0);
                    CameraCenter.Translate(0, 0, Time.deltaTime * speedMoveCamera);
                    CameraCenter.eulerAngles = new Vector3(angle.x, angle.y, 0);
                }
            }
        }
        // The clamp runs after any movement, eased moves included, so the camera stays inside the
        // limits read from the map.
        Vector3 pos = CameraCenter.position;
        if (pos.x < cameraMoveLimit.x) {
            pos.x = cameraMoveLimit.x;
        }
        if (pos.z < cameraMoveLimit.y) {
            pos.z = cameraMoveLimit.y;
        }
        if (pos.x > cameraMoveLimit.width) {
            pos.x = cameraMoveLimit.width;
        }
        if (pos.z > cameraMoveLimit.height) {
            pos.z = cameraMoveLimit.height;
        }
        CameraCenter.position = pos;

        for (int i = 0; i < Players.Count; i++) {
            Players.Values[i].AnimateBars();
        }
    }

    /// <summary>
    /// Immediate-mode battle GUI: an inventory toggle after a win, bars and team markers over
    /// living units, a stats box for the hovered cell, effect icons, limb states and the current
    /// scene's own drawing.
    /// </summary>
    public void DrawGUI() {
        if (StartGame.Player1.Status == Player.BasicStatus.AfterBattle && StartGame.Player1.HP > 0) {
            if (GUI.Button(new Rect(20, 20, 148, 35), Localization.GetPhrase("inventory"), "LobbyMediumButton")) {
                if (GuiInterface.CurrentTab != "BattleInventory") {
                    ShopInterface.Reset();
                    GuiInterface.CurrentTab = "BattleInventory";
                }
                else {
                    GuiInterface.CurrentTab = string.Empty;
                }
            }
        }
        for (int i = 0; i < Players.Count; i++) {
            VisualPlayer pl = Players.Values[i];
            if (pl.Player.HP != 0 && !pl.die) {
                // Projects a point half a unit below the unit into screen space and flips Y into
                // GUI coordinates, which grow downward.
                Vector2 guiPosition = HexCursor.Self.Camera0.WorldToScreenPoint(pl.GO.transform.position - Vector3.up * 0.5f);
                guiPosition.y = Screen.height - guiPosition.y - 20;
                guiPosition.y += 35;
                GUI.DrawTexture(new Rect(guiPosition.x - 59, guiPosition.y - 1, 119, 19), GuiInterface.Textures[97]);
                // The marker compares each unit with the local player's team, so a unit turned by
                // a Hypnotic hit switches marker.
                if(pl.Team != Players[StartGame.Player1.id].Team) {
                    GUI.DrawTexture(new Rect(guiPosition.x - 16, guiPosition.y + 22, 32, 15), GuiInterface.Textures[151]);
                } else {
                    GUI.DrawTexture(new Rect(guiPosition.x - 16, guiPosition.y + 22, 32, 15), GuiInterface.Textures[152]);
                }

                DrawBar(guiPosition, pl.Player.PercentHp, pl.PercentHPOld, 99);
                DrawBar(guiPosition + Vector2.up * 6, pl.Player.PercentSp, pl.PercentSPOld, 100);
                // The same value is passed as current and old, so the time bar has no trailing
                // part.
                DrawBar(guiPosition + Vector2.up * 12, pl.Player.CurrentTime / maxTime, pl.Player.CurrentTime / maxTime, 98);
            }
        }
        if (StartGame.Player1.YouTurn && !ActionMenu.ActionMenu0.Enable) {
            // Uses the lookup that includes dead units; the HP check below hides them.
            Player pl = GetPlayerFromCoord(ActionMenu.ActionMenu0.HexCoord);
            if (ActionMenu.ActionMenu0.Type == ActionMenu.MenuType.OnEmptyCell
                || ActionMenu.ActionMenu0.Type == ActionMenu.MenuType.OnSelf) {
                if (pl != null && pl.HP > 0) {
                    GUI.Box(new Rect(-5, 0, Screen.width + 10, 70),
                            Localization.GetPhrase("healthpoints") + ": " + pl.HP + "/" + pl.MaxHP + "\n" +
                            Localization.GetPhrase("staminapoints") + ": " + (int) pl.SP + "/" + pl.MaxSP + "\n" +
                            Localization.GetPhrase("time") + ": " + (int) pl.CurrentTime);
                }
            }
        }

        int curTabOffset = 0;
        if (GuiInterface.CurrentTab == "BattleInventory") {
            // Shifts the icon columns right while the battle inventory is open.
            curTabOffset = 490;
        }
        int offset = 0;
        // Each active effect takes the next 60-pixel slot down, so inactive effects leave no gaps.
        for (int i = 0; i < StartGame.Player1.Effects.Length; i++) {
            if (StartGame.Player1.Effects[i] > 0) {
                switch (i) {
                    case 0:
                        GUI.Label(new Rect(40 + curTabOffset, Screen.height - 420 + offset * 60, 60, 60), GuiInterface.Textures[173]);
                        break;
                    case 1:
                        GUI.Label(new Rect(40 + curTabOffset, Screen.height - 420 + offset * 60, 60, 60), GuiInterface.Textures[176]);
                        break;
                    case 2:
                        GUI.Label(new Rect(40 + curTabOffset, Screen.height - 420 + offset * 60, 60, 60), GuiInterface.Textures[174]);
                        break;
                    case 3:
                        GUI.Label(new Rect(40 + curTabOffset, Screen.height - 420 + offset * 60, 60, 60), GuiInterface.Textures[175]);
                        break;
                }
                offset++;
            }
        }

        for (int i = 0; i < StartGame.Player1.DamagedLimbs.Length; i++) {
            // Values above 10000 mark a broken limb (Attack sets 1,000,000 on a critical limb hit)
            // and draw black. Any damage, or FleeFactor 0 for index 1, draws red. All limb icons
            // share one position and are layered.
            if (StartGame.Player1.DamagedLimbs[i] > 10000) {
                GUI.color = Color.black;
            }
            else if (StartGame.Player1.DamagedLimbs[i] > 0 || (StartGame.Player1.FleeFactor == 0 && i == 1)) {
                GUI.color = Color.red;
            }
            switch (i) {
                case 1:
                    Drawing.DrawTexture(40 + curTabOffset, Screen.height - 150, GuiInterface.Textures[179]);
                    break;
                case 2:
                    Drawing.DrawTexture(40 + curTabOffset, Screen.height - 150, GuiInterface.Textures[165]);
                    break;
                case 0:
                    Drawing.DrawTexture(40 + curTabOffset, Screen.height - 150, GuiInterface.Textures[166]);
                    break;
                case 3:
                    Drawing.DrawTexture(40 + curTabOffset, Screen.height - 150, GuiInterface.Textures[167]);
                    break;
                case 5:
                    Drawing.DrawTexture(40 + curTabOffset, Screen.height - 150, GuiInterface.Textures[168]);
                    break;
                case 4:
                    Drawing.DrawTexture(40 + curTabOffset, Screen.height - 150, GuiInterface.Textures[169]);
                    break;
            }

            // Reset for each limb so the tint does not carry over to the next icon or later GUI.
            GUI.color = Color.white;
        }

        if (CurrentScene.Self != null && GuiInterface.CurrentTab != "BattleInventory" && StartGame.Player1.YouTurn && !ActionMenu.ActionMenu0.Enable) {
            CurrentScene.Self.Draw();
        }
    }

    /// <summary>
    /// Moves the battle clock to the next actor. Example: A at 300 and B at 500; A acts, A drops to
    /// 0 and B to 200, and both regenerate for 300.
    /// </summary>
    public void TimePassed() {
        // Ends the battle when one team remains or the local player is at 0 HP.
        if (OnlyOneTeam() || StartGame.Player1.HP == 0) {
            StartGame.Player1.Status = Player.BasicStatus.AfterBattle;
            if (StartGame.Player1.HP == 0) {
                // Integer division: 250 gold loses 12, and under 20 gold loses nothing.
                StartGame.Player1.Gold -= StartGame.Player1.Gold / 20;
                new Timer(() => {
                    Stop();
                }, 2f);
            }
            else // win
            {
                // After a win the player keeps control, so they can pan the camera and open the
                // inventory.
                StartGame.Player1.YouTurn = true;
                CameraCenterMoveToTransform = null;
                StartGame.Player1.AddVisitedRoom(locationName);
                Sounds.Self.MusicVolumeDown = 1;
                Portals.AddPortalIfThere(locationName);
                CameraCenterMoveTo = GetPlayer().GO.transform.position + Vector3.up * 1.5f;
            }
            return;
        }
        // Picks the living unit with the smallest CurrentTime. On a tie the strict comparison
        // keeps the first in id order.
        VisualPlayer curPlayer = null;
        foreach (VisualPlayer pl in Players.Values) {
            if (!pl.die) {
                if (curPlayer == null || curPlayer.Player.CurrentTime > pl.Player.CurrentTime) {
                    curPlayer = pl;
                }
            }
        }
        CameraCenterMoveTo = curPlayer.GO.transform.position + Vector3.up * 1.5f;
        CameraCenterMoveToTransform = null;

        int spendTime = (int) curPlayer.Player.CurrentTime;
        foreach (VisualPlayer player in Players.Values) {
            if (!player.die) {
                player.Player.CurrentTime -= spendTime;
                player.Player.RegenSP(spendTime);
                player.Player.RegenLimbs(spendTime);
                player.Player.Detoxication(spendTime);
                // A unit in defensive stance regenerates SP three times as fast during the wait.
                if (player.Player.DefensiveStance) {
                    player.Player.RegenSP(spendTime * 2);
                }
            }
        }
        // Clears the acting unit's defence at the start of its own turn, so a stance from Rotate
        // lasts until then.
        curPlayer.Player.ResetDefence();
        if (curPlayer.Player.AI) {
            // Delayed by one second. From then on the camera follows the mob's transform until the
            // next TimePassed clears it.
            new Timer(() => {
                CameraCenterMoveToTransform = curPlayer.GO.transform;
                curPlayer.AiTurn();
            }, 1.0f);
        }
        else {
            Sounds.Self.SourceSounds.PlayOneShot(Sounds.GetSound("gong"), StartGame.SoundVolume);
            DamageNumbers.AddNumber(Screen.width / 2, Screen.height / 2, string.Empty, Color.white, 10);
            StartGame.Player1.YouTurn = true;
            CameraCenterMoveTo = Players[StartGame.Player1.id].GO.transform.position + Vector3.up * 1.5f;
        }
    }

    /// <summary>
    /// Returns true when the attack is avoided. The hit chance is attack minus defence clamped to
    /// 5..95, and Range(0, 100) yields 0..99, so the attack is avoided with probability (100 -
    /// chance) / 100. Example: attack 60 and defence 20 give chance 40, so it is avoided 60 percent
    /// of the time.
    /// </summary>
    public static bool FleeCalc(int defence, int attack) {
        MyUtils.Logger.Warning("att: " + attack + " defence: " + defence + " finalattack: " + Mathf.Min(95, Mathf.Max(5, attack - defence)));
        return (Mathf.Min(95, Mathf.Max(5, attack - defence)) <= UnityEngine.Random.Range(0, 100));
    }

    /// <summary>
    /// Includes dead units, unlike GetVisualPlayerFromCoord.
    /// </summary>
    public Player GetPlayerFromCoord(Vector2i coord) {
        for (int i = 0; i < Players.Count; i++) {
            if (Players.Values[i].Coord == coord) {
                return Players.Values[i].Player;
            }
        }
        return null;
    }

    /// <summary>
    /// Skips dead units, so a corpse on a freed cell does not hide a living unit that later stands
    /// there.
    /// </summary>
    public VisualPlayer GetVisualPlayerFromCoord(Vector2i coord) {
        for (int i = 0; i < Players.Count; i++) {
            if (Players.Values[i].Coord == coord && !Players.Values[i].die) {
                return Players.Values[i];
            }
        }
        return null;
    }

    /// <summary>
    /// True when every living unit shares one team, and also when none is alive. The first living
    /// unit fixes the team to compare against.
    /// </summary>
    private bool OnlyOneTeam() {
        int team = -1;
        foreach (VisualPlayer pl in Players.Values) {
            if (team == -1 && !pl.die) {
                team = pl.Team;
            }
            else if (team != pl.Team && !pl.die) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Places a semi-transparent hex tile slightly above the ground on every cell not in Obstacles,
    /// naming each tile by its grid coordinates.
    /// </summary>
    private void DrawField() {
        for (int i = 0; i < sizeX; i++) {
            for (int j = 0; j < sizeY; j++) {
                try {
                    if (!Obstacles.Contains(new Vector2i(i, j))) {
                        GameObject result = Object.Instantiate(Hex) as GameObject;
                        result.transform.position = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(i, j)) + Vector3.up * 0.01f;
                        result.transform.eulerAngles = new Vector3(90, 0, 0);
                        result.transform.parent = _rootGameObject.transform;
                        result.renderer.material.color = new Color(1f, 1f, 1f, 0.3f);
                        result.name = "[i:" + i + "][j:" + j + "]";
                    }
                }
                // ReSharper disable EmptyGeneralCatchClause
                catch (Exception) {
                    // ReSharper restore EmptyGeneralCatchClause
                }
            }
        }
    }

    /// <summary>
    /// Pairs a Player's stats with its scene object, grid cell and facing, and implements the turn
    /// actions. Each action sets Player.CurrentTime as its cost, clears YouTurn and leads to
    /// another TimePassed.
    /// </summary>
    public class VisualPlayer {
        private Location _location;
        public Player Player;
        public int Team;
        public Vector2i Coord;
        public int Angle;
        /// <summary>
        /// Smoothed copies of the HP and SP fractions. They trail the real values and draw the red
        /// damage bar.
        /// </summary>
        public float PercentHPOld;
        public float PercentSPOld;
        public GameObject GO;
        public string Name;

        /// <summary>
        /// Set by the kill action in Attack. Dead units stay in Players but are ignored by
        /// scheduling, team checks and drawing.
        /// </summary>
        public bool die;
        /// <summary>
        /// Start and end world positions of the current walk; equal values mean the unit is idle.
        /// </summary>
        public Vector3 OldCoord = Vector3.zero;
        public Vector3 NewCoord = Vector3.zero;
        private float timer;
        /// <summary>
        /// Duration in seconds of the current walk, matched to the delay before TimePassed in each
        /// movement action.
        /// </summary>
        public float timerSlower = 1.4f;

        /// <summary>
        /// Applies body and equipment visuals and puts the object on its cell. It does not touch
        /// the pathfinding grid; LoadObstacles marks that itself.
        /// </summary>
        public VisualPlayer(Player player, GameObject gO, Vector2i coord, string name, int team, int angle, Location location) {
            Player = player;
            GO = gO;
            Coord = coord;
            Angle = angle;
            Name = name;
            Team = team;

            GO.GetComponent<BodyCustom>().Set(Player.Constitution);
            GO.GetComponent<VisualEuipment>().Set(Player.SelfInventory.GetEquppedIDMass());

            GO.transform.position = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(Coord.x, Coord.y));
            GO.transform.eulerAngles = new Vector3(0, Angle, 0);

            _location = location;
        }

        public void AnimateBars() {
            // Moves each trailing value 10 percent of the way toward the real one per frame.
            // Example: if HP falls from 1.0 to 0.5, the trail goes 0.95, then 0.905, and so on.
            PercentHPOld = Player.PercentHp * 0.1f + PercentHPOld * 0.9f;
            PercentSPOld = Player.PercentSp * 0.1f + PercentSPOld * 0.9f;
        }

        /// <summary>
        /// Resolves one melee attack immediately and packs the visible outcome into delegates.
        /// preAction and action go to the attacker's BattleScene as PreHitAction and HitAction, and
        /// the HP, SP and time damage plus the next TimePassed are only applied when HitAction
        /// runs. Zones 0 to 5 are body parts; 10 and 11 are special blows on a random zone. The
        /// target must be a living unit on targetPos.
        /// </summary>
        public void Attack(Vector2i targetPos, int where) {
            bool doubleBlow = false;
            System.Action action = () => {};
            System.Action preAction = () => {};
            Angle = Coord.HexAngle(targetPos, Coord.x);
            GO.transform.eulerAngles = new Vector3(0, Angle, 0);
            VisualPlayer whom = _location.GetVisualPlayerFromCoord(targetPos);
            Item weapon = Player.SelfInventory.GetEquppedItem(Inventory.RHand);
            // The difference between the two facings drives both the damage bonuses and whether a
            // block or parry is possible.
            float anglePower = Mathf.Abs(whom.Angle - Angle);
            float timeCoef = 1;
            float damage = Player.Damage;
            float spCost = Player.AttackSpCost;
            int attack = Player.Attack;
            
            
            // Zone 10 is a double blow: 1.5x damage for 1.8x SP.
            if (where == 10) {
                where = UnityEngine.Random.Range(0, 6);
                damage = damage * 1.5f;
                spCost *= 1.8f;
                doubleBlow = true;
            }
            else if(where == 11) {
                where = UnityEngine.Random.Range(0, 6);
                // Zone 11 triples damage and doubles SP cost. It also costs the attacker HP equal
                // to that cost (never below 1), weapon durability and right-hand damage, plus
                // left-hand damage with a two-hand sword.
                damage = damage * 3;
                spCost *= 2f;
                weapon.AddDurability(-2);
                Player.HP = Mathf.Max(1, Player.HP - (int)spCost);
                if (weapon.Type2 == ItemTemplate.ItemAdvansedType.TwoHandSword) {
                    Player.DamagedLimbs[Player.LeftHand] += (int)spCost;
                }
                Player.DamagedLimbs[Player.RightHand] += (int) spCost;
                doubleBlow = true;
            }

            // Defence and absorb use the final zone, so a special blow is defended against the
            // randomly chosen part.
            int defence = whom.Player.GetDefence(where, anglePower);
            int absorb = whom.Player.GetAbsorb(where);

            // Multipliers stack. Example: 100 damage against SteelBody and a defensive stance, at
            // a facing difference of 0, gives 100 * 0.85 * 0.8 * 1.3 = 88.4.
            if (whom.Player.SelfPerks.SteelBody) {
                damage *= 0.85f;
            }

            if (whom.Player.Effects[Player.DefenceEffect] > 0) {
                damage = damage / 2f;
            }

            if(weapon.ItemId == 28 && absorb <= 10 + weapon.Upgrade) {
                damage *= 2;
            }

            if (whom.Player.DefensiveStance)
            {
                damage *= 0.8f;
            }

            // The bonus is largest when both units face the same way (difference 0); differences
            // of 180 or 240 get none.
            if (anglePower == 120) {
                damage *= 1.1f;
            }
            else if (anglePower == 60) {
                damage *= 1.2f;
            }
            else if (anglePower == 0) {
                damage *= 1.3f;
            }

            // SP is spent whether or not the attack lands.
            Player.SP -= spCost;
            int timeDmg = 10;
            float dmgSP = 20;

            // Applied before the roll on every attack, so repeated attacks shrink the defender's
            // FleeFactor geometrically: 1, then 0.6, then 0.36.
            whom.Player.FleeFactor *= 0.6f;
            // On an avoided attack damage becomes 0 and exactly one of three outcomes plays:
            // shield block, parry or dodge.
            if (FleeCalc(defence, attack)) {
                // A shield block needs a shield in the left hand and a facing difference of 120,
                // 180 or 240, and succeeds 3 times in 4.
                if (UnityEngine.Random.Range(0, 4) != 0 && (anglePower == 180 || anglePower == 120 || anglePower == 240)
                                              && whom.Player.SelfInventory.GetEquppedItem(Inventory.LHand).Type1 == ItemTemplate.ItemBasicType.Shield) {
                    whom.Player.SelfInventory.GetEquppedItem(Inventory.LHand).AddDurability(-1);
                    weapon.AddDurability(-1);
                    action += () =>
                          {
                          whom.GO.GetComponent<AudioSource>().PlayOneShot(Sounds.GetSound("swordShield"), StartGame.SoundVolume);
                          DamageNumbers.AddNumber(whom.GO.transform, Localization.GetPhrase("block"), Color.white, 0);
                    };
                    preAction += () =>
                                 {
                                     whom.GO.GetComponent<BattleScene>().index = 8;
                                 };
                }
                else if(!(weapon.ItemId < 0 || UnityEngine.Random.Range(0, 2) != 0 || (anglePower != 180 && anglePower != 120 && anglePower != 240))) {
                    // A parry needs an equipped weapon (ItemId not negative), the same facing
                    // differences as a block, and a 1 in 2 roll. Both weapons lose durability.
                    whom.Player.SelfInventory.GetEquppedItem(Inventory.RHand).AddDurability(-1);
                    weapon.AddDurability(-1);
                    action += () =>
                    {
                        whom.GO.GetComponent<AudioSource>().PlayOneShot(Sounds.GetSound("parry"), StartGame.SoundVolume);
                        DamageNumbers.AddNumber(whom.GO.transform, Localization.GetPhrase("parry"), Color.white, 0);
                    };
                    preAction += () => {
                        whom.GO.GetComponent<BattleScene>().index = 7;
                    };
                }
                else {
                    action += () => {
                        DamageNumbers.AddNumber(whom.GO.transform, Localization.GetPhrase("flee"), Color.white, 0);
                        whom.GO.GetComponent<AudioSource>().PlayOneShot(Sounds.GetSound("swordFlee"), StartGame.SoundVolume);
                    };
                    preAction += () =>
                                 {
                                     whom.GO.GetComponent<BattleScene>().index = 5;
                                 };
                }
                // Zero damage still flows into the shared final action, so an avoided attack still
                // costs the defender 20 SP and 10 time.
                damage = 0;
            }
            else {
                // A Hypnotic weapon makes a defender who is not immune join the attacker's team on a
                // zone-1 hit.
                if (weapon.Mods[Item.Hypnotic] == 1 && !whom.Player.AiControlImmune && weapon.CurrentDurability > 0 && where == 1) {
                    whom.Team = Team;
                }
                // Absorb is reduced by armour penetration, and neither result may go below zero.
                // Example: 50 damage, absorb 20 and penetration 5 give 35.
                damage = Mathf.Max(0, damage - Mathf.Max(0, absorb - weapon.ArmorPenetration));
                if (damage > 0) {
                    if (where == 1) {
                        timeDmg += 20;
                        damage *= 1.1f;
                        // The crit chance in percent is damage as a share of MaxHP times 200: 38.5
                        // damage against 200 MaxHP gives a 38.5 percent chance. The same formula
                        // is used for limbs and Occult.
                        if (damage / whom.Player.MaxHP * 200 > UnityEngine.Random.Range(0, 100)) {
                            // The extra delay grows with weapon weight and shrinks with MaxHP:
                            // MaxHP 1296 and weight 100 add 100.
                            timeDmg += (int) Mathf.Max(0, 129600f / whom.Player.MaxHP * weapon.Weight / 100f);
                            damage *= 1.2f;
                            whom.Player.FleeFactor = 0;
                        }
                        // A head hit records timeDmg, which is 30 plus any crit delay.
                        whom.Player.DamagedLimbs[Player.Head] += timeDmg;
                    }
                    else if (where == 2) {
                        // A body hit raises SP damage from 20 to 60, and more on a crit.
                        dmgSP += 40;
                        if (damage / whom.Player.MaxHP * 200 > UnityEngine.Random.Range(0, 100)) {
                            dmgSP += Mathf.Max(0, (500 + damage - whom.Player.MaxHP * 0.4f) * 0.3f) * weapon.Weight / 100f;
                            damage *= 1.2f;
                        }
                        whom.Player.DamagedLimbs[Player.Body] += (int) dmgSP;
                    }
                    else if (where == 0) {
                        if (whom.Player.SelfPerks.SturdyLimbs) {
                            damage *= 0.6f;
                        }
                        damage *= 0.8f;
                        if (damage / whom.Player.MaxHP * 200 > UnityEngine.Random.Range(0, 100)) {
                            // A crit breaks the limb by setting it to 1,000,000, above the 10000
                            // broken threshold, and gives the damage bonus only if the limb is not
                            // already broken. A further crit on a broken limb adds nothing.
                            if (whom.Player.DamagedLimbs[Player.LeftHand] < 10000) {
                                whom.Player.DamagedLimbs[Player.LeftHand] = 1000 * 1000;
                                damage *= 1.5f;
                            }
                        }
                        else {
                            // Non-critical limb hits accumulate ten times the damage.
                            whom.Player.DamagedLimbs[Player.LeftHand] += (int) (damage * 10);
                        }
                    }
                    else if (where == 3) {
                        if (whom.Player.SelfPerks.SturdyLimbs) {
                            damage *= 0.6f;
                        }
                        damage *= 0.8f;
                        if (damage / whom.Player.MaxHP * 200 > UnityEngine.Random.Range(0, 100)) {
                            if (whom.Player.DamagedLimbs[Player.RightHand] < 10000) {
                                whom.Player.DamagedLimbs[Player.RightHand] = 1000 * 1000;
                                damage *= 1.5f;
                            }
                        }
                        else {
                            whom.Player.DamagedLimbs[Player.RightHand] += (int) (damage * 10);
                        }
                    }
                    else if (where == 5) {
                        if (whom.Player.SelfPerks.SturdyLimbs) {
                            damage *= 0.6f;
                        }
                        damage *= 0.9f;
                        if (damage / whom.Player.MaxHP * 200 > UnityEngine.Random.Range(0, 100)) {
                            if (whom.Player.DamagedLimbs[Player.LeftLeg] < 10000) {
                                whom.Player.DamagedLimbs[Player.LeftLeg] = 1000 * 1000;
                                damage *= 1.34f;
                            }
                        }
                        else {
                            whom.Player.DamagedLimbs[Player.LeftLeg] += (int) (damage * 10);
                        }
                    }
                    else if (where == 4) {
                        if (whom.Player.SelfPerks.SturdyLimbs) {
                            damage *= 0.6f;
                        }
                        damage *= 0.9f;
                        if (damage / whom.Player.MaxHP * 200 > UnityEngine.Random.Range(0, 100)) {
                            if (whom.Player.DamagedLimbs[Player.RightLeg] < 10000) {
                                whom.Player.DamagedLimbs[Player.RightLeg] = 1000 * 1000;
                                damage *= 1.34f;
                            }
                        }
                        else {
                            whom.Player.DamagedLimbs[Player.RightLeg] += (int) (damage * 10);
                        }
                    }

                    // Occult rolls bleeding equal to the damage. Cursed is checked only without
                    // Occult; it gives the target a fifth of the damage as bleeding and the
                    // attacker the full amount.
                    if (weapon.Mods[Item.Occult] == 1) {
                        if (damage / whom.Player.MaxHP * 200 > UnityEngine.Random.Range(0, 100)) {
                            whom.Player.Effects[Player.BleedingEffect] += (int) damage;
                        }
                    }
                    else if(weapon.Mods[Item.Cursed] == 1) {
                        whom.Player.Effects[Player.BleedingEffect] += (int)damage / 5;
                        Player.Effects[Player.BleedingEffect] += (int) damage;
                    }

                    if (weapon.Mods[Item.Hungry] == 1) {
                        Player.AddHP(damage / 10);
                    }
                }
                // Runs on any landed hit, even when absorb left no damage, and scales with the
                // target's absorb.
                if(weapon.ItemId == 29) {
                    damage += absorb * weapon.Upgrade / 5f;
                }

                damage = Mathf.Round(damage);

                // Leaves a CheatingDeath target at 1 HP, unless it was already at 1.
                if(whom.Player.SelfPerks.CheatingDeath && whom.Player.HP > 1 && (whom.Player.HP - damage <= 0)) {
                    damage = whom.Player.HP - 1;
                }

                // The lethal check happens now, at resolve time. The kill action and the final HP
                // subtraction run later in the order they were added, so the kill action still
                // sees the HP from before the hit.
                if (whom.Player.HP - damage <= 0) {
                    if (BattleScene.Ragdoll) {
                        whom.GO.GetComponent<BattleScene>().SetImpulse((whom.GO.transform.position - GO.transform.position).normalized, where,
                                                                       Mathf.Max(2000, Mathf.Min(10000, 2000 + weapon.Weight * Player.Strength * 6 + damage * 2 - whom.Player.MaxHP)));
                    }
                    action += () => {
                        if (Team == _location.GetPlayer().Team) {
                            new Timer(() => {
                                // The gold reward rises with overkill. Example: damage 120, HP
                                // 100, MaxHP 200 and Gold 50 give (1 + 20 / 200 * 0.2) * 50 = 51.
                                StartGame.Player1.Gold += (int) ((1 + (damage - whom.Player.HP) / whom.Player.MaxHP * 0.2f) * whom.Player.Gold);
                                StartGame.Player1.ShopExp += (1 + (damage - whom.Player.HP) / whom.Player.MaxHP * 0.2f) * whom.Player.Gold * 0.0008f;
                                DamageNumbers.AddNumber(
                                                        0, 0,
                                                        "+" + (int) ((1 + (damage - whom.Player.HP) / whom.Player.MaxHP * 0.2f) * whom.Player.Gold),
                                                        Color.white, 2);
                            }, 0.1f);
                            ItemTemplate tempTemplate = null;

                            // Loot drops only when the killer is on the local player's team. One
                            // time in 10 it is an item: 1 in 6 of those come from a fixed list,
                            // the rest are the victim's right-hand weapon. Otherwise it may be one
                            // of templates 100 to 103, the same ids DrinkPotion handles.
                            if (UnityEngine.Random.Range(0, 10) == 0) {
                                if (UnityEngine.Random.Range(0, 6) == 0) {
                                    tempTemplate = VirtualItemDB.GetItem(new int[] { 34, 35, 36, 37, 38, 39 }[UnityEngine.Random.Range(0, 6) ]);
                                }
                                else {
                                    tempTemplate = VirtualItemDB.GetItem(whom.Player.SelfInventory.GetEquppedItem(Inventory.RHand).ItemId);
                                }
                            }
                            else if (whom.Player.AiDrinkLife && UnityEngine.Random.Range(0, 2) == 0 || UnityEngine.Random.Range(0, 20) == 0) {
                                tempTemplate = VirtualItemDB.GetItem(100);
                            }
                            else if (whom.Player.AiDrinkSpeed && UnityEngine.Random.Range(0, 2) == 0) {
                                tempTemplate = VirtualItemDB.GetItem(101);
                            }
                            else if (whom.Player.AiDrinkArmor && UnityEngine.Random.Range(0, 2) == 0) {
                                tempTemplate = VirtualItemDB.GetItem(102);
                            }
                            else if (whom.Player.AiDrinkAccuracy && UnityEngine.Random.Range(0, 2) == 0) {
                                tempTemplate = VirtualItemDB.GetItem(103);
                            }

                            new Timer(() => {
                                if (tempTemplate != null) {
                                    StartGame.Player1.SelfInventory.AddItem(new Item(tempTemplate, UnityEngine.Random.Range(1, 1000), UnityEngine.Random.Range(0, 5), 1,
                                                                                     tempTemplate.Type1 == ItemTemplate.ItemBasicType.Weapon
                                                                                         ? UnityEngine.Random.Range(-2, Mathf.Min(9, 8 + StartGame.Player1.Lvl / 10))
                                                                                         : -1));
                                    DamageNumbers.AddNumber(0, 0, "+ " + tempTemplate.Name, Color.white, 2);
                                }
                            }, 0.8f);
                        }
                        // Shows the gold the local player will lose when it is the victim; the
                        // actual deduction happens in TimePassed.
                        if (whom.Player.id == 0 && StartGame.Player1.Gold / 20 != 0) {
                            DamageNumbers.AddNumber(0, 0, (-StartGame.Player1.Gold / 20).ToString(), Color.white, 2);
                        }
                        whom.GO.GetComponent<AudioSource>().PlayOneShot(Sounds.GetSound("swordHit"), StartGame.SoundVolume);
                        DamageNumbers.AddNumber(whom.GO.transform, damage.ToString(), whom.Player.id == 0 ? Color.red : Color.white, 0);
                        whom.GO.GetComponent<BattleScene>().index = 4;
                        // Marking the unit dead and freeing its cell here lets other units path
                        // through it.
                        whom.die = true;
                        _location.PathFindRemoveObstacle(whom.Coord);
                    };
                    // Rage halves the time cost of a killing blow.
                    if (Player.SelfPerks.Rage) {
                        timeCoef = 0.5f;
                    }
                }
                else // еще не труп
                {
                    action += () => {
                        whom.GO.GetComponent<BattleScene>().index = 9;
                        whom.GO.GetComponent<AudioSource>().PlayOneShot(Sounds.GetSound("swordHit"), StartGame.SoundVolume);
                        DamageNumbers.AddNumber(whom.GO.transform, damage.ToString(), whom.Player.id == 0 ? Color.red : Color.white, 0);
                    };
                }
                weapon.AddDurability(-1);
            }
            // Appended last, so it runs after the outcome action. It applies the damage, SP loss
            // and time penalty, then schedules the next turn one second later.
            action += () =>
                      {
                          whom.Player.AddHP(-damage);
                          whom.Player.AddSP(-dmgSP);
                          whom.Player.CurrentTime += timeDmg;
                          new Timer(() => _location.TimePassed(), 1f);
                      };
            GO.GetComponent<BattleScene>().HitAction = action;
            GO.GetComponent<BattleScene>().PreHitAction = preAction;
            // Selects the attacker's animation: index 1 for special blows, 2 otherwise.
            if (doubleBlow) {
                GO.GetComponent<BattleScene>().index = 1;
            }
            else {
                GO.GetComponent<BattleScene>().index = 2;
            }
            // The attacker's wait is set now, before the hit plays.
            Player.CurrentTime = Player.AttackTime * timeCoef;
            Player.YouTurn = false;
        }

        public void ChangeWeapon() {
            GO.GetComponent<VisualEuipment>().Set(Player.SelfInventory.GetEquppedIDMass());
            if (Player.Status == Player.BasicStatus.OnLocation) {
                Player.YouTurn = false;
                // Costs SpeedTime, halved with Prestidigitation. Outside a battle only the visuals
                // change.
                Player.CurrentTime = Player.SpeedTime * (Player.SelfPerks.Prestidigitation ? 0.5f : 1f);
                DamageNumbers.AddNumber(GO.transform, Localization.GetPhrase("changeweapon"), Color.white, 3);
                new Timer(() => _location.TimePassed(), 1f);
            }
        }

        public void DrinkPotion(int potionType) {
            // Types 100 to 103 add to the heal, speed, defence and accuracy effects, and Chemist
            // doubles each amount. Speed also costs 20 percent of MaxHP, never going below 1 HP.
            if (potionType == 100) {
                Player.Effects[Player.HealEffect] += 500 * (Player.SelfPerks.Chemist ? 2 : 1);
            }
            if (potionType == 101) {
                Player.Effects[Player.SpeedEffect] += 2000 * (Player.SelfPerks.Chemist ? 2 : 1);
                Player.HP = (int) Mathf.Max(1, Player.HP - Player.MaxHP * 0.2f);
            }
            if (potionType == 102) {
                Player.Effects[Player.DefenceEffect] += 2000 * (Player.SelfPerks.Chemist ? 2 : 1);
            }
            if (potionType == 103) {
                Player.Effects[Player.AccuracyEffect] += 2000 * (Player.SelfPerks.Chemist ? 2 : 1);
            }
            if (potionType == 104) {
                // Type 104 sets both HP and SP to the average of their two fractions.
                float temp = (Player.HP / Player.MaxHP + Player.SP / Player.MaxSP) * 0.5f;
                Player.HP = (int) Mathf.Max(1, Player.MaxHP * temp);
                Player.SP = (int) (Player.MaxSP * temp);
            }

            // The turn cost applies only while StartGame.Player1 is on a location.
            if (StartGame.Player1.Status == Player.BasicStatus.OnLocation) {
                Player.YouTurn = false;
                Player.CurrentTime = Player.SpeedTime * (Player.SelfPerks.Prestidigitation ? 0.5f : 1f);
                DamageNumbers.AddNumber(GO.transform, Localization.GetPhrase("useitem"), Color.white, 3);
                new Timer(() => _location.TimePassed(), 1f);
            }
        }

        /// <summary>
        /// Walks to an adjacent cell. Facing, pathfinding and Coord update immediately, Move()
        /// animates the walk over 1.4 seconds, and TimePassed follows.
        /// </summary>
        public void Move(Vector2i targetPos) {
            Angle = Coord.HexAngle(targetPos, Coord.x);
            _location.PathFindMoveObstacle(Coord, targetPos);
            GO.transform.eulerAngles = new Vector3(0, Angle, 0);
            OldCoord = GO.transform.position;
            NewCoord = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(targetPos.x, targetPos.y));
            Coord = targetPos;
            GO.GetComponent<BattleScene>().index = 3;
            timerSlower = 1.4f;

            Player.CurrentTime = Player.MoveTime;
            Player.YouTurn = false;
            new Timer(() => _location.TimePassed(), 1.4f);
        }

        /// <summary>
        /// Same as Move, but with half the time cost, paid for with RunSPCost.
        /// </summary>
        public void Run(Vector2i targetPos) {
            Player.AddSP(-Player.RunSPCost);
            Angle = Coord.HexAngle(targetPos, Coord.x);
            _location.PathFindMoveObstacle(Coord, targetPos);
            GO.transform.eulerAngles = new Vector3(0, Angle, 0);
            OldCoord = GO.transform.position;
            NewCoord = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(targetPos.x, targetPos.y));
            Coord = targetPos;
            GO.GetComponent<BattleScene>().index = 3;
            timerSlower = 1.4f;

            Player.CurrentTime = Player.MoveTime / 2;
            Player.YouTurn = false;
            new Timer(() => _location.TimePassed(), 1.4f);
        }

        public void MoveBack(Vector2i targetPos) {
            // Faces away from the target while stepping back. The angle is wrapped below 360: 240
            // + 180 = 420 becomes 60.
            Angle = Coord.HexAngle(targetPos, Coord.x) + 180;
            _location.PathFindMoveObstacle(Coord, targetPos);
            if (Angle >= 360) {
                Angle -= 360;
            }
            GO.transform.eulerAngles = new Vector3(0, Angle, 0);
            OldCoord = GO.transform.position;
            NewCoord = ConvertCoords.ConvertCatresianCoordToWorldHexCoord(new Vector2(targetPos.x, targetPos.y));
            Coord = targetPos;
            GO.GetComponent<BattleScene>().index = 10;
            timerSlower = 2f;

            // A slower 2-second animation and 1.3 times the walking time cost.
            Player.CurrentTime = Player.MoveTime * 1.3f;
            Player.YouTurn = false;
            new Timer(() => _location.TimePassed(), 2f);
        }

        /// <summary>
        /// Turns in place and enters defensive stance. Until the unit's next turn, the stance cuts
        /// incoming damage in Attack and triples SP regeneration in TimePassed.
        /// </summary>
        public void Rotate(int angle) {
            Angle = angle;
            GO.transform.eulerAngles = new Vector3(0, angle, 0);

            Player.CurrentTime = Player.SpeedTime;
            Player.YouTurn = false;
            Player.DefensiveStance = true;
            DamageNumbers.AddNumber(GO.transform, Localization.GetPhrase("protect"), Color.white, 3);
            GO.GetComponent<AudioSource>().PlayOneShot(Sounds.GetSound("correajes-2"), StartGame.SoundVolume);
            new Timer(() => _location.TimePassed(), 1);
        }

        /// <summary>
        /// Per-frame walk interpolation, driven by ProcessingMovements. With timerSlower 1.4 at 60
        /// fps, timer grows about 0.0119 per frame and reaches 1 after 1.4 seconds.
        /// </summary>
        public void Move() {
            if (OldCoord != NewCoord) {
                timer += Time.deltaTime / timerSlower;
                if (timer >= 1) {
                    timer = 0;
                    OldCoord = NewCoord;
                    GO.transform.position = NewCoord;
                }
                else {
                    GO.transform.position = Vector3.Lerp(OldCoord, NewCoord, timer);
                }
            }
        }

        /// <summary>
        /// Decision order: an optional speed or accuracy potion, then a heal or armour potion when
        /// under half HP, then pick a target. It attacks if the target is adjacent, otherwise runs
        /// or walks one step toward it, and defends in place when nothing else applies. Each potion
        /// flag is cleared on use, so each potion is drunk once.
        /// </summary>
        public void AiTurn() {
            VisualPlayer nearTarget = null;

            if (Player.AiDrinkSpeed && UnityEngine.Random.Range(0, 2) == 0) {
                Player.AiDrinkSpeed = false;
                DrinkPotion(101);
                return;
            }

            if (Player.AiDrinkAccuracy && UnityEngine.Random.Range(0, 2) == 0) {
                Player.AiDrinkAccuracy = false;
                DrinkPotion(103);
                return;
            }

            if (Player.HP < Player.MaxHP / 2f) {
                if (Player.AiDrinkLife && UnityEngine.Random.Range(0, 2) == 0) {
                    Player.AiDrinkLife = false;
                    DrinkPotion(100);
                    return;
                }
                if (Player.AiDrinkArmor && UnityEngine.Random.Range(0, 2) == 0) {
                    Player.AiDrinkArmor = false;
                    DrinkPotion(102);
                    return;
                }
            }

            // поиск жертвы, согласно приоритетам
            foreach (VisualPlayer pl in _location.Players.Values) {
                // Takes the first reachable enemy, replaces it with a reachable one that has lower
                // HP, and stops at once on an adjacent enemy. FindPath serves only as a
                // reachability test here.
                if (pl.Team != Team && pl.Player.HP != 0) {
                    if (nearTarget == null && Coord != _location.FindPath(Coord, pl.Coord) ||
                        (Coord.IsHexNeighbor(pl.Coord) || (nearTarget != null && nearTarget.Player.HP > pl.Player.HP && Coord != _location.FindPath(Coord, pl.Coord)))) {
                        nearTarget = pl;
                        if (Coord.IsHexNeighbor(pl.Coord)) {
                            break;
                        }
                    }
                }
            }

            // атака
            if (nearTarget != null) {
                if (Coord.IsHexNeighbor(nearTarget.Coord)) {
                    // Uses the special blow on a coin flip when above half HP and when both SP and
                    // HP can pay twice the weapon's SP cost.
                    if (Player.AiSoulDestruction && UnityEngine.Random.Range(0, 2) == 0 && Player.HP > Player.MaxHP / 2f &&
                        Player.SelfInventory.GetEquppedItem(Inventory.RHand).SPCost() * 2 <= Player.SP && Player.SelfInventory.GetEquppedItem(Inventory.RHand).SPCost() * 2 <= Player.HP) {
                        Attack(nearTarget.Coord, 11);
                        return;
                    }
                    if (Player.SelfInventory.GetEquppedItem(Inventory.RHand).SPCost() <= Player.SP) {
                        Attack(nearTarget.Coord, Player.AiAttackBodyPart[UnityEngine.Random.Range(0, Player.AiAttackBodyPart.Length)]);
                    }
                    else {
                        // Without enough SP for a normal attack, turns to face the target and
                        // defends.
                        Rotate(Vector2i.HexAngle(Coord, nearTarget.Coord, Coord.x));
                    }
                    return;
                }
                Vector2i needCell = _location.FindPath(Coord, nearTarget.Coord);
                if (needCell != Coord) {
                    // Running is only considered when SP covers the run plus an attack afterwards.
                    if (Player.SP >= Player.RunSPCost + Player.SelfInventory.GetEquppedItem(Inventory.RHand).SPCost()) {
                        if (Player.Ai50Run && UnityEngine.Random.Range(0, 2) == 0 ||
                            (Player.AiOnlyRun || (Player.AiSmartRun && needCell.IsHexNeighbor(nearTarget.Coord)))) {
                            Run(needCell);
                            return;
                        }
                    }
                    // Walks unless the preset forbids moving or only allows running.
                    if (!Player.AiOnlyRun && !Player.AiNoMove) {
                        Move(needCell);
                        return;
                    }
                }
            }
            // Fallback when no enemy is reachable, no step is possible or movement is forbidden:
            // defends facing the current direction.
            Rotate(Angle);
        }
    }
}
