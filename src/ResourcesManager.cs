/*
 * Loads a GameObject prefab from Resources at path/perfabName; null when none exists.
 */
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{

    public static GameObject GetSupermanPerfab(string path, string perfabName)
    {
        return Resources.Load<GameObject>(string.Format("{0}/{1}", path, perfabName));
    }
}
