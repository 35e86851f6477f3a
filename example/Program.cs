// The host's part: starts the plugin, then strikes gongs as standard input says.
using RitualGongFix;
using RoR2;
using System;
using System.Collections.Generic;
using UnityEngine;

// The stub's AddComponent runs any non-public Awake of the plugin at once, before any input is
// read.
new GameObject("BepInEx").AddComponent<RitualGongFixPlugin>();
Dictionary<string, TrialGongInteraction> gongs = new();
for (string line; (line = Console.ReadLine()) != null;)
{
    // Each line holds a gong name, a verb and three force numbers; "hit" swings the gong directly,
    // and any other verb goes through the damage path.
    string[] words = line.Split(' ');
    TrialGongInteraction gong = gongs.GetValueOrDefault(words[0]) ?? (gongs[words[0]] = new GameObject(words[0]).AddComponent<TrialGongInteraction>());
    Vector3 force = new(float.Parse(words[2]), float.Parse(words[3]), float.Parse(words[4]));
    if (words[1] == "hit")
    {
        gong.ApplyForceOnGongRigidbodyInternal(force);
    }
    else
    {
        gong.OnIncomingDamageServer(new DamageInfo { force = force });
    }
}
