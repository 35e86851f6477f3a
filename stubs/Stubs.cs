// Stand-ins for Unity, BepInEx, R2API and the game (RoR2, On.RoR2).
using BepInEx.Configuration;
using BepInEx.Logging;
using RoR2;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        private readonly int id = ++nextId;
        public int GetInstanceID() => id;
        /// <summary>
        /// Only null gives false here; Unity also treats destroyed objects as false.
        /// </summary>
        public static implicit operator bool(Object o) => o is object;
    }

    public class GameObject : Object
    {
        public string name;
        public GameObject(string name) => this.name = name;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            // Unity calls Awake whatever its access; this stub runs only a non-public instance
            // Awake found by reflection, and never attaches the component to the GameObject.
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
    }

    public class MonoBehaviour : Component { }
    public class Rigidbody : Component { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    }

    public static class Time
    {
        public static float unscaledTime => (float)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds;
    }
}

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string GUID;
        public BepInPlugin(string guid, string name, string version) => GUID = guid;
    }

    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency }
        public BepInDependency(string guid, DependencyFlags flags) { }
    }

    public class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger => new ManualLogSource();
        protected ConfigFile Config => new ConfigFile { path = $"BepInEx/config/{GetType().GetCustomAttribute<BepInPlugin>().GUID}.cfg" };
        protected Assembly Info => GetType().Assembly;
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value;
    }

    public class ConfigFile
    {
        internal string path;

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // Unlike BepInEx, this stub ignores the section and the description, matches the key
            // on any line, and never writes the default back to the file.
            string line = File.Exists(path) ? File.ReadLines(path).FirstOrDefault(l => l.Split('=')[0].Trim() == key) : null;
            return new ConfigEntry<T> { Value = line == null ? defaultValue : (T)Convert.ChangeType(line.Split('=')[1].Trim(), typeof(T)) };
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public void LogInfo(object data) => Console.WriteLine("[Info] " + data);
        public void LogError(object data) => Console.WriteLine("[Error] " + data);
    }
}

namespace R2API
{
    public static class SoundAPI
    {
        public static class SoundBanks
        {
            /// <summary>
            /// The body is empty: R2API would load the bank, while here nothing happens.
            /// </summary>
            public static void Add(byte[] bank) { }
        }
    }
}

namespace R2API.Utils
{
    public enum CompatibilityLevel { NoNeedForSync }
    public enum VersionStrictness { DifferentModVersionsAreOk }

    public class NetworkCompatibility : Attribute
    {
        public NetworkCompatibility(CompatibilityLevel compatibility, VersionStrictness strictness) { }
    }
}

namespace RoR2
{
    public class HurtBox : Component { }

    public class DamageInfo
    {
        public HurtBox inflictedHurtbox;
        public Vector3 force;
    }

    public static class Util
    {
        public static void PlaySound(string soundString, GameObject gameObject) => Console.WriteLine($"{soundString} plays on {gameObject.name}.");
    }

    public class TrialGongInteraction : MonoBehaviour
    {
        public HurtBox mainHurtBox;
        public Rigidbody gongRigidBody;

        private void Awake()
        {
            mainHurtBox = gameObject.AddComponent<HurtBox>();
            gongRigidBody = new GameObject(gameObject.name + " rigidbody").AddComponent<Rigidbody>();
        }

        public void ApplyForceOnGongRigidbodyInternal(Vector3 force) => On.RoR2.TrialGongInteraction.applyForce(this, force);
        public void OnIncomingDamageServer(DamageInfo damageInfo) => On.RoR2.TrialGongInteraction.incomingDamage(this, damageInfo);
    }
}

namespace On.RoR2
{
    public static class TrialGongInteraction
    {
        public delegate void orig_ApplyForceOnGongRigidbodyInternal(global::RoR2.TrialGongInteraction self, Vector3 force);
        public delegate void orig_OnIncomingDamageServer(global::RoR2.TrialGongInteraction self, DamageInfo damageInfo);

        internal static orig_ApplyForceOnGongRigidbodyInternal applyForce = (self, force) => Console.WriteLine($"{self.gameObject.name} swings.");
        internal static orig_OnIncomingDamageServer incomingDamage = (self, damageInfo) =>
        {
            if (damageInfo.inflictedHurtbox == self.mainHurtBox)
            {
                self.ApplyForceOnGongRigidbodyInternal(damageInfo.force);
            }
        };

        public static event Action<orig_ApplyForceOnGongRigidbodyInternal, global::RoR2.TrialGongInteraction, Vector3> ApplyForceOnGongRigidbodyInternal
        {
            add { orig_ApplyForceOnGongRigidbodyInternal orig = applyForce; applyForce = (self, force) => value(orig, self, force); }
            // The remove is empty: unlike MonoMod hook events, unsubscribing leaves the hook in
            // place.
            remove { }
        }

        public static event Action<orig_OnIncomingDamageServer, global::RoR2.TrialGongInteraction, DamageInfo> OnIncomingDamageServer
        {
            add { orig_OnIncomingDamageServer orig = incomingDamage; incomingDamage = (self, damageInfo) => value(orig, self, damageInfo); }
            remove { }
        }
    }
}
