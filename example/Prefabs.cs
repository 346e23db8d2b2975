// The game's Resources prefabs, built as the engine's inspector would set them up (the engine's part).
using UnityEngine;
using UnityStandardAssets.Characters.FirstPerson;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// Builds each Resources prefab by hand from Build's helpers and Art's assets, wiring
    /// components to one another as the inspector would.
    /// </summary>
    static class Prefabs
    {
        /// <summary>Builds every prefab outside any client and registers it under its Resources path.</summary>
        public static void Register()
        {
            // World.current is saved and then restored in the finally block, even if building a
            // prefab throws, so the caller's current world comes back.
            World prev = World.current;
            World.current = null;
            try
            {
                // The orb and the footstep are built first because Ghost and Player each take one.
                // These same instances are later registered under their own paths.
                GameObject orb = GlowingOrb(), step = Footstep();
                Resources.Register("PlayerPrefab", Player(step));
                Resources.Register("GhostPrefab", Ghost(orb));
                Resources.Register("_PlayerManager", PlayerManager());
                // Prefabs pass sceneId 0, so their views keep no fixed id. The house's copies pass
                // their own ids.
                Resources.Register("bookPrefab", Pickup<Book>("bookPrefab", 0));
                Resources.Register("Sphere", Pickup<Sphere>("Sphere", 0));
                Resources.Register("Bottle", Bottle(0));
                Resources.Register("Knife", Knife());
                // "key" is an Exit key and "ObjectiveKey" an Attic key. Levels loads
                // "ObjectiveKey" as the ObjectiveManager's objectivePrefab.
                Resources.Register("key", KeyObject("key", "Exit", 0));
                Resources.Register("ObjectiveKey", KeyObject("ObjectiveKey", "Attic", 0));
                Resources.Register("Ragdoll", Ragdoll());
                Resources.Register("GlowingOrb", orb);
                Resources.Register("Footstep", step);
            }
            finally { World.current = prev; }
        }

        static GameObject Player(GameObject step)
        {
            GameObject p = Obj("PlayerPrefab", Vector3.zero, null, "Player");
            // The view starts with nothing observed and is filled at the end, once health and info
            // exist.
            PhotonView view = p.View(0);
            p.Body(true, false);
            p.Add<CharacterController>();
            // FirstPersonController and Controller start disabled, and so do Attack, the camera,
            // the listener and most effects. Nothing in this method enables them.
            p.Add<FirstPersonController>().Off();
            p.Add<Controller>(c => c.footStepSound1 = step).Off();
            p.Add<AudioSource>();
            // Each clip is registered under its own name (idle, run, attack, stun, throw), so Play
            // by those names finds it.
            p.Add<Animation>(a => { foreach (var c in new[] { Art.Idle, Art.Run, Art.Attack, Art.Stun, Art.Throw }) a.AddClip(c, c.name); });
            p.Add<Animation_Manager>(m => { m.idleClip = Art.Idle; m.runClip = Art.Run; m.attackClip = Art.Attack; m.stunClip = Art.Stun; m.throwClip = Art.Throw; });
            p.Look<SkinnedMeshRenderer>(Art.Mat("Body", Color.gray));
            // The InventoryGUI is added first so that Inventory can be handed the reference.
            InventoryGUI gui = p.Add<InventoryGUI>(g => { g.slotTexture = Art.Slot; g.selectedTexture = Art.Selected; });
            p.Add<Inventory>(i => i.inventoryGui = gui);
            p.Add<PassiveInventoryGUI>(g => g.slotTexture = Art.Slot);
            p.Add<ChatManager>();
            PlayerInfo info = p.Add<PlayerInfo>();
            HealthSystem health = p.Add<HealthSystem>();
            p.Add<HurtEffect>(h => { h.hurtEffectTexture = Art.Blood; h.hurtSound = Art.Hurt; });
            p.Add<Sanity>(s => { s.maxSanity = 100; s.barEmpty = Art.BarEmpty; s.barFilled = Art.BarFull; });
            p.Add<DebuffManager>();
            p.Add<SprintManager>(s => { s.sprintBarEmpty = Art.BarEmpty; s.sprintBarFull = Art.BarFull; });
            p.Add<PhotonDestroy>();
            p.Add<ObjectiveGUI>();
            p.Add<SetPlayerLayer>();

            // The camera sits 0.6 above the player's origin. With a standing centre at y = 1.05,
            // that puts it at the 1.65 that Levels gives.
            GameObject cam = Obj("PlayerCamera", new Vector3(0, 0.6f, 0), p.transform);
            cam.Add<Camera>().Off();
            cam.Add<AudioListener>().Off();
            cam.Add<CrossHair>(c => { c.crossHairTexture = Art.Crosshair; c.interactTexture = Art.Interact; });
            cam.Add<MotionBlur>().Off();
            cam.Add<Vignetting>().Off();
            cam.Add<VortexEffect>().Off();
            // GrayscaleEffect is the only camera effect left enabled.
            cam.Add<GrayscaleEffect>();
            cam.Add<EdgeDetectEffectNormals>().Off();
            p.Add<ViewKiller>(v => v.playerTransform = cam.transform);

            GameObject light = Obj("Flashlight", new Vector3(0.3f, 0.4f, 0.2f), p.transform);
            light.Add<Light>(l => l.range = 15).Off();
            // The flashlight gets a view of its own. Setting synchronization after View overrides
            // the UnreliableOnChange that View chose because a transform was observed.
            light.View(0, light.transform).synchronization = ViewSynchronization.Off;

            GameObject shirt = Obj("Shirt", Vector3.zero, p.transform);
            shirt.Look<SkinnedMeshRenderer>(Art.Mat("Skin", new Color(0.9f, 0.75f, 0.6f)), Art.Mat("Shirt", Color.white));
            shirt.Add<ColorChange>();

            // The arm reaches 0.9 ahead of the player. Its 0.6-radius trigger volume is
            // deactivated, and Attack is handed it.
            GameObject arm = Obj("Arm", new Vector3(0, 0, 0.9f), p.transform);
            GameObject volume = Obj("DamageVolume", Vector3.zero, arm.transform);
            volume.Add<SphereCollider>(c => { c.radius = 0.6f; c.isTrigger = true; });
            volume.Add<DamageVolume>();
            volume.SetActive(false);
            p.Add<Attack>(a => { a.attackDamageVolume = volume; a.barEmpty = Art.BarEmpty; a.barFilled = Art.BarFull; }).Off();

            // The order is transform, health, info. Synchronization is set here because View(0)
            // with nothing observed left it at the default.
            view.ObservedComponents.Add(p.transform);
            view.ObservedComponents.Add(health);
            view.ObservedComponents.Add(info);
            view.synchronization = ViewSynchronization.UnreliableOnChange;
            return p;
        }

        static GameObject Ghost(GameObject orb)
        {
            GameObject g = Obj("GhostPrefab", Vector3.zero, null, "Ghost");
            g.View(0, g.transform);
            // Unlike the player's, this body is dynamic and uses gravity, with rotation frozen.
            // The CharacterController is disabled inside its setter, and GhostController starts
            // off.
            g.Body(false).constraints = RigidbodyConstraints.FreezeRotation;
            g.Box(new Vector3(1, 2, 1));
            g.Add<CharacterController>(c => c.enabled = false);
            g.Add<GhostController>().Off();
            g.Add<GhostVision>(v => { v.GhostMaterial = Art.Ghost; v.KillerMaterial = Art.Killer; v.keyMaterial = Art.KeyGlow; });
            g.Add<CreateEffect>(c => c.glowingOrb = orb);
            g.Add<GhostFunctions>();
            InventoryGUI gui = g.Add<InventoryGUI>(i => { i.slotTexture = Art.Slot; i.selectedTexture = Art.Selected; });
            // The ghost's inventory is limited to one slot.
            g.Add<Inventory>(i => { i.inventoryGui = gui; i.size = 1; });
            g.Add<ChatManager>();
            g.Add<PlayerInfo>();
            g.Add<PhotonDestroy>();
            g.Look(Art.Mat("Ghost", new Color(1, 1, 1, 0.5f)));
            g.Add<AudioSource>();
            GameObject cam = Obj("GhostCamera", new Vector3(0, 0.6f, 0), g.transform);
            cam.Add<Camera>().Off();
            // Unlike the player's, the ghost camera's AudioListener is left enabled.
            cam.Add<AudioListener>();
            cam.Add<Vignetting>().Off();
            cam.Add<EdgeDetectEffectNormals>().Off();
            return g;
        }

        static GameObject PlayerManager()
        {
            GameObject m = Obj("_PlayerManager", Vector3.zero, null, "PlayerManager");
            PlayerManager pm = m.Add<PlayerManager>();
            m.View(0, pm);
            return m;
        }

        /// <summary>A book or a ball, thrown or lying in the house (sceneId given).</summary>
        public static GameObject Pickup<T>(string name, int sceneId) where T : Interactable
        {
            // Each pickup has a light, kinematic body with no gravity (mass 0.1, drag 0.5) and a
            // view observing the item, with synchronization off.
            GameObject b = Obj(name, Vector3.zero, null, "Interactable");
            b.Body(true, false, 0.1f, 0.5f);
            b.Box(new Vector3(0.5f, 0.5f, 0.5f));
            T item = b.Add<T>();
            b.View(sceneId, item).synchronization = ViewSynchronization.Off;
            b.Look(Art.Plain);
            return b;
        }

        public static GameObject Bottle(int sceneId)
        {
            GameObject b = Obj("Bottle", Vector3.zero, null, "Interactable");
            b.Body(true, false, 0.1f, 0.5f);
            b.Add<SphereCollider>(c => c.radius = 0.25f);
            // itemName and itemPath are both "Bottle", the path under which Register stores this
            // prefab.
            Throwable t = b.Add<Throwable>(x => { x.itemName = "Bottle"; x.itemPath = "Bottle"; });
            b.View(sceneId, t).synchronization = ViewSynchronization.Off;
            b.Look(Art.Mat("Glass", Color.green));
            return b;
        }

        static GameObject Knife()
        {
            GameObject k = Obj("Knife", Vector3.zero, null, "Interactable");
            k.Body(true, false, 0.1f, 0.5f);
            k.Box(new Vector3(0.4f, 0.4f, 0.4f));
            // itemPath "Knife" matches both the Register path and the knifePrefabName the house's
            // KnifeSpawner is given.
            Throwable t = k.Add<Throwable>(x => { x.itemName = "Knife"; x.itemPath = "Knife"; });
            k.Add<Knife>();
            k.View(0, t).synchronization = ViewSynchronization.Off;
            k.Look(Art.Mat("Steel", Color.gray));
            GameObject blade = Obj("Blade", Vector3.zero, k.transform);
            // Unlike the player's damage volume, the blade's 0.3-radius trigger is left active.
            GameObject volume = Obj("DamageVolume", Vector3.zero, blade.transform);
            volume.Add<SphereCollider>(c => { c.radius = 0.3f; c.isTrigger = true; });
            volume.Add<DamageVolume>();
            return k;
        }

        public static GameObject KeyObject(string name, string type, int sceneId)
        {
            GameObject k = Obj(name, Vector3.zero, null, "Interactable");
            k.Box(new Vector3(0.5f, 0.5f, 0.5f));
            k.Add<Key>(x => x.keyType = type);
            // The key's view observes nothing, so its synchronization keeps the default.
            k.View(sceneId);
            // The model is green for an Exit key and cyan for any other type, such as "Attic".
            Obj("obj_key", Vector3.zero, k.transform).Look(Art.Mat(type + "Key", type == "Exit" ? Color.green : Color.cyan));
            return k;
        }

        static GameObject Ragdoll()
        {
            GameObject r = Obj("Ragdoll", Vector3.zero);
            GameObject body = Obj("RagdollBody", Vector3.zero, r.transform);
            // The body uses the same skin and shirt material pair as the player's Shirt, and also
            // carries ColorChange.
            body.Look(Art.Mat("Skin", new Color(0.9f, 0.75f, 0.6f)), Art.Mat("Shirt", Color.white));
            body.Add<ColorChange>();
            return r;
        }

        static GameObject GlowingOrb()
        {
            GameObject o = Obj("GlowingOrb", Vector3.zero);
            // The orb moves at speed 0.5 and carries a child light with range 4.
            o.Add<GlowingOrb>(g => g.speed = 0.5f);
            Obj("OrbLight", Vector3.zero, o.transform).Add<Light>(l => l.range = 4);
            return o;
        }

        static GameObject Footstep()
        {
            GameObject f = Obj("Footstep", Vector3.zero);
            // SD_T gets a timer of 0.5, and the AudioSource holds the 0.3-second Footstep clip.
            f.Add<SD_T>(s => s.timer = 0.5f);
            f.Add<AudioSource>(a => a.clip = Art.Step);
            return f;
        }
    }
}
