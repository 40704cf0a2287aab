// The start: builds the game's main scene in code, as Unity would load it from the scene file, and
// hands it to the stand-in engine's frame loop, which reads input commands from standard input.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        // BuildScene runs before the loop, so all objects are in the scene from the first frame.
        BuildScene();
        FrameLoop.Run(System.Console.In, System.Console.Out);
    }

    /// <summary>
    /// Makes an object at world (x, 0, z). The parent is set first, so x and z are world
    /// coordinates. Every parent used here sits at the origin, so these equal the local
    /// coordinates.
    /// </summary>
    private static GameObject Make(string name, float x, float z, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = new Vector3(x, 0, z);
        return go;
    }

    private static Wave MakeWave(string name, string[] broadcastMessages, params WaveInfo[] waveInfo)
    {
        return new Wave { name = name, broadcastMessages = broadcastMessages, waveInfo = waveInfo };
    }

    private static WaveInfo Enemies(EnemyType type, int amount)
    {
        return new WaveInfo { type = type, amount = amount };
    }

    public static void BuildScene()
    {
        GameObject camera = Make("Main Camera", 0, -8);
        camera.tag = "MainCamera";
        // Make places objects at height 0, so the camera is lifted to y = 10 afterwards. The look
        // direction (0, -0.87, 0.5) points forward and down, about 60 degrees below the horizon.
        camera.transform.position = new Vector3(0, 10, -8);
        camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -0.87f, 0.5f));
        camera.AddComponent<Camera>();
        camera.AddComponent<Tonemapping>().exposureAdjustment = 1.4f;

        var portraits = new GameObject[8];
        // Eight players, ids 1 to 8, all start at the origin, and only player 1 reads the
        // keyboard. Start points run along z = -2 at x = -7 + 2(id - 1), so id 1 starts at -7 and
        // id 8 at 7, two units apart. Portrait id - 1 belongs to player id.
        for (int id = 1; id <= 8; id++)
        {
            Player player = Make("Player " + id, 0, 0).AddComponent<Player>();
            player.id = id;
            player.usekeyboard = id == 1;
            player.startPosition = Make("Start " + id, -7 + 2 * (id - 1), -2).transform;
            portraits[id - 1] = Make("Portrait " + id, 0, 0);
            portraits[id - 1].AddComponent<RawImage>();
        }
        // The manager receives the portraits in player order, with index 0 for player 1.
        Make("PlayerManager", 0, 0).AddComponent<PlayerManager>().UIElements = portraits;

        WaveManager waves = Make("WaveManager", 0, 0).AddComponent<WaveManager>();
        // Two spawn points sit at the back (z = 5, x = ±7) and two at the sides (z = 0, x = ±8).
        waves.spawnPoints = new[] { Make("Spawn 1", -7, 5), Make("Spawn 2", 7, 5), Make("Spawn 3", -8, 0), Make("Spawn 4", 8, 0) };
        // Waves are listed in the order given. A wave may hold several enemy groups, as Heavy
        // metal holds two slow melee enemies and two bees. Air raid has an empty list of broadcast
        // messages, not null.
        waves.waveList = new List<Wave>
        {
            MakeWave("First contact", new[] { "Aliens land in Neo-York-2!", "Little green visitors downtown" }, Enemies(EnemyType.MeleeEnemy, 3)),
            MakeWave("Heavy metal", new[] { "Alien tanks and bees roll into town" }, Enemies(EnemyType.MeleeEnemySlow, 2), Enemies(EnemyType.Bees, 2)),
            MakeWave("Air raid", new string[0], Enemies(EnemyType.RangeEnemy, 2)),
            MakeWave("Deep trouble", new[] { "Submarine surfaces in the harbour" }, Enemies(EnemyType.SubmarineBoss, 1)),
            MakeWave("Sky fall", new[] { "Giant bomber over Neo-York-2" }, Enemies(EnemyType.AirplaneBoss, 1)),
        };

        // Each UI object gets its Text or Image before its behaviour, so that component is already
        // on the object when the behaviour is added. In this engine AddComponent awakens a
        // component at once when its object is active in the scene.
        GameObject news = Make("NewsCast", 0, 0);
        news.AddComponent<Text>();
        news.AddComponent<NewsCast>();
        GameObject counter = Make("Counter", 0, 0);
        counter.AddComponent<Text>();
        counter.AddComponent<counter>();
        GameObject splash = Make("Splash", 0, 0);
        splash.AddComponent<Image>();
        splash.AddComponent<SplashFade>();

        GameObject airplaneNodes = Make("AirplaneNodes", 0, 0);
        // Corner nodes mark a rectangle from x = -9 to 9 and z = -4 to 5, listed in turn around
        // it. The two resting nodes sit just beyond its far edge, at z = 6.
        GameObject corners = Make("CornerNodes", 0, 0, airplaneNodes.transform);
        Make("Corner 1", -9, -4, corners.transform);
        Make("Corner 2", 9, -4, corners.transform);
        Make("Corner 3", 9, 5, corners.transform);
        Make("Corner 4", -9, 5, corners.transform);
        GameObject resting = Make("RestingNodes", 0, 0, airplaneNodes.transform);
        Make("Rest 1", -4, 6, resting.transform);
        Make("Rest 2", 4, 6, resting.transform);
        GameObject submarineNodes = Make("SubmarineNodes", 0, 0);
        // Three dive points: two at z = 4, x = ±5, and one in front at (0, -3).
        Make("Dive 1", -5, 4, submarineNodes.transform);
        Make("Dive 2", 5, 4, submarineNodes.transform);
        Make("Dive 3", 0, -3, submarineNodes.transform);

        GameObject building = Make("Building", 3, 3);
        building.AddComponent<MeshRenderer>();
        // A radius of 1 replaces the default 0.5, so ray and sphere casts meet the building within
        // one unit of (3, 0, 3).
        building.AddComponent<SphereCollider>().radius = 1;
        building.AddComponent<BuildingUnit>();
    }
}
