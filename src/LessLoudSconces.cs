/*
 * Quiets fire, station and interaction sounds by editing game prefabs after the network scene's
 * Awake has run. The plugin's Awake binds one float multiplier per sound group to the config file
 * and then applies every Harmony patch in the assembly. The postfix on ZNetScene.Awake reads those
 * static entries and rewrites audio fields on the prefabs it looks up by name. Torches and
 * braziers get absolute values derived from the Standing Wood Torch reference, so a rerun gives
 * the same result. The other groups scale their own values in place and mark each touched
 * GameObject with a tag component, so a second run does not scale them again.
 */
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace LessLoudSconces
{
    /// <summary>
    /// BepInEx entry point. The GUID in this attribute is reused as the Harmony instance ID in
    /// Awake.
    /// </summary>
    [BepInPlugin("belrelin.lessloudsconces", "Less Loud Sconces", "1.0.0")]
    public class LessLoudSconcesPlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Entries are static so the static Harmony postfix can read them without a plugin
        /// instance. All are bound before PatchAll is called, so the postfix always sees them set.
        /// </summary>
        public static ConfigEntry<float> TorchesVolumeMultiplier;
        /// <summary>
        /// Scales both the min and the max hearing distance of the torch group, relative to the
        /// wood torch reference rather than to each torch's own distances.
        /// </summary>
        public static ConfigEntry<float> TorchesDistanceMultiplier;
        public static ConfigEntry<float> BonfireVolumeMultiplier;
        public static ConfigEntry<float> RefuelVolumeMultiplier;
        public static ConfigEntry<float> RepairForgeVolumeMultiplier;
        public static ConfigEntry<float> RepairWorkbenchVolumeMultiplier;
        public static ConfigEntry<float> BraziersVolumeMultiplier;
        public static ConfigEntry<float> BraziersDistanceMultiplier;
        public static ConfigEntry<float> CampfireVolumeMultiplier;
        public static ConfigEntry<float> CauldronVolumeMultiplier;
        public static ConfigEntry<float> PortalVolumeMultiplier;
        public static ConfigEntry<float> MeadKetillVolumeMultiplier;
        public static ConfigEntry<float> CookingVolumeMultiplier;
        public static ConfigEntry<float> FermenterVolumeMultiplier;
        public static ConfigEntry<float> FermenterUseVolumeMultiplier;
        public static ConfigEntry<float> ProcessedSpawnVolumeMultiplier;

        /// <summary>
        /// Binds every entry first and patches last. The postfix dereferences these entries, so
        /// moving PatchAll above the binds would expose it to unbound fields.
        /// </summary>
        private void Awake()
        {
            // Default 1.2 within the 0 to 10 range. The value multiplies the reference torch's
            // volume, so 1.0 copies the wood torch exactly rather than keeping each sconce's own
            // volume.
            TorchesVolumeMultiplier = Config.Bind("1. Torches", "TorchesVolumeMultiplier", 1.2f, new ConfigDescription(
                "Multiplier for the fireloop audio volume.\n" +
                "Affected pieces: Sconce, Standing Iron Torch, Standing Blue-burning Iron Torch, Standing Green-burning Iron Torch, Jack-O-Turnip.\n1.0 is the same volume setting as on Standing Wood Torch, 0.9 is a 10% reduction, 0.0 is completely silent.",
                new AcceptableValueRange<float>(0f, 10f)));

            // Multiplies the wood torch's min and max distances. A value of 0 sets both distances
            // of every torch-group source to 0.
            TorchesDistanceMultiplier = Config.Bind("1. Torches", "TorchesDistanceMultiplier", 1.15f, new ConfigDescription(
                "Multiplier for the fireloop audio distance.\nAffected pieces: same as TorchesVolumeMultiplier.\n1.0 is the same min & max distances as on Standing Wood Torch.",
                new AcceptableValueRange<float>(0f, 10f)));

            // Braziers use the same reference torch as the torches but have their own volume and
            // distance factors.
            BraziersVolumeMultiplier = Config.Bind("2. Braziers", "BraziersVolumeMultiplier", 1.2f,
                new ConfigDescription(
                    "Multiplier for the fireloop audio volume.\n" +
                "Affected pieces: Iron Fire Pit, Standing Brazier, Blue Standing Brazier, Hanging Brazier.\n1.0 is the same volume setting as on Standing Wood Torch, 0.9 is a 10% reduction, 0.0 is completely silent.",
                    new AcceptableValueRange<float>(0f, 10f)));

            BraziersDistanceMultiplier = Config.Bind("2. Braziers", "BraziersDistanceMultiplier", 1.3f,
                new ConfigDescription(
                    "Multiplier for the fireloop audio distance.\nAffected pieces: same as BraziersVolumeMultiplier.\n1.0 is the same min & max distances as on Standing Wood Torch.",
                    new AcceptableValueRange<float>(0f, 10f)));

            // Groups 3 to 5 use a 0 to 5 range and scale each prefab's own current values, not the
            // reference torch.
            BonfireVolumeMultiplier = Config.Bind("3. Other", "BonfireVolumeMultiplier", 0.75f,
                new ConfigDescription("Multiplier for the fireloop volume of the Bonfire.", new AcceptableValueRange<float>(0f, 5f)));

            CampfireVolumeMultiplier = Config.Bind("3. Other", "CampfireVolumeMultiplier", 0.8f,
                new ConfigDescription("Multiplier for the fireloop volume of the Campfire.", new AcceptableValueRange<float>(0f, 5f)));

            PortalVolumeMultiplier = Config.Bind("3. Other", "PortalVolumeMultiplier", 0.8f,
                new ConfigDescription("Multiplier for the loop volume on a connected Portal.", new AcceptableValueRange<float>(0f, 5f)));

            // Station defaults are all below 1, so with an untouched config these loops get
            // quieter.
            CauldronVolumeMultiplier = Config.Bind("4. Stations", "CauldronVolumeMultiplier", 0.65f,
                new ConfigDescription("Multiplier for the ambient loop volume of the Cauldron.", new AcceptableValueRange<float>(0f, 5f)));
            MeadKetillVolumeMultiplier = Config.Bind("4. Stations", "MeadKetillVolumeMultiplier", 0.65f,
                new ConfigDescription("Multiplier for the ambient loop volume of the Mead Ketill.", new AcceptableValueRange<float>(0f, 5f)));
            FermenterVolumeMultiplier = Config.Bind("4. Stations", "FermenterVolumeMultiplier", 0.85f,
                new ConfigDescription("Multiplier for the ambient loop volume of the working Fermenter.", new AcceptableValueRange<float>(0f, 5f)));

            // Applied to the shared sfx_FireAddFuel prefab, so one value covers whatever piece
            // plays that refuel sound.
            RefuelVolumeMultiplier = Config.Bind("5. Interactions", "RefuelVolumeMultiplier", 0.6f,
                new ConfigDescription("Multiplier for the refuel action on torches, braziers and fires.", new AcceptableValueRange<float>(0f, 5f)));
            RepairForgeVolumeMultiplier = Config.Bind("5. Interactions", "RepairForgeVolumeMultiplier", 0.8f,
                new ConfigDescription("Multiplier for the repair action inside Forge.", new AcceptableValueRange<float>(0f, 5f)));
            RepairWorkbenchVolumeMultiplier = Config.Bind("5. Interactions", "RepairWorkbenchVolumeMultiplier", 0.88f,
                new ConfigDescription("Multiplier for the repair action inside Workbench.", new AcceptableValueRange<float>(0f, 5f)));
            // One value serves two prefabs: the cauldron crafting loop and its end sound.
            CookingVolumeMultiplier = Config.Bind("5. Interactions", "CookingVolumeMultiplier", 0.72f,
                new ConfigDescription("Multiplier for the crafting loop and crafting end inside Cauldron, Mead Ketill.", new AcceptableValueRange<float>(0f, 5f)));
            // Covers both sfx_fermenter_add and sfx_fermenter_tap.
            FermenterUseVolumeMultiplier = Config.Bind("5. Interactions", "FermenterUseVolumeMultiplier", 0.7f,
                new ConfigDescription("Multiplier for the loading and unloading the Fermenter.", new AcceptableValueRange<float>(0f, 5f)));
            // Scales the whole sfx_lootspawn prefab, so any other user of that prefab gets quieter
            // as well.
            ProcessedSpawnVolumeMultiplier = Config.Bind("5. Interactions", "ProcessedSpawnVolumeMultiplier", 0.7f,
                new ConfigDescription("Multiplier for the sound volume when the items are spawned from Fermenter, and maybe from a few other stations. Target prefab name: sfx_lootspawn; Fermenter plays the sub-clip: Magic_Poof3", new AcceptableValueRange<float>(0f, 5f)));

            // PatchAll with no argument applies every HarmonyPatch class in this assembly, here
            // SconceAudioPatch.
            new Harmony("belrelin.lessloudsconces").PatchAll();
            Logger.LogInfo("LessLoudSconces is loaded");
        }
    }

    /// <summary>
    /// Runs as a postfix after ZNetScene.Awake; the scene instance is then queried for prefabs by
    /// name.
    /// </summary>
    [HarmonyPatch(typeof(ZNetScene), "Awake")]
    public static class SconceAudioPatch
    {
        /// <summary>
        /// Empty marker component whose presence on a GameObject means its volumes were already
        /// scaled. Every in-place group shares it, and it is checked per GameObject. An object
        /// reached by two groups is therefore scaled only by the first one in code order.
        /// </summary>
        public class SconceAudioProcessedTag : MonoBehaviour
        {
        }

        /// <summary>
        /// Internal prefab names for the torch group. A name with no registered prefab is skipped
        /// by the loop.
        /// </summary>
        private static readonly string[] PrefabsToQuietTorches =
        {
            "piece_walltorch",          // Sconce
            "piece_groundtorch",        // Standing Iron Torch
            "piece_groundtorch_blue",   // Standing Blue-burning Iron Torch
            "piece_groundtorch_green",  // Standing Green-burning Iron Torch
            "piece_jackoturnip"         // Jack-O-Turnip
        };

        /// <summary>
        /// Internal prefab names for the brazier group, handled exactly like the torches but with
        /// the brazier factors.
        /// </summary>
        private static readonly string[] PrefabsToQuietBraziers =
        {
            "fire_pit_iron",     // Iron Fire Pit
            "piece_brazierfloor01", // Standing Brazier
            "piece_brazierfloor02", // Blue Standing Brazier
            "piece_brazierceiling01" // Hanging Brazier
        };

        /// <summary>
        /// Reads config values at call time, so edits take effect only on the next run. Torch and
        /// brazier settings are rewritten on every run, but tagged groups are scaled only once per
        /// GameObject.
        /// </summary>
        public static void Postfix(ZNetScene __instance)
        {
            // The Standing Wood Torch is the baseline. If it or its ZSFX is missing, the torch and
            // brazier groups are left unchanged while every later block still runs.
            GameObject torchRef = __instance.GetPrefab("piece_groundtorch_wood");
            if (torchRef != null)
            {
                // With includeInactive true the search also finds a ZSFX on a disabled child. Only
                // the first one found serves as the reference.
                ZSFX torchFireloopZsfx = torchRef.GetComponentInChildren<ZSFX>(true);
                if (torchFireloopZsfx != null)
                {
                    // TORCHES
                    float torchEffectiveMultiplier = LessLoudSconcesPlugin.TorchesVolumeMultiplier.Value;
                    float torchEffectiveDistanceMultiplier = LessLoudSconcesPlugin.TorchesDistanceMultiplier.Value;
                    
                    // Example: a reference m_minVol of 0.5 and m_maxVol of 0.8 with the default
                    // 1.2 give 0.6 and 0.96 for every torch ZSFX.
                    float targetMinVolume = torchFireloopZsfx.m_minVol * torchEffectiveMultiplier;
                    float targetMaxVolume = torchFireloopZsfx.m_maxVol * torchEffectiveMultiplier;
                    
                    AudioSource torchAudioSource = torchFireloopZsfx.GetComponent<AudioSource>();
                    // Without a reference AudioSource, the rolloff falls back to Logarithmic and
                    // both distances fall back to 0.
                    var torchRolloffMode = torchAudioSource != null ? torchAudioSource.rolloffMode : AudioRolloffMode.Logarithmic;
                    // Example: a reference minDistance of 2 and maxDistance of 20 with the default
                    // 1.15 give 2.3 and 23.
                    float targetMinDistance = torchAudioSource != null ? torchAudioSource.minDistance * torchEffectiveDistanceMultiplier : 0f;
                    float targetMaxDistance = torchAudioSource != null ? torchAudioSource.maxDistance * torchEffectiveDistanceMultiplier : 0f;

                    // Values are assigned, not multiplied, so a second run writes the same numbers
                    // and needs no tag. The reference torch is not in this list, so its own values
                    // stay the baseline.
                    foreach (string prefabName in PrefabsToQuietTorches)
                    {
                        GameObject piecePrefab = __instance.GetPrefab(prefabName);
                        if (piecePrefab != null)
                        {
                            // Affects all ZSFX of each torch prefab
                            ZSFX[] allZsfxOnPiece = piecePrefab.GetComponentsInChildren<ZSFX>(true);
                            if (allZsfxOnPiece != null)
                            {
                                foreach (ZSFX zsfx in allZsfxOnPiece)
                                {
                                    // Every ZSFX of the piece, including ones on disabled
                                    // children, gets the same pair whatever it held before.
                                    zsfx.m_minVol = targetMinVolume;
                                    zsfx.m_maxVol = targetMaxVolume;
                                    
                                    AudioSource sfxAudioSource = zsfx.GetComponent<AudioSource>();
                                    if (sfxAudioSource != null)
                                    {
                                        // A ZSFX without an AudioSource on its own GameObject
                                        // keeps its distances; only its volume changes.
                                        sfxAudioSource.minDistance = targetMinDistance;
                                        sfxAudioSource.maxDistance = targetMaxDistance;
                                        // The rolloff mode is copied too, so the new distances use
                                        // the same falloff mode as the reference.
                                        sfxAudioSource.rolloffMode = torchRolloffMode;
                                    }
                                }
                            }
                        }
                    }

                    // BRAZIERS
                    float brazierEffectiveMultiplier = LessLoudSconcesPlugin.BraziersVolumeMultiplier.Value;
                    // Same derivation as the torches from the same reference values, only with the
                    // brazier factors, whose defaults are 1.2 and 1.3.
                    float brazierEffectiveDistanceMultiplier = LessLoudSconcesPlugin.BraziersDistanceMultiplier.Value;

                    float brazierMinVolume = torchFireloopZsfx.m_minVol * brazierEffectiveMultiplier;
                    float brazierMaxVolume = torchFireloopZsfx.m_maxVol * brazierEffectiveMultiplier;
                    // Example: a reference maxDistance of 20 times 1.3 gives 26, against 23 for
                    // torches at their 1.15 default.
                    float brazierMinDistance = torchAudioSource != null ? torchAudioSource.minDistance * brazierEffectiveDistanceMultiplier : 0f;
                    float brazierMaxDistance = torchAudioSource != null ? torchAudioSource.maxDistance * brazierEffectiveDistanceMultiplier : 0f;
                    
                    foreach (string prefabName in PrefabsToQuietBraziers)
                    {
                        GameObject piecePrefab = __instance.GetPrefab(prefabName);
                        if (piecePrefab != null)
                        {
                            // Affects all ZSFX of each brazier prefab
                            ZSFX[] allZsfxOnPiece = piecePrefab.GetComponentsInChildren<ZSFX>(true);
                            if (allZsfxOnPiece != null)
                            {
                                foreach (ZSFX zsfx in allZsfxOnPiece)
                                {
                                    zsfx.m_minVol = brazierMinVolume;
                                    zsfx.m_maxVol = brazierMaxVolume;

                                    AudioSource sfxAudioSource = zsfx.GetComponent<AudioSource>();
                                    if (sfxAudioSource != null)
                                    {
                                        sfxAudioSource.minDistance = brazierMinDistance;
                                        sfxAudioSource.maxDistance = brazierMaxDistance;
                                        // Braziers reuse the torch's rolloff mode; there is no
                                        // separate brazier mode.
                                        sfxAudioSource.rolloffMode = torchRolloffMode;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // BONFIRE
            GameObject bonfirePrefab = __instance.GetPrefab("bonfire");
            // From here on, each group multiplies the prefab's existing values in place, so each
            // relies on the tag to avoid compounding.
            if (bonfirePrefab != null)
            {
                ZSFX[] allZsfxOnPiece = bonfirePrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        // Read inside the loop, but the value is the same for every ZSFX within
                        // one run.
                        float volumeMultiplierToApply = LessLoudSconcesPlugin.BonfireVolumeMultiplier.Value;

                        // Skips a GameObject that is already tagged, whether by this group or an
                        // earlier one, so repeat runs leave the volume as it was first scaled.
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            // Example: an m_maxVol of 1.0 with the 0.75 default becomes 0.75.
                            // Without the tag, a second run would make it 0.5625.
                            zsfx.m_minVol *= volumeMultiplierToApply;
                            zsfx.m_maxVol *= volumeMultiplierToApply;
                            
                            // The tag goes on the ZSFX's GameObject, the same object the check
                            // above reads.
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // CAMPFIRE (Fire Pit)
            GameObject firePitPrefab = __instance.GetPrefab("fire_pit");
            // The fire_pit prefab is treated as the Campfire and uses CampfireVolumeMultiplier.
            if (firePitPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = firePitPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        float volumeMultiplierToApply = LessLoudSconcesPlugin.CampfireVolumeMultiplier.Value;

                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= volumeMultiplierToApply;
                            zsfx.m_maxVol *= volumeMultiplierToApply;
                            
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // PORTAL WOOD
            GameObject portalWoodPrefab = __instance.GetPrefab("portal_wood");
            if (portalWoodPrefab != null)
            {
                // The portal scales the raw AudioSource.volume instead of ZSFX fields. This covers
                // every AudioSource under the prefab, including those on disabled children.
                AudioSource[] allAudioSourcesOnPiece = portalWoodPrefab.GetComponentsInChildren<AudioSource>(true);
                if (allAudioSourcesOnPiece != null)
                {
                    foreach (AudioSource audioSource in allAudioSourcesOnPiece)
                    {
                        float volumeMultiplierToApply = LessLoudSconcesPlugin.PortalVolumeMultiplier.Value;

                        if (audioSource.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            // Example: a volume of 0.6 with the 0.8 default becomes 0.48.
                            audioSource.volume *= volumeMultiplierToApply;
                            audioSource.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // CAULDRON
            GameObject cauldronPrefab = __instance.GetPrefab("piece_cauldron");
            // Handles the cauldron's own loop. The cauldron crafting sounds are separate sfx
            // prefabs handled further down.
            if (cauldronPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = cauldronPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        float volumeMultiplierToApply = LessLoudSconcesPlugin.CauldronVolumeMultiplier.Value;

                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= volumeMultiplierToApply;
                            zsfx.m_maxVol *= volumeMultiplierToApply;
                            
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // MEAD KETILL
            GameObject meadKettlePrefab = __instance.GetPrefab("piece_MeadCauldron");
            // The Mead Ketill has its own factor, with a default of 0.65 like the cauldron.
            if (meadKettlePrefab != null)
            {
                ZSFX[] allZsfxOnPiece = meadKettlePrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        float volumeMultiplierToApply = LessLoudSconcesPlugin.MeadKetillVolumeMultiplier.Value;

                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= volumeMultiplierToApply;
                            zsfx.m_maxVol *= volumeMultiplierToApply;
                            
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // FERMENTER
            GameObject fermenterPrefab = __instance.GetPrefab("fermenter");
            // Scales every ZSFX under the fermenter prefab with the ambient factor. Its loading
            // and tapping sounds are separate prefabs handled below.
            if (fermenterPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = fermenterPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        float volumeMultiplierToApply = LessLoudSconcesPlugin.FermenterVolumeMultiplier.Value;

                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= volumeMultiplierToApply;
                            zsfx.m_maxVol *= volumeMultiplierToApply;
                            
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // INTERACTIVES
            float refuelVolumeMultiplier = LessLoudSconcesPlugin.RefuelVolumeMultiplier.Value;
            // All six interaction factors are read once, before their blocks. Some of them serve
            // two prefabs each.
            float repairForgeVolumeMultiplier = LessLoudSconcesPlugin.RepairForgeVolumeMultiplier.Value;
            float repairWorkbenchVolumeMultiplier = LessLoudSconcesPlugin.RepairWorkbenchVolumeMultiplier.Value;
            float cookingVolumeMultiplier = LessLoudSconcesPlugin.CookingVolumeMultiplier.Value;
            float fermenterUseVolumeMultiplier = LessLoudSconcesPlugin.FermenterUseVolumeMultiplier.Value;
            float processedSpawnVolumeMultiplier = LessLoudSconcesPlugin.ProcessedSpawnVolumeMultiplier.Value;

            // Scales the sound prefab itself rather than a piece, so the change follows that
            // prefab wherever it is spawned.
            GameObject addFuelPrefab = __instance.GetPrefab("sfx_FireAddFuel");
            if (addFuelPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = addFuelPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= refuelVolumeMultiplier;
                            zsfx.m_maxVol *= refuelVolumeMultiplier;
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // The forge and workbench repair sounds are distinct prefabs with separate factors,
            // whose defaults are 0.8 and 0.88.
            GameObject repairForgePrefab = __instance.GetPrefab("sfx_gui_repairitem_forge");
            if (repairForgePrefab != null)
            {
                ZSFX[] allZsfxOnPiece = repairForgePrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= repairForgeVolumeMultiplier;
                            zsfx.m_maxVol *= repairForgeVolumeMultiplier;
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            GameObject repairWorkbenchPrefab = __instance.GetPrefab("sfx_gui_repairitem_workbench");
            if (repairWorkbenchPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = repairWorkbenchPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= repairWorkbenchVolumeMultiplier;
                            zsfx.m_maxVol *= repairWorkbenchVolumeMultiplier;
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // The cooking loop here and the cooking end below share cookingVolumeMultiplier.
            GameObject cookingPrefab = __instance.GetPrefab("sfx_gui_craftitem_cauldron");
            if (cookingPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = cookingPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= cookingVolumeMultiplier;
                            zsfx.m_maxVol *= cookingVolumeMultiplier;
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // Example: an m_maxVol of 1.0 times the 0.72 default gives 0.72 for both the loop and
            // the end sound.
            GameObject cookingEndPrefab = __instance.GetPrefab("sfx_gui_craftitem_cauldron_end");
            if (cookingEndPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = cookingEndPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= cookingVolumeMultiplier;
                            zsfx.m_maxVol *= cookingVolumeMultiplier;
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // Loading here and tapping below share fermenterUseVolumeMultiplier.
            GameObject fermenterUseAddPrefab = __instance.GetPrefab("sfx_fermenter_add");
            if (fermenterUseAddPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = fermenterUseAddPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= fermenterUseVolumeMultiplier;
                            zsfx.m_maxVol *= fermenterUseVolumeMultiplier;
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            GameObject fermenterUseTapPrefab = __instance.GetPrefab("sfx_fermenter_tap");
            if (fermenterUseTapPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = fermenterUseTapPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            zsfx.m_minVol *= fermenterUseVolumeMultiplier;
                            zsfx.m_maxVol *= fermenterUseVolumeMultiplier;
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

            // Scales all ZSFX under sfx_lootspawn, not only the single sub-clip named in the
            // config description.
            GameObject lootSpawnedPrefab = __instance.GetPrefab("sfx_lootspawn");
            if (lootSpawnedPrefab != null)
            {
                ZSFX[] allZsfxOnPiece = lootSpawnedPrefab.GetComponentsInChildren<ZSFX>(true);
                if (allZsfxOnPiece != null)
                {
                    foreach (ZSFX zsfx in allZsfxOnPiece)
                    {
                        if (zsfx.GetComponent<SconceAudioProcessedTag>() == null)
                        {
                            // Example: the 0.7 default takes an m_minVol of 0.4 to 0.28.
                            zsfx.m_minVol *= processedSpawnVolumeMultiplier;
                            zsfx.m_maxVol *= processedSpawnVolumeMultiplier;
                            zsfx.gameObject.AddComponent<SconceAudioProcessedTag>();
                        }
                    }
                }
            }

        }
    }
}
