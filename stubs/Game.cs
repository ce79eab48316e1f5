// Stand-in for the game's ZNetScene and ZSFX, which do not run here: only the members that the
// plug-in and its start use. The scene looks its prefabs up by name once it wakes.
using System.Collections.Generic;
using UnityEngine;

public class ZNetScene : MonoBehaviour
{
    public List<GameObject> m_prefabs = new List<GameObject>();

    private readonly Dictionary<string, GameObject> namedPrefabs = new Dictionary<string, GameObject>();

    private void Awake()
    {
        foreach (GameObject prefab in m_prefabs)
        {
            namedPrefabs[prefab.name] = prefab;
        }
    }

    public GameObject GetPrefab(string name)
    {
        return namedPrefabs.TryGetValue(name, out GameObject prefab) ? prefab : null;
    }
}

public class ZSFX : MonoBehaviour
{
    public float m_minVol = 1f;
    public float m_maxVol = 1f;
}
