/*
 * Checks the plug-in against hand-built prefabs. A fixture writes a config file into a fresh
 * temporary folder and loads the plug-in once. Each test then builds prefabs, wakes one or two
 * scenes over them and reads back the ZSFX volumes and the AudioSource distances, rolloff and
 * volume. The settings sit in static fields of the plug-in, so every test sees the same file
 * values. Waking twice in most tests checks that a second scene does not scale the same prefab
 * again.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using LessLoudSconces;
using UnityEngine;
using Xunit;

// Loads the plug-in once, as the loader does, over a config file that the test run writes first.
public class LoadedPlugin
{
    public LoadedPlugin()
    {
        // Set before the plug-in exists, because the BaseUnityPlugin constructor builds the config
        // path from it; a random folder means no file from an earlier run is read.
        Paths.ConfigPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Paths.ConfigPath);
        ConfigFilePath = Path.Combine(Paths.ConfigPath, "belrelin.lessloudsconces.cfg");
        // One value inside its range, one above the maximum, one that cannot be parsed and one
        // below the minimum; the other twelve keys are absent and keep their defaults.
        File.WriteAllLines(ConfigFilePath, new[]
        {
            "[1. Torches]", "TorchesVolumeMultiplier = 0.5",
            "[2. Braziers]", "BraziersDistanceMultiplier = 25",
            "[3. Other]", "BonfireVolumeMultiplier = loud",
            "[5. Interactions]", "RepairForgeVolumeMultiplier = -1"
        });
        new GameObject("BepInEx_Manager").AddComponent<LessLoudSconcesPlugin>();
    }

    public string ConfigFilePath { get; }
}

// One class, so that the tests, which share the settings and the patch, do not run in parallel.
public class LessLoudSconcesTests : IClassFixture<LoadedPlugin>
{
    private const string Torches = "piece_walltorch piece_groundtorch piece_groundtorch_blue piece_groundtorch_green piece_jackoturnip";
    private const string Braziers = "fire_pit_iron piece_brazierfloor01 piece_brazierfloor02 piece_brazierceiling01";

    private readonly LoadedPlugin plugin;

    public LessLoudSconcesTests(LoadedPlugin plugin)
    {
        this.plugin = plugin;
    }

    [Fact]
    public void LoadingReadsTheFileClampsItsValuesAndWritesAllSixteenBack()
    {
        Assert.Equal(0.5f, LessLoudSconcesPlugin.TorchesVolumeMultiplier.Value);
        // 25 exceeds the upper bound and comes back as 10; "loud" throws FormatException in Bind,
        // which keeps the default 0.75; and -1 is raised to the lower bound 0.
        Assert.Equal(10f, LessLoudSconcesPlugin.BraziersDistanceMultiplier.Value);
        Assert.Equal(0f, LessLoudSconcesPlugin.RepairForgeVolumeMultiplier.Value);
        Assert.Equal(0.75f, LessLoudSconcesPlugin.BonfireVolumeMultiplier.Value);
        Assert.Equal(1.15f, LessLoudSconcesPlugin.TorchesDistanceMultiplier.Value);

        string text = File.ReadAllText(plugin.ConfigFilePath);
        // Every public static field of the plug-in counts as a setting, so adding or removing one
        // changes the expected 16.
        string[] keys = typeof(LessLoudSconcesPlugin).GetFields(BindingFlags.Public | BindingFlags.Static).Select(field => field.Name).ToArray();
        Assert.Equal(16, keys.Length);
        Assert.All(keys, key => Assert.Contains("\n" + key + " = ", text));
        Assert.Contains("\nBraziersDistanceMultiplier = 10\n", text);
    }

    /// <summary>
    /// For torches the multipliers are 0.5 from the file and the 1.15 default, so a piece expects
    /// 0.25 to 0.3 volume and 2.3 to 23 distance from the reference's 0.5 to 0.6 and 2 to 20.
    /// </summary>
    [Theory]
    [InlineData(Torches, 0.5f, 1.15f)]
    [InlineData(Braziers, 1.2f, 10f)]
    public void TorchesAndBraziersTakeTheReferenceTimesTheirMultipliersOnEveryWake(string names, float volume, float distance)
    {
        GameObject reference = Reference();
        GameObject[] pieces = names.Split(' ').Select(name => Prefab(name, inactiveChild: true)).ToArray();

        GameObject[] prefabs = pieces.Append(reference).ToArray();
        Wake(prefabs);
        // After two wakes the pieces must still equal the reference times the multipliers, and the
        // reference must be unchanged, so a repeated wake may not compound the scaling.
        Wake(prefabs);

        Assert.All(pieces, piece => AssertSound(piece, 0.5f * volume, 0.6f * volume, 2f * distance, 20f * distance, AudioRolloffMode.Linear));
        AssertSound(reference, 0.5f, 0.6f, 2f, 20f, AudioRolloffMode.Linear);
    }

    [Fact]
    public void LoopsAreScaledOnceByTheirMultipliers()
    {
        GameObject portal = Prefab("portal_wood", zsfx: false, inactiveChild: true);

        AssertScaledOnce(new Dictionary<string, float>
        {
            ["bonfire"] = 0.75f, ["fire_pit"] = 0.8f, ["piece_cauldron"] = 0.65f, ["piece_MeadCauldron"] = 0.65f, ["fermenter"] = 0.85f
        }, portal);

        // The portal has no ZSFX; both its sources, one of them inactive, start at 0.9 and must
        // end at 0.9 × 0.8 = 0.72 after the two wakes in AssertScaledOnce.
        Assert.All(portal.GetComponentsInChildren<AudioSource>(true), source => Assert.Equal(0.9f * 0.8f, source.volume));
    }

    [Fact]
    public void InteractionSoundsAreScaledOnceByTheirMultipliers()
    {
        AssertScaledOnce(new Dictionary<string, float>
        {
            ["sfx_FireAddFuel"] = 0.6f, ["sfx_gui_repairitem_forge"] = 0f, ["sfx_gui_repairitem_workbench"] = 0.88f,
            ["sfx_gui_craftitem_cauldron"] = 0.72f, ["sfx_gui_craftitem_cauldron_end"] = 0.72f,
            ["sfx_fermenter_add"] = 0.7f, ["sfx_fermenter_tap"] = 0.7f, ["sfx_lootspawn"] = 0.7f
        });
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithoutAReferenceFireloopTorchesAndBraziersStayWhileTheOthersChange(bool referenceWithoutZsfx)
    {
        GameObject torch = Prefab("piece_walltorch");
        GameObject brazier = Prefab("fire_pit_iron");
        GameObject bonfire = Prefab("bonfire");
        var prefabs = new List<GameObject> { torch, brazier, bonfire };
        // With false the scene has no piece_groundtorch_wood at all; with true it has one whose
        // child holds only an AudioSource.
        if (referenceWithoutZsfx)
        {
            prefabs.Add(Prefab("piece_groundtorch_wood", zsfx: false));
        }

        Wake(prefabs.ToArray());

        // Torch and brazier keep 0.8 to 1, 3 to 30 and Custom untouched, while the bonfire loop is
        // still scaled to 0.8 × 0.75 = 0.6.
        AssertSound(torch, 0.8f, 1f, 3f, 30f, AudioRolloffMode.Custom);
        AssertSound(brazier, 0.8f, 1f, 3f, 30f, AudioRolloffMode.Custom);
        ZSFX bonfireLoop = bonfire.GetComponentInChildren<ZSFX>(true);
        Assert.Equal(0.8f * 0.75f, bonfireLoop.m_minVol);
    }

    [Fact]
    public void AReferenceWithoutAnAudioSourceGivesZeroDistancesAndLogarithmicRolloff()
    {
        GameObject reference = Prefab("piece_groundtorch_wood", source: false);
        GameObject torch = Prefab("piece_walltorch");

        Wake(reference, torch);

        // The reference keeps the default 0.8 to 1 volumes, so with the torch multiplier 0.5 the
        // torch expects 0.4 to 0.5, and the reference's missing AudioSource gives distances 0 and
        // 0 and Logarithmic rolloff.
        AssertSound(torch, 0.8f * 0.5f, 1f * 0.5f, 0f, 0f, AudioRolloffMode.Logarithmic);
    }

    // A prefab whose child holds a ZSFX of 0.8 to 1 and an AudioSource of 3 to 30, Custom rolloff
    // and volume 0.9; with a second such child, inactive, where asked.
    private static GameObject Prefab(string name, bool zsfx = true, bool source = true, bool inactiveChild = false)
    {
        var prefab = new GameObject(name);
        for (int i = 0; i < (inactiveChild ? 2 : 1); i++)
        {
            var sound = new GameObject("sfx");
            sound.SetActive(i == 0);
            if (zsfx)
            {
                ZSFX loop = sound.AddComponent<ZSFX>();
                loop.m_minVol = 0.8f;
                loop.m_maxVol = 1f;
            }
            if (source)
            {
                AudioSource audioSource = sound.AddComponent<AudioSource>();
                audioSource.minDistance = 3f;
                audioSource.maxDistance = 30f;
                audioSource.rolloffMode = AudioRolloffMode.Custom;
                audioSource.volume = 0.9f;
            }
            sound.transform.SetParent(prefab.transform);
        }
        return prefab;
    }

    // The Standing Wood Torch: 0.5 to 0.6, 2 to 20, Linear.
    private static GameObject Reference()
    {
        GameObject reference = Prefab("piece_groundtorch_wood");
        ZSFX loop = reference.GetComponentInChildren<ZSFX>(true);
        loop.m_minVol = 0.5f;
        loop.m_maxVol = 0.6f;
        AudioSource source = loop.GetComponent<AudioSource>();
        source.minDistance = 2f;
        source.maxDistance = 20f;
        source.rolloffMode = AudioRolloffMode.Linear;
        return reference;
    }

    // The game entering a world: a new scene over the prefabs wakes.
    private static void Wake(params GameObject[] prefabs)
    {
        var scene = new GameObject("_NetScene");
        // Inactive while ZNetScene is added, so its Awake runs only once m_prefabs is filled; a
        // new scene is needed each time because a component wakes at most once.
        scene.SetActive(false);
        scene.AddComponent<ZNetScene>().m_prefabs.AddRange(prefabs);
        scene.SetActive(true);
    }

    // Every ZSFX of the piece, inactive ones included, and the AudioSource beside it hold these values.
    private static void AssertSound(GameObject piece, float minVolume, float maxVolume, float minDistance, float maxDistance, AudioRolloffMode rolloff)
    {
        Assert.All(piece.GetComponentsInChildren<ZSFX>(true), loop =>
        {
            Assert.Equal(minVolume, loop.m_minVol);
            Assert.Equal(maxVolume, loop.m_maxVol);
            AudioSource source = loop.GetComponent<AudioSource>();
            Assert.Equal(minDistance, source.minDistance);
            Assert.Equal(maxDistance, source.maxDistance);
            Assert.Equal(rolloff, source.rolloffMode);
        });
    }

    // Wakes a scene twice over the named prefabs; each ZSFX must be scaled by its multiplier once.
    private static void AssertScaledOnce(Dictionary<string, float> multipliers, params GameObject[] others)
    {
        // Each named prefab gets an inactive second child, so both children must be scaled; the
        // other prefabs are woken alongside them and checked by the caller.
        Dictionary<string, GameObject> prefabs = multipliers.Keys.ToDictionary(name => name, name => Prefab(name, inactiveChild: true));
        GameObject[] all = prefabs.Values.Concat(others).ToArray();

        Wake(all);
        Wake(all);

        Assert.All(multipliers, pair => Assert.All(prefabs[pair.Key].GetComponentsInChildren<ZSFX>(true), loop =>
        {
            Assert.Equal(0.8f * pair.Value, loop.m_minVol);
            Assert.Equal(1f * pair.Value, loop.m_maxVol);
        }));
    }
}
