// The game's two levels, built in code as the engine would load its scenes (the engine's part).
using UnityEngine;
using static Example.Build;

namespace Example
{
    static class Levels
    {
        public const int LobbyView = 1;

        public static void Register()
        {
            World.levels.Clear();
            World.levels.Add(Lobby);
            World.levels.Add(House);
        }

        /// <summary>Level 0: the lobby object (kept across loads) and a lobby camera.</summary>
        static void Lobby()
        {
            GameObject cam = Obj("LobbyCamera", new Vector3(0, 1, -10));
            cam.Add<Camera>();
            GameObject lobby = Obj("_NetworkManager", Vector3.zero);
            lobby.Add<NetworkManager>(n => { n.PlayerManagerPrefab = Resources.Load<GameObject>("_PlayerManager"); n.lobbyCamera = cam; });
            lobby.Add<ServerBrowser>();
            lobby.Add<InfoManager>();
            PlayerCounter counter = lobby.Add<PlayerCounter>();
            lobby.View(LobbyView, counter);
        }

        /*
         * Level 1, the house. The floor's top is y = 0 and a standing player's centre is at y = 1.05
         * (camera 1.65). Spawn points face +z (north) along z = -10 at x = -10, -6, -2, 2, 6, 10 (the
         * first player to join a room gets number 0 at x = -10, the second number 1 at x = -6); points 6
         * to 20 stand in rows of six behind them, at z = -12, -14 and -16. Every
         * usable thing stands on the row z = -7, three steps north of the spawn points, so that E
         * reaches it from the row z = -10 when the player stands at its x:
         *   x = -10 Door              x = -8 Lamp                x = -6 book
         *   x =  -4 ball (Sphere)     x = -2 flashlight pickup   x =  0 bottle (throwable)
         *   x =   2 DoorForce door    x =  4 OpenTable           x =  6 HeavyDoor (hold E)
         *   x =   8 desk, Attic key   x = 10 ExitDoor (Exit)     x = 12 desk, Exit key
         *   x =  14 AtticDoor (an ExitDoor for the Attic key)
         * Walking speed is 5 per second, 0.1 a frame: 20 frames of D move one place (2) east.
         * Elsewhere: KillerSpawn (0, 1.05, 12) facing south; knife spawner (0, 1.6, 0); ghost wall
         * (0, 1, -3), 8 wide, between the spawn row and the centre; the enabler volume (14, 1, 0)
         * with its target "Cellar Door"; the "Unusable" crate (14, 0.5, 8); the objective manager's
         * trigger (-14, 1, 8) over two objective spawns (-14.5 and -13.5, 1, 8); the spawn camera
         * (0, 10, 0) looking down, spinning about the line it looks along.
         */
        static void House()
        {
            Obj("Floor", new Vector3(0, -0.5f, 0)).Box(new Vector3(40, 1, 40));
            int id = 10;
            for (int i = 0; i <= 20; i++)
            {
                GameObject sp = Obj("SpawnPoint" + i, new Vector3(-10 + 4 * (i % 6), 1.05f, -10 - 2 * (i / 6)));
                sp.Box(new Vector3(1, 2, 1), default(Vector3), true);
                SpawnPoint point = sp.Add<SpawnPoint>();
                sp.View(id++, point);
            }
            GameObject killerSpawn = Obj("KillerSpawn", new Vector3(0, 1.05f, 12));
            killerSpawn.transform.rotation = Quaternion.Euler(0, 180, 0);

            GameObject spawnCam = Obj("SpawnCamera", new Vector3(0, 10, 0));
            spawnCam.transform.rotation = Quaternion.Euler(90, 0, 0);
            spawnCam.Add<Camera>().Off();
            spawnCam.Add<Rotate>(r => r.Z = 0.5f).Off();
            spawnCam.Add<SpawnCamera>();

            Obj("LivesGUI", Vector3.zero).Add<LivesGUI>();
            GameObject music = Obj("AudioManager", Vector3.zero);
            music.Add<AudioSource>(a => { a.clip = Art.MusicA; a.loop = true; });
            music.Add<AudioManager>(m => m.soundList = new[] { Art.MusicA, Art.MusicB });

            GameObject layout = Obj("ObjectiveLayout", Vector3.zero);
            layout.Add<ObjectiveLayout>(l => l.mapObjectiveOrder = new[] {
                ObjectiveLayout.ObjectiveType.ATTIC_KEY, ObjectiveLayout.ObjectiveType.ATTIC_DOOR, ObjectiveLayout.ObjectiveType.EXIT_KEY,
                ObjectiveLayout.ObjectiveType.EXIT_DOOR, ObjectiveLayout.ObjectiveType.ESCAPE });
            layout.View(id++);

            GameObject door = Obj("Door", Row(-10), null, "Interactable");
            door.Box(Panel);
            door.View(id++, door.Add<Door>());

            GameObject lamp = Obj("Lamp", Row(-8), null, "Interactable");
            lamp.Box(Panel);
            GameObject bulb = Obj("LampLight", new Vector3(0, 1, 0), lamp.transform);
            bulb.Add<Light>();
            lamp.View(id++, lamp.Add<Lamp>(l => l.lampLight = bulb));

            Place(Prefabs.Pickup<Book>("Book", id++), Row(-6, 1.6f));
            Place(Prefabs.Pickup<Sphere>("Ball", id++), Row(-4, 1.6f));

            GameObject flashlight = Obj("FlashlightPickup", Row(-2, 1.6f), null, "Interactable");
            flashlight.Box(new Vector3(0.5f, 0.5f, 0.5f));
            flashlight.Add<Flashlight_Pickup>();
            flashlight.View(id++);
            Obj("FlashlightModel", Vector3.zero, flashlight.transform).Look(Art.Mat("Torch", Color.yellow));

            Place(Prefabs.Bottle(id++), Row(0, 1.6f));

            GameObject push = Obj("DoorForce", Row(2), null, "Interactable");
            push.Box(Panel);
            push.Body(false, false, 1, 2);
            push.Add<DoorForce>();
            push.View(id++);

            GameObject table = Obj("Table", Row(4, 0.8f), null, "Interactable");
            table.Box(new Vector3(1.5f, 1.8f, 1));
            GameObject tray = Obj("Tray", new Vector3(0, 0.8f, -0.5f), table.transform);
            table.View(id++, table.Add<OpenTable>(t => t.tray = tray));

            GameObject heavy = Obj("HeavyDoor", Row(6), null, "Holdable");
            heavy.Box(Panel);
            heavy.Body(true, false, 1, 2);
            heavy.Add<HeavyDoor>(h => h.sturdiness = 50);
            heavy.View(id++);

            Desk("Attic", 8, id++);
            LockedDoor("ExitDoor", "Exit", 10, id++);
            Desk("Exit", 12, id++);

            GameObject wall = Obj("Ghost Wall", new Vector3(0, 1, -3), null, "Ghost Wall");
            wall.Box(new Vector3(8, 2, 0.2f));
            wall.Look(Art.Mat("Wall", Color.gray));

            GameObject knives = Obj("KnifeSpawner", new Vector3(0, 1.6f, 0));
            knives.View(id++, knives.Add<KnifeSpawner>(k => k.knifePrefabName = "Knife"));

            GameObject objectives = Obj("ObjectiveManager", new Vector3(-14, 1, 8));
            objectives.Box(new Vector3(3, 2, 2), default(Vector3), true);
            objectives.Body(true, false);
            objectives.Add<ObjectiveManager>(m => { m.objectivePrefab = Resources.Load<GameObject>("ObjectiveKey"); m.prefabName = "ObjectiveKey"; });
            objectives.View(id++);
            GameObject spawns = Obj("ObjectiveSpawns", new Vector3(-14, 0, 8));
            GameObject drawer = Obj("SpawnDrawer", Vector3.zero, spawns.transform);
            drawer.View(id++);
            foreach (float x in new[] { -0.5f, 0.5f })
            {
                GameObject s = Obj("ObjectiveSpawn", new Vector3(x, 1, 0), drawer.transform);
                s.Box(new Vector3(0.3f, 0.3f, 0.3f));
                s.Add<ObjectiveSpawn>();
            }

            GameObject enabler = Obj("EnablerVolume", new Vector3(14, 1, 0));
            enabler.Box(new Vector3(3, 2, 3), default(Vector3), true);
            enabler.Body(true, false);
            enabler.Add<Enabler_Volume>(e => e.targetObject = "Cellar Door");
            Obj("Cellar Door", new Vector3(14, 1, 0)).Box(new Vector3(1, 2, 0.2f));
            Obj("Old Crate", new Vector3(14, 0.5f, 8), null, "Unusable").Box(Vector3.one);

            LockedDoor("AtticDoor", "Attic", 14, id++);
        }

