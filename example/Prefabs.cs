/*
 * Register builds every prefab that scripts load by name, in a fixed order: NetworkManager, the
 * three weapons, the items, then the characters. Each of these registers under its Resources path.
 */
using UnityEngine;

// The prefabs in Resources that the scripts load or instantiate by name
public static partial class Prefabs
{
    public static void Register()
    {
        Build.Prefab("NetworkManager", go =>
        {
            go.AddComponent<PhotonView>();
            go.AddComponent<PhotonLauncher>();
        });
        Weapons();
        Items();
        Characters();
    }

    static void Weapons()
    {
        Build.Prefab("Weapons/Sword", go =>
        {
            Build.Object("Trail", go.transform).AddComponent<TrailRenderer>();
        });
        Build.Prefab("Weapons/Trident", go => Build.Object("Trail", go.transform).AddComponent<TrailRenderer>());
        Build.Prefab("Weapons/Aegis", go =>
        {
            Trigger<BoxCollider>(go).size = new Vector3(0.1f, 0.8f, 0.8f);   // a round shield, thin along its x
            InflictDamage damage = go.AddComponent<InflictDamage>();
            damage.damage = 15;
            damage.disableOnHit = true;
            // OnHit is added disabled, while the Aegis damage disables on hit and has no myStats
            // set.
            go.AddComponent<OnHit>().enabled = false;
        });
    }
}
