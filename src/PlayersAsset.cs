/*
 * Holds player attributes and a list of CharacterInfo entries, and looks players up by name.
 * Lookups skip null slots and compare names with UtilsText.CompareStrings. An empty or null name,
 * or no match, gives -1 or null. GetInitialPlayerAttributes goes through GetPlayer, so a missing
 * name also logs an error there.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayersAsset : ScriptableObject
{
    public PlayerAttributes m_playerAttributes = new PlayerAttributes();
    public List<CharacterInfo> m_players = new List<CharacterInfo>();

    public void Initialise()
    {
        m_playerAttributes.Initialise();
    }


    public int GetIndexForPlayer(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return -1;
        }



        for (int i = 0; i < m_players.Count; i++)
        {
            if (m_players[i] == null)
            {
                continue;
            }

            if (UtilsText.CompareStrings(m_players[i].m_name, name))
            {
                return i;
            }
        }

        return -1;
    }



    public CharacterInfo GetPlayer(string name)
    {
        if (string.IsNullOrEmpty(name)) 
        {
            return null;
        }

        // Returns the first matching slot, so with duplicate names GetPlayer and GetIndexForPlayer
        // both pick the lowest index.
        int index = m_players.FindIndex(item => item != null && UtilsText.CompareStrings(item.m_name, name));

        if (index == -1)
        {
            Debug.LogError(string.Format("GameInfoAsset::ERROR Failed to find character with name - {0}", name));
            return null;
        }

        return m_players[index];
    }

    public PlayerAttributeLevels GetInitialPlayerAttributes(string name)
    {
        CharacterInfo character = GetPlayer(name);
        if (character == null)
        {
            return null;
        }
        return character.m_initialAttributes;
    } 
}