        static readonly Vector3 Panel = new Vector3(1.5f, 2.5f, 0.2f);

        /// <summary>A place on the usable row at X.</summary>
        static Vector3 Row(float x, float y = 1.25f) => new Vector3(x, y, -7);

        static void Place(GameObject g, Vector3 position) => g.transform.position = position;

        /// <summary>A door on the usable row that the key of KEYNAME unlocks.</summary>
        static void LockedDoor(string name, string keyName, float x, int viewId)
        {
            GameObject door = Obj(name, Row(x), null, "Interactable");
            door.Box(Panel);
            door.Body(true, false, 1, 2);
            door.Look(Art.Mat(name, new Color(0.2f, 0.8f, 0.2f)));
            ExitDoor exit = door.Add<ExitDoor>(e => { e.keyName = keyName; e.doorLockedSound = Art.Locked; e.doorUnlockedSound = Art.Unlocked; });
            door.GetComponent<AudioSource>().clip = Art.Creak;
            door.Add<Door_SFX>(d => d.creekingNoise = door.GetComponent<AudioSource>());
            door.View(viewId, exit);
        }

        /// <summary>A desk group holding a drawer group holding a key, as GhostVision expects.</summary>
        static void Desk(string keyType, float x, int viewId)
        {
            GameObject desk = Obj(keyType + "Desk", Row(x, 0));
            Obj("obj_desk", new Vector3(0, 0.5f, 0), desk.transform).Look(Art.Mat("Desk", new Color(0.5f, 0.3f, 0.1f)));
            GameObject drawer = Obj(keyType + "Drawer", Vector3.zero, desk.transform);
            Obj("obj_desk_drawer", new Vector3(0, 0.8f, 0), drawer.transform).Look(Art.Mat("Drawer", new Color(0.5f, 0.3f, 0.1f)));
            GameObject key = Prefabs.KeyObject(keyType + "Key", keyType, viewId);
            key.transform.SetParent(drawer.transform, false);
            key.transform.position = Row(x, 1.6f);
        }
    }
}
