using UnityEngine;

/// <summary>
/// Base of the scripts that keep a single instance across scene loads; each keeps it in its Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
}
