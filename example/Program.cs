// The start: does the host's part through the stand-ins in stubs/. It loads the plug-in as the mod
// loader does, then enters a world twice, as the game does, and prints the prefabs after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using LessLoudSconces;
using UnityEngine;

// Builds a reference torch prefab and twenty-three other named prefabs, each with an sfx child
// that holds a ZSFX and an AudioSource. It then wakes a fresh scene over all of them twice and
// prints, after each wake, every prefab's volume range, distances, rolloff and source volume.
// Setting the invariant culture first makes the interpolated numbers print with a decimal point on
// any locale. The plug-in must be added before the first scene, and the second pass shows whether
// a repeated wake changes values a second time.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

// The loader: binds the settings to BepInEx/config/belrelin.lessloudsconces.cfg and patches ZNetScene.Awake.
new GameObject("BepInEx_Manager").AddComponent<LessLoudSconcesPlugin>();

var prefabs = new List<GameObject> { Prefab("piece_groundtorch_wood", 0.5f, 0.6f, 2f, 20f, AudioRolloffMode.Linear) };
string[] names =
{
    "piece_walltorch", "piece_groundtorch", "piece_groundtorch_blue", "piece_groundtorch_green", "piece_jackoturnip",
    "fire_pit_iron", "piece_brazierfloor01", "piece_brazierfloor02", "piece_brazierceiling01",
    "bonfire", "fire_pit", "portal_wood", "piece_cauldron", "piece_MeadCauldron", "fermenter",
    "sfx_FireAddFuel", "sfx_gui_repairitem_forge", "sfx_gui_repairitem_workbench", "sfx_gui_craftitem_cauldron",
    "sfx_gui_craftitem_cauldron_end", "sfx_fermenter_add", "sfx_fermenter_tap", "sfx_lootspawn"
};
foreach (string name in names)
{
    // All of these start from the same 0.8 to 1 volumes and 3 to 30 logarithmic distances, so any
    // difference between them in the printout comes from the plug-in.
    prefabs.Add(Prefab(name, 0.8f, 1f, 3f, 30f, AudioRolloffMode.Logarithmic));
}

// The portal's second loop, inactive until the portal connects.
var portalIdle = new GameObject("portal_idle");
portalIdle.SetActive(false);
portalIdle.AddComponent<AudioSource>().volume = 0.5f;
portalIdle.transform.SetParent(prefabs.Find(prefab => prefab.name == "portal_wood").transform);

EnterWorld("Entering the world");
EnterWorld("Entering it again");

void EnterWorld(string title)
{
    var scene = new GameObject("_NetScene");
    // Kept inactive while ZNetScene is added so that its Awake waits until m_prefabs is filled;
    // woken at once, its Awake would run over an empty list.
    scene.SetActive(false);
    scene.AddComponent<ZNetScene>().m_prefabs.AddRange(prefabs);
    scene.SetActive(true);

    Console.WriteLine();
    Console.WriteLine(title);
    foreach (GameObject prefab in prefabs)
    {
        string line = $"{prefab.name,-32}";
        foreach (ZSFX zsfx in prefab.GetComponentsInChildren<ZSFX>(true))
        {
            line += $" ZSFX vol {zsfx.m_minVol:0.####}-{zsfx.m_maxVol:0.####}";
        }
        foreach (AudioSource source in prefab.GetComponentsInChildren<AudioSource>(true))
        {
            line += $" | source dist {source.minDistance:0.####}-{source.maxDistance:0.####} {source.rolloffMode} vol {source.volume:0.####}";
        }
        Console.WriteLine(line);
    }
}

static GameObject Prefab(string name, float minVol, float maxVol, float minDistance, float maxDistance, AudioRolloffMode rolloff)
{
    var prefab = new GameObject(name);
    var sound = new GameObject("sfx");
    ZSFX zsfx = sound.AddComponent<ZSFX>();
    zsfx.m_minVol = minVol;
    zsfx.m_maxVol = maxVol;
    AudioSource source = sound.AddComponent<AudioSource>();
    source.minDistance = minDistance;
    source.maxDistance = maxDistance;
    source.rolloffMode = rolloff;
    sound.transform.SetParent(prefab.transform);
    return prefab;
}
