using UnityEngine;

// The prefabs in Resources that the scripts load or instantiate by name
public static partial class Prefabs
{
    public static void Register()
    {
        Build.Prefab<GameObject>("NetworkManager", go =>
        {
            go.AddComponent<PhotonView>();
            go.AddComponent<PhotonLauncher>();
        });
    }
}
