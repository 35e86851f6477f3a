/*
 * Loads a soundbank file from beside the plugin DLL, registers it with R2API's sound module, then
 * hooks two trial gong methods. Damage that has no hurtbox is pointed at the gong's main hurtbox
 * before the original handler runs. After the original force method runs, a hit sound plays,
 * throttled per gong through a shared static table of last ring times. If the bank file is
 * missing, neither hook is installed.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using R2API;
using R2API.Utils;
using RoR2;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RitualGongFix
{
    /// <summary>
    /// Loads the bundled gong strike soundbank (RitualGongSoundbank.bnk) and plays
    /// the strike sound whenever force is applied to a trial gong.
    /// </summary>
    [BepInDependency("com.bepis.r2api.sound", BepInDependency.DependencyFlags.HardDependency)]
    [BepInPlugin(GUID, "RitualGongFix", Version)]
    [NetworkCompatibility(CompatibilityLevel.NoNeedForSync, VersionStrictness.DifferentModVersionsAreOk)]
    public class RitualGongFixPlugin : BaseUnityPlugin
    {
        public const string GUID = "com.exampleauthor.ritualgongfix";
        public const string Version = "1.0.0";

        private const string HitEvent = "Play_RitualGong_Hit";

        internal static ManualLogSource Log;

        // Hits on the same gong within the configured interval ring it only once.
        private static ConfigEntry<float> minTimeBetweenRings;
        private static ConfigEntry<bool> logRings;
        /// <summary>
        /// Keys are Unity instance IDs and values are unscaled ring times; entries are never
        /// removed, so there is one per gong ever rung.
        /// </summary>
        private static readonly Dictionary<int, float> lastRing = new Dictionary<int, float>();

        private void Awake()
        {
            Log = Logger;

            minTimeBetweenRings = Config.Bind("Sound", "Min time between rings", 0.15f,
                "Seconds. Hits on the same gong closer together than this ring it only once.");
            logRings = Config.Bind("Debug", "Log rings", false,
                "Write a line to the BepInEx log every time the gong rings.");

            // The bank file must sit in the same folder as the plugin DLL.
            string bankPath = Path.Combine(Path.GetDirectoryName(Info.Location), "RitualGongSoundbank.bnk");
            if (!File.Exists(bankPath))
            {
                Log.LogError("RitualGongSoundbank.bnk not found next to the DLL; the gong will stay silent.");
                return;
            }
            SoundAPI.SoundBanks.Add(File.ReadAllBytes(bankPath));

            On.RoR2.TrialGongInteraction.ApplyForceOnGongRigidbodyInternal += OnGongStruck;
            On.RoR2.TrialGongInteraction.OnIncomingDamageServer += OnGongDamaged;

            Log.LogInfo("Ritual Gong Fix loaded.");
        }

        // Point damage that carries no hurtbox at the gong's own hurtbox before vanilla runs.
        private static void OnGongDamaged(On.RoR2.TrialGongInteraction.orig_OnIncomingDamageServer orig,
            TrialGongInteraction self, DamageInfo info)
        {
            // Unity object truthiness treats a destroyed hurtbox as missing.
            if (info != null && !info.inflictedHurtbox && self.mainHurtBox)
            {
                info.inflictedHurtbox = self.mainHurtBox;
            }
            orig(self, info);
        }

        private static void OnGongStruck(On.RoR2.TrialGongInteraction.orig_ApplyForceOnGongRigidbodyInternal orig,
            TrialGongInteraction self, Vector3 force)
        {
            // The original always runs; the throttle below only suppresses the sound.
            orig(self, force);

            if (!self)
            {
                return;
            }

            int id = self.GetInstanceID();
            // Unscaled time keeps pauses and slow motion from stretching the interval. With the
            // default 0.15, hits at 10.00 and 10.10 ring once; a skipped hit leaves the stored
            // time alone, so a hit at 10.20 rings again.
            float now = Time.unscaledTime;
            if (lastRing.TryGetValue(id, out float last) && now - last < minTimeBetweenRings.Value)
            {
                return;
            }
            lastRing[id] = now;

            // The sound comes from the rigidbody's object when there is one, otherwise from the
            // interaction's own object.
            GameObject source = self.gongRigidBody ? self.gongRigidBody.gameObject : self.gameObject;
            Util.PlaySound(HitEvent, source);
            if (logRings.Value)
            {
                Log.LogInfo($"Gong rang (force {force.magnitude:0.0}).");
            }
        }
    }
}
