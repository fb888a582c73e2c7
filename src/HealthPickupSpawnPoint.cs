/*
 * Marks a spawn location; HealthPickupManager reads its type to decide which list it joins.
 */
using UnityEngine;

public class HealthPickupSpawnPoint : MonoBehaviour
{
    public Enums.HealthPickupTypes m_healthPickupType;
}
