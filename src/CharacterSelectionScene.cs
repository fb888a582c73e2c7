/*
 * Tracks which characters are picked on a selection screen, holding the picks in
 * GameManager.SelectedCharacters and mapping each pick to a menu button through the button's
 * ItemTag, which Initialise sets to the character name. Initialise must run first so that
 * m_buttons and the voice-over source are filled. OnCharacterSelected then reacts to a button
 * whose state has already been toggled, adding, swapping or removing names so that the list stays
 * within GameManager.MaxCharacters. Adding a name plays a random selection voice-over clip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterSelectionScene : SelectionManagerBase
{
    private AudioSource m_playerVOAudioSource;

    /// <summary>
    /// Counts every button registered by Initialise, including ones with an empty character name,
    /// and is set back to zero on each Initialise.
    /// </summary>
    public static int NoofCharacters { get; set; }

    public static int NoofSelectedItems
    {
        get
        {
            return GameManager.SelectedCharacters == null ? 0 : GameManager.SelectedCharacters.Count;
        }
    }

    /// <summary>
    /// Pops names from the end of the shared list one at a time, turning each matching button back
    /// to Unselected and sending its deselect event. A name with no button is still removed, so the
    /// loop always empties the list.
    /// </summary>
    public void ClearCharacterSelection()
    {
        while (GameManager.SelectedCharacters.Count > 0)
        {
            string removedCharacter = GameManager.SelectedCharacters[GameManager.SelectedCharacters.Count - 1];
            int index = GetButtonIndexWithTag(removedCharacter);
            if (index != -1)
            {
                m_buttons[index].SetState(UtilsMenu.States.Unselected);
                m_buttons[index].SendSelectOffEvent();
            }
            GameManager.SelectedCharacters.Remove(removedCharacter);
        }
    }

    public string GetCharacterCountString()
    {
        string countString = string.Format("{0}/{1}", NoofSelectedItems, GameManager.MaxCharacters);
        return countString;
    }

    /// <summary>
    /// Stops at the first action that has no GameMenuItem, so that action and any later ones are
    /// neither registered nor counted. Buttons with an empty name are registered and counted but
    /// keep whatever state they already had.
    /// </summary>
    public void Initialise(AudioSource playerVOAudioSource, ActionSelectCharacter[] actions)
    {
        NoofCharacters = 0;
        m_playerVOAudioSource = playerVOAudioSource;

        foreach (ActionSelectCharacter it in actions)
        {
            GameMenuItem item = it.GetComponent<GameMenuItem>();
            if (item == null)
            {
                return;
            }

            ++NoofCharacters;
            item.ItemTag = it.m_characterName;
            m_buttons.Add(item);
            if (string.IsNullOrEmpty(it.m_characterName))
            {
                continue;
            }
            item.SetState(UtilsMenu.States.Unselected);
        }
    }

    public void OnCharacterSelected(string playerName)
    {
        if (string.IsNullOrEmpty(playerName))
        {
            return;
        }

        int index = GetButtonIndexWithTag(playerName);
        if (index == -1)
        {
            return;
        }

        // The button's state is read after it has changed, so Selected means the player has just
        // picked this character and anything else means it was just dropped.
        UtilsMenu.States state = m_buttons[index].CurrentState;
        if (state == UtilsMenu.States.Selected)
        {

            // With the list full, picking a name already in it removes that name, while picking a
            // new one evicts the oldest pick at index 0 and appends the new name. Example with a
            // limit of 2 and picks [A, B]: choosing C gives [B, C] and plays C's clip.
            if (GameManager.SelectedCharacters.Count == GameManager.MaxCharacters)
            {
                int selectedIndex = -1;
                string removeID;
                bool playSound = GameManager.SelectedCharacters.Contains(playerName);
                if(playSound)
                {
                    removeID = playerName;
                    selectedIndex = GetButtonIndexWithTag(playerName);
                }
                else
                {
                    removeID = GameManager.SelectedCharacters[0];
                    selectedIndex = GetButtonIndexWithTag(removeID);
                }

                if (selectedIndex != -1)
                {
                    if (GameManager.SelectedCharacters.Contains(removeID))
                    {
                        GameManager.SelectedCharacters.Remove(removeID);
                    }

                    if (!GameManager.SelectedCharacters.Contains(playerName) && !playSound)
                    {
                        GameManager.SelectedCharacters.Add(playerName);
                        PlayVO(playerName);
                    }
                }
            }
            else if (GameManager.SelectedCharacters.Count < GameManager.MaxCharacters)
            {
                if (string.IsNullOrEmpty(playerName))
                {
                    Debug.LogError("Attempting to add invalid character name.");
                    return;
                }

                // Below the limit, a new name is appended with its voice-over, while a name
                // already present is removed, so this acts as a toggle.
                if (!GameManager.SelectedCharacters.Contains(playerName))
                {
                    GameManager.SelectedCharacters.Add(playerName);
                    PlayVO(playerName);
                }
                else                                                    
                {
                    GameManager.SelectedCharacters.Remove(playerName);
                }
            }
        }
        else
        {
            if(GameManager.SelectedCharacters.Contains(playerName))
            {
                GameManager.SelectedCharacters.Remove(playerName);
            }
        }
    }

    /// <summary>
    /// Returns true when any selected name resolves to the given button index; names without a
    /// button resolve to -1 and log an error.
    /// </summary>
    public bool IsIndexSelect(int index)
    {
        foreach (string name in GameManager.SelectedCharacters)
        {
            int nameIndex = GetButtonIndexWithTag(name);
            if (index == nameIndex)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing when sound effects are off, when no audio source was given, or when no clip
    /// exists for the character.
    /// </summary>
    private void PlayVO(string playerName)
    {
        if (!UtilsAudio.EnabledSoundFX)
        {
            return;
        }

        if (m_playerVOAudioSource == null)
        {
            return;
        }

        AudioClip clip = UtilsAudio.GetRandomPlayerVOClip(Enums.TypePlayerVO.MainMenuSelection, playerName);
        if (clip == null)
        {
            return;
        }

        m_playerVOAudioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Searches linearly by ItemTag, so the first button with a matching tag wins; a miss logs an
    /// error and yields -1.
    /// </summary>
    private int GetButtonIndexWithTag(string tag)
    {
        int index = m_buttons.FindIndex(delegate (GameMenuItem item){return item.ItemTag == tag;});
        if (index == -1)
        {
            Debug.LogError("Failed to find character button with id " + tag);
            return -1;
        }
        return index;
    }
}
