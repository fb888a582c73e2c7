/*
 * When a player- or enemy-tagged collider enters this trigger, that character's floor type is set
 * to m_floorType.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TriggerFloorChange : MonoBehaviour
{
    public Enums.FloorType m_floorType;

    void OnTriggerEnter(Collider other)
    {
        BaseCharacter baseCharacter = null;
        
        // Other tags skip the GetComponent lookup, and tagged colliders without a BaseCharacter
        // are ignored.
        if (other.CompareTag(UtilsGame.m_playerTag) || other.CompareTag(UtilsGame.m_enemyTag))
        {
            baseCharacter = other.GetComponent<BaseCharacter>();
        }

        if (baseCharacter == null)
        {
            return;
        }
        
        baseCharacter.SetFloorType(m_floorType);
    }
}
