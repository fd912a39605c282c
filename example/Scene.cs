// The host's scene, built in code: the mod's real components, wired as the game's scene and prefabs wire them.
// Art is left out: objects are blank placeholders (a MeshRenderer only where MeshCulling needs one).
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// Parents first, then sets position, which the stub Transform converts into the parent's
    /// frame, so the given position is in world space. Children of a piece still at the origin
    /// therefore get it as their local offset.
    /// </summary>
    static GameObject Place(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// A new root object at the origin carrying just T, besides its Transform.
    /// </summary>
    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    /// <summary>
    /// A 2 by 4 by 4 box. Yaw turns only the transform, since the stub Collider is axis-aligned, so
    /// an object turned 90 degrees still spans 2 in x and 4 in z.
    /// </summary>
    static Collider Box(string name, Vector3 position, Transform parent, float yaw = 0)
    {
        Collider box = Place(name, position, parent).AddComponent<Collider>();
        box.size = new Vector3(2, 4, 4);
        box.transform.eulerAngles = new Vector3(0, yaw, 0);
        return box;
    }

    // A road piece prefab: its GOID and type, and a SnapPoint child at its exit, turned by yaw.
    static RoomBehavior Piece(string goid, RoomBehavior.TypeList type, RoomBehavior.TypeList staticType, Vector3 exit, float yaw)
    {
        GameObject piece = new GameObject(goid);
        Place("SnapPoint", exit, piece.transform).transform.localEulerAngles = new Vector3(0, yaw, 0);
        piece.AddComponent<ObjectID>().GOID = goid;
        RoomBehavior room = piece.AddComponent<RoomBehavior>();
        room.PieceType = type;
        room.StaticPieceType = staticType;
        return room;
    }

    public static void Build()
    {
        Engine.Clear();
        GameObject roomParent = new GameObject("RoomParent");
        RoomBehavior.TypeList straight = RoomBehavior.TypeList.StraightPiece, left = RoomBehavior.TypeList.TurnLeftPiece,
            right = RoomBehavior.TypeList.TurnRightPiece, hill = RoomBehavior.TypeList.SloppedPiece;
        // Pieces are made at the origin, so each exit is its local offset. Straights end 20 ahead,
        // and turns end 10 ahead and 10 to the side, facing ±90. T4 to T6 rise 2 and pair a flat
        // PieceType with the hill StaticPieceType.
        RoomBehavior[] pieces =
        {
            Piece("T0", straight, straight, new Vector3(0, 0, 20), 0),
            Piece("T1", straight, straight, new Vector3(0, 0, 20), 0),
            Piece("T2", left, left, new Vector3(-10, 0, 10), -90),
            Piece("T3", right, right, new Vector3(10, 0, 10), 90),
            Piece("T4", straight, hill, new Vector3(0, 2, 20), 0),
            Piece("T5", left, hill, new Vector3(-10, 2, 10), -90),
            Piece("T6", right, hill, new Vector3(10, 2, 10), 90),
            Piece("T7", straight, straight, new Vector3(0, 0, 20), 0),
        };
        // Same order as pieces, so prefabs[i] is Ti.
        GameObject[] prefabs = System.Array.ConvertAll(pieces, p => p.gameObject);
        // Instantiate redirects only references into the hierarchy being cloned. In a copy of Ti,
        // any entry naming Ti itself points at that copy, while the other prefabs stay as they
        // are; StartingLine's AllStartingRooms, for one, names StartingLine.
        foreach (RoomBehavior p in pieces)
        {
            // The hill road at index 7 of the straights leads on to the finish.
            p.AllStraightRooms = new Object[] { prefabs[1], prefabs[1], prefabs[1], prefabs[1], prefabs[1], prefabs[1], prefabs[1], prefabs[4] };
            p.AllLeftTurns = new Object[] { prefabs[2] };
            p.AllRightTurns = new Object[] { prefabs[3] };
            p.AllHillRoads = new Object[] { prefabs[4] };
            p.AllHillLeftTurns = new Object[] { prefabs[5] };
            p.AllHillRightTurns = new Object[] { prefabs[6] };
            p.AllFinishRooms = new Object[] { prefabs[7] };
            p.AllStartingRooms = new Object[] { prefabs[0] };
        }
        RoomBehavior start = pieces[0], finish = pieces[7];
        start.gameObject.tag = "GameController";
        // A reference to its own object becomes, in a clone, a reference to the clone, so
        // StartingLine's PreviousRoom is StartingLine.
        start.PreviousRoom = start.gameObject;
        start.FindNewParent = false;
        CityStartingWaypoints points = start.gameObject.AddComponent<CityStartingWaypoints>();
        // These are children of the start prefab, so the clone gets its own copies. The start line
        // points sit 5 ahead and the oncoming points 15 ahead, each 2 to either side of the
        // centre.
        points.StartlinePoints = new[] { Place("StartPoint1", new Vector3(-2, 0, 5), start.transform).transform, Place("StartPoint2", new Vector3(2, 0, 5), start.transform).transform };
        points.OncomingStartlinePoints = new[] { Place("OncomingPoint1", new Vector3(-2, 0, 15), start.transform).transform, Place("OncomingPoint2", new Vector3(2, 0, 15), start.transform).transform };
        finish.gameObject.AddComponent<FinishID>();
        finish.PreviousRoom = finish.gameObject;
        finish.NewSpawnedRoom = true;
        // Every new GameObject joins the scene. Taking the prefabs and their children out keeps
        // their scripts from running and hides them from Find, FindObjectsOfType and the host's
        // commands.
        foreach (GameObject prefab in prefabs)
        {
            Engine.KeepOutOfScene(prefab);
        }
        // The only track piece left in the scene, tagged GameController like its prefab, since
        // Clone copies the tag.
        Object.Instantiate(start.gameObject, Vector3.zero, Quaternion.identity).name = "StartingLine";

        // Camera.main finds this camera by its MainCamera tag.
        GameObject mainCamera = Place("MainCamera", new Vector3(0, 5, -10));
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        Place("Player_Human", Vector3.zero).AddComponent<MeshRenderer>();

        PreCalculate pre = Add<PreCalculate>("Precalculate");
        AllWayPoints ways = pre.gameObject.AddComponent<AllWayPoints>();
        // Two empty slots in each array, one per start line point.
        ways.StartingPoints = new Transform[2];
        ways.OncomingStartingPoints = new Transform[2];
        pre.TheRoomParent = roomParent;
        pre.TrackPieces = prefabs;
        // Each widget gets its own named object, so the host can fill it, as in "type SeedLoader
        // 42".
        pre.textField = Add<Text>("SeedField");
        pre.SpawnNumSettings = Add<Text>("RoomsField");
        pre.GenSeedResults = Add<InputField>("SeedResults");
        pre.SeedLoader = Add<InputField>("SeedLoader");

        Client client = Add<Client>("Client");
        client.ip = "127.0.0.1";
        client.Seedbuttons = new Text[10];
        for (int i = 0; i < 10; i++)
        {
            // Named Seed1 to Seed10, since i + 1 numbers them from one.
            client.Seedbuttons[i] = Add<Text>("Seed" + (i + 1));
        }
        client.Rtimer = Add<InputField>("Rtimer");
        // Client and PreCalculate reference each other, so both links are set here.
        client.m_PreCal = pre;
        pre.TheClient = client;

        CreationEnabler editor = Add<CreationEnabler>("Editor");
        editor.EditorCamera = Place("EditorCamera", Vector3.zero);
        editor.EditorCamera.AddComponent<Camera>();
        editor.PrimaryCanvas = new GameObject("PrimaryCanvas");
        editor.SecondaryCanvas = new GameObject("SecondaryCanvas");
        editor.AWP = ways;
        editor.PreC = pre;
        TrackCreation creation = Add<TrackCreation>("CreationObject");
        editor.CreationObject = creation.gameObject;
        creation.EditorCamera = editor.EditorCamera.transform;
        // The range from index 1 gives the seven blocks T1 to T7, while T0 is the start.
        creation.EveryBlock = prefabs[1..];
        creation.StartBlock = prefabs[0];
        creation.SeedOutput = Add<InputField>("SeedOutput");
        // RunFrame neither starts nor updates scripts on inactive objects, so the editor stays
        // dormant until these are activated.
        foreach (GameObject off in new[] { editor.EditorCamera, editor.SecondaryCanvas, editor.CreationObject })
        {
            off.SetActive(false);
        }

        PauseDetection pause = Add<PauseDetection>("PauseDetection");
        pause.MenuCanvas = new[] { new GameObject("MenuCanvas") };
        pause.MenuCanvas[0].SetActive(false);
        pause.SpawnerCamera = Place("SpawnerCamera", Vector3.zero);
        pause.SpawnerCamera.AddComponent<Camera>();

        // A crossroad: lights as barriers (the crossroad's in the first lane), a car in each lane, a brake trigger in the second lane.
        GameObject crossroad = Place("Crossroad", new Vector3(0, 0, -200));
        TrafficLightSwitcher lights = crossroad.AddComponent<TrafficLightSwitcher>();
        lights.NormalTrafficLights = new[] { Box("NormalLight", new Vector3(20, 0, -200), crossroad.transform, 90).transform };
        lights.CrossRoadTrafficLights = new[] { Box("CrossRoadLight", new Vector3(-6, 0, -190), crossroad.transform).transform };
        CrossRoadCars cars = crossroad.AddComponent<CrossRoadCars>();
        cars.CarsPos = new[] { Box("Car1", new Vector3(-6, 0, -160), crossroad.transform, 180).transform };
        // Car2 starts at z = -170 in the lane at x = -2, facing -z. While it is within 4 of z =
        // -200 its box overlaps BrakeTrigger's, since both are 4 deep; Car1 at x = -6 is 4 away
        // sideways and never touches it.
        cars.CarsPos2 = new[] { Box("Car2", new Vector3(-2, 0, -170), crossroad.transform, 180).transform };
        cars.OpposingCarsPos = new[] { Box("Car3", new Vector3(2, 0, -230), crossroad.transform).transform };
        cars.OpposingCarsPos2 = new[] { Box("Car4", new Vector3(6, 0, -240), crossroad.transform).transform };
        cars.CarSpeed = cars.CarSpeed2 = cars.CarSpeed3 = cars.CarSpeed4 = 10;
        Collider trigger = Box("BrakeTrigger", new Vector3(-2, 0, -200), crossroad.transform);
        // Only pairs with at least one trigger raise trigger calls, and CarTrigger on this object
        // receives them.
        trigger.isTrigger = true;
        trigger.gameObject.AddComponent<CarTrigger>();

        Place("FerrisWheel", new Vector3(-100, 0, 0)).AddComponent<FerrisWheel>();
        Add<FollowCamera>("CameraFollower");
        Add<FollowPlayer>("PlayerFollower");
        // The two renderers stand 100 and 400 from Player_Human at the origin, one near and one
        // far.
        Add<MeshCulling>("MeshCulling");
        Place("NearRenderer", new Vector3(0, 0, 100)).AddComponent<MeshRenderer>();
        Place("FarRenderer", new Vector3(0, 0, 400)).AddComponent<MeshRenderer>();
    }
}
