/*
 * Places health and survivor pickups at child spawn points once, in Awake. Spawn points are split
 * into two lists by type. Each type then spawns up to its configured count, choosing random points
 * without repeats. Each spawned pickup is renamed and parented under its point.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealthPickupManager : MonoBehaviour
{
    public int m_maxNoofHealthPacks = 1;
    public int m_maxNoofSurvivorPacks = 1;

    private List<HealthPickupSpawnPoint> m_healthSpawnPoints = new List<HealthPickupSpawnPoint>();
    private List<HealthPickupSpawnPoint> m_survivorSpawnPoints = new List<HealthPickupSpawnPoint>();

    private void Awake()
    {
        // Fetch spawn points
        HealthPickupSpawnPoint[] spawnPoints = GetComponentsInChildren<HealthPickupSpawnPoint>();

        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if(spawnPoints[i] == null)
            {
                continue;
            }

            // Cache spawn point for spawning from
            if (spawnPoints[i].m_healthPickupType == Enums.HealthPickupTypes.HealthPack)
            {
                m_healthSpawnPoints.Add(spawnPoints[i]);
            }
            else if (spawnPoints[i].m_healthPickupType == Enums.HealthPickupTypes.SurvivorPack)
            {
                m_survivorSpawnPoints.Add(spawnPoints[i]);
            }
        }

        SpawnHealthPacks(Enums.HealthPickupTypes.HealthPack);
        SpawnHealthPacks(Enums.HealthPickupTypes.SurvivorPack);
    }

    private void SpawnHealthPacks(Enums.HealthPickupTypes pickupType)
    {
        List<HealthPickupSpawnPoint> spawPoints;
        int noofItemsToSpawn;
        GameObject prefab;

        // Any type other than HealthPack uses the survivor list, count and prefab.
        if (pickupType == Enums.HealthPickupTypes.HealthPack)
        {
            spawPoints = m_healthSpawnPoints;
            noofItemsToSpawn = m_maxNoofHealthPacks;
            prefab = UtilsWeapon.GetHealthPickupPrefab();
        }
        else
        {
            spawPoints = m_survivorSpawnPoints;
            noofItemsToSpawn = m_maxNoofSurvivorPacks;
            prefab = UtilsWeapon.GetSurvivorPickupPrefab();
        }

        // Handle scenario of insufficient spawn points
        if (spawPoints.Count < noofItemsToSpawn)
        {
            // Spawn at all points
            foreach (HealthPickupSpawnPoint spawnPoint in spawPoints)
            {
                Spawn(prefab, spawnPoint);
            }
        }
        else
        {
            // Handle scenario of having the same number of spawn points as items or more. Ok to override max item limit.
            for (int i = 0; i < noofItemsToSpawn; i++)
            {
                // Random.Range with ints excludes the upper bound, so the index is always valid
                // for the shrinking list.
                int index = UnityEngine.Random.Range(0, spawPoints.Count);
                Spawn(prefab, spawPoints[index]);

                // Ensure added to one point
                spawPoints.RemoveAt(index);
            }
        }
    }

    private void Spawn(GameObject prefab, HealthPickupSpawnPoint point)
    {
        // A missing prefab or point is skipped without logging.
        if (point == null || prefab == null)
        {
            return;
        }

        // Spawn health pack
        GameObject spawnedObject = (GameObject)Instantiate(prefab,
                                                            point.transform.position,
                                                            point.transform.rotation);

        if (spawnedObject == null)
        {
            Debug.LogError("Failed to spawn health pickup.");
            return;
        }

        // Rename to include spawn point and set spawned object as child of spawn point
        HealthPickup pickupScript = spawnedObject.GetComponentInChildren<HealthPickup>();

        if (pickupScript == null)
        {
            Debug.LogError("Failed to find HealthPickup script component on spawned object.");
            return;
        }

        // Expects HealthPickup on a child of the spawned object: that child's parent is renamed,
        // for example child Pickup at point P1 gives Pickup_P1, and moved under the spawn point
        // while keeping its world pose.
        pickupScript.transform.parent.name = string.Format("{0}_{1}", pickupScript.name, point.name);
        pickupScript.transform.parent.transform.parent = point.transform;
    }
}
