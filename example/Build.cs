// Small helpers for building objects the way the engine's editor would (the engine's part).
using System;
using UnityEngine;

namespace Example
{
    static class Build
    {
        /// <summary>
        /// With no parent the position is in world space. With a parent, SetParent keeps local
        /// values, so the position becomes an offset from the parent: LampLight at (0, 1, 0) sits
        /// one unit above the lamp. The tag is set only when one is given.
        /// </summary>
        public static GameObject Obj(string name, Vector3 position, Transform parent = null, string tag = null)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = position;
            if (tag != null) g.tag = tag;
            return g;
        }

        /// <summary>
        /// Adds T and runs the optional setter on it before returning it, so a component can be
        /// added and configured in one expression and still be chained, as in
        /// Add&lt;Camera&gt;().Off().
        /// </summary>
        public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component
        {
            T c = g.AddComponent<T>();
            // The setter runs only after AddComponent has returned, so anything the component does
            // while being added sees none of these values.
            set?.Invoke(c);
            return c;
        }

        public static T Off<T>(this T b) where T : Behaviour
        {
            // Disables the behaviour and hands back the same instance, so the disable can be
            // chained straight onto Add.
            b.enabled = false;
            return b;
        }

        /// <summary>A PhotonView; scene views get a fixed number, the same on every client.</summary>
        public static PhotonView View(this GameObject g, int sceneId, params Component[] observed)
        {
            var v = g.AddComponent<PhotonView>();
            // Observed components are kept in the order they are passed.
            v.ObservedComponents.AddRange(observed);
            // A view is switched to UnreliableOnChange only when it observes something. With none,
            // its synchronization stays at the PhotonView default, which Prefabs.Player sets
            // itself once its observed list is filled.
            if (observed.Length > 0) v.synchronization = ViewSynchronization.UnreliableOnChange;
            // A sceneId of 0 leaves viewID untouched. The prefabs pass 0, while the house's scene
            // objects pass fixed ids counted up from 10.
            if (sceneId != 0) v.viewID = sceneId;
            return v;
        }

        /// <summary>
        /// The defaults give a solid, non-trigger box centred on the object.
        /// </summary>
        public static BoxCollider Box(this GameObject g, Vector3 size, Vector3 center = default(Vector3), bool trigger = false) =>
            g.Add<BoxCollider>(c => { c.size = size; c.center = center; c.isTrigger = trigger; });

        public static Rigidbody Body(this GameObject g, bool kinematic, bool gravity = true, float mass = 1, float drag = 0) =>
            g.Add<Rigidbody>(r => { r.isKinematic = kinematic; r.useGravity = gravity; r.mass = mass; r.drag = drag; });

        public static MeshRenderer Look(this GameObject g, params Material[] materials) => g.Look<MeshRenderer>(materials);

        /// <summary>
        /// The params array itself becomes sharedMaterials, so the renderer holds the very
        /// materials passed in, not copies.
        /// </summary>
        public static T Look<T>(this GameObject g, params Material[] materials) where T : Renderer =>
            g.Add<T>(r => r.sharedMaterials = materials);
    }

    /// <summary>The inspector's assets: textures, sounds, materials and clips that the scripts are handed.</summary>
    static class Art
    {
        /// <summary>
        /// Square placeholder textures named after their assets; the number is the side length in
        /// pixels.
        /// </summary>
        public static readonly Texture2D Crosshair = Tex("Crosshair", 32), Interact = Tex("InteractCrosshair", 32),
            Slot = Tex("Slot", 64), Selected = Tex("SelectedSlot", 64), BarEmpty = Tex("BarEmpty", 8), BarFull = Tex("BarFull", 8),
            Blood = Tex("HurtOverlay", 64);
        /// <summary>
        /// The second number is each clip's length in seconds, for example 90 for each music track.
        /// </summary>
        public static readonly AudioClip Hurt = Clip("Hurt_Sound", 1), Locked = Clip("Door_Locked", 1), Unlocked = Clip("Door_Unlocked", 1),
            Creak = Clip("Door_Creak", 5.4f), Step = Clip("Footstep", 0.3f), MusicA = Clip("Music_A", 90), MusicB = Clip("Music_B", 90);
        /// <summary>
        /// Because Plain is a property, each read builds a new material, so no two pickups share
        /// one.
        /// </summary>
        public static Material Plain => Mat("Plain", Color.white);
        public static Material Mat(string name, Color color) => new Material(Shader.Find("Standard")) { name = name, color = color };
        /// <summary>
        /// The alpha of 0.3 is the only thing that makes the ghost-wall material see-through.
        /// </summary>
        public static readonly Material Ghost = Mat("GhostWall_Transparent", new Color(1, 1, 1, 0.3f)),
            Killer = Mat("Killer_Outline", Color.red), KeyGlow = Mat("Key_Outline", Color.yellow);
        public static readonly AnimationClip Idle = Anim("idle", 1), Run = Anim("run", 0.8f), Attack = Anim("attack", 0.6f),
            Stun = Anim("stun", 1), Throw = Anim("throw", 0.5f);

        static Texture2D Tex(string name, int size) => new Texture2D(size, size) { name = name };
        /// <summary>
        /// Each clip is mono at 8000 samples a second, so the sample count is seconds × 8000. Creak
        /// is 5.4 × 8000 = 43200 samples, which AudioClip.Create turns back into a 5.4-second
        /// length.
        /// </summary>
        static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 8000), 1, 8000, false);
        static AnimationClip Anim(string name, float length) => new AnimationClip { name = name, length = length };
    }
}
