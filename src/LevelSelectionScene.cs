/*
 * Sets up level-select buttons and decides which levels are playable. Initialise labels each
 * button from its level info and works out an unlocked flag from the level kind, the saved
 * completion of the level that leads to it, an unlock-all switch and optional early-access limits.
 * It then sets the button to Unselected or Locked, updates its difficulty badge and, for main
 * missions, toggles a red traffic light. OnLevelSelected writes the chosen level into GameManager,
 * and GetButtonForLevel looks buttons up by level name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelSelectionScene : SelectionManagerBase
{
    /// <summary>
    /// Bypasses saved progress and early-access limits alike for main and optional levels.
    /// </summary>
    public bool m_unlockAll;

    private int m_noofItems;
    private List<GameMenuItem> m_levelButtons = new List<GameMenuItem>();
    private List<GameObject> m_redTrafficLights = new List<GameObject>();
    private Dictionary<string, GameMenuItem> m_levelToButtonMap = new Dictionary<string, GameMenuItem>();

	public EarlyAccessSteam EarlyAccessManager
	{
		get;
		set;
	}

    public int NoofItems()
    {
        return m_noofItems;
    }

    public void Initialise(ActionSelectLevel[] actions, List<GameObject> redTrafficLights)
    {
        // m_noofItems counts every action, even those skipped for lacking a menu item or its info.
        m_noofItems = 0;
        m_redTrafficLights = redTrafficLights;

        foreach (ActionSelectLevel activeLevel in actions)
        {
            ++m_noofItems;
            GameMenuItem item = activeLevel.GetComponent<GameMenuItem>();
            if (item == null || item.m_info == null)
            {
                continue;
            }

            m_levelButtons.Add(item);
            if (string.IsNullOrEmpty(activeLevel.m_levelName))
            {
                continue;
            }

            // Only the first button for a level name is kept in the map.
            if (!m_levelToButtonMap.ContainsKey(activeLevel.m_levelName))
            {
                m_levelToButtonMap.Add(activeLevel.m_levelName, item);
            }

            LevelInfo levelInfo = UtilsGame.GetLevelInfo(activeLevel.m_levelName);
            if (levelInfo == null)
            {
                // Without level info, the button shows the raw level name and its state is left as
                // it was.
                item.SetText(activeLevel.m_levelName);
            }
            else
            {
                item.SetText(levelInfo.m_displayName);
                bool isLevelActive = false;
				bool isEarlyAccess = IsEarlyAccessActive ();

                // Levels with no enum value, the donut store and the tutorial are always open.
                if (levelInfo.m_level == Enums.Levels.None)
                {
                    isLevelActive = true;
                }
                else if (levelInfo.m_level == Enums.Levels.DonutStore || levelInfo.m_level == Enums.Levels.Tutorial)
                {
                    isLevelActive = true;
                }
                else if (!levelInfo.m_optional && levelInfo.m_isMainMission)
                {
                    if (m_unlockAll)
                    {
                        isLevelActive = true;
                    }
                    else
                    {
                        // A main mission opens once the main level returned for it has been
                        // completed for the first time; if no level is returned, it stays locked.
                        Enums.Levels previousLevel = UtilsGame.GetMainLevelWithNextMission(levelInfo.m_level);
                        if (previousLevel != Enums.Levels.None)
                        {
                            GameLevelAttributes previousAttributes = SaveLoad.GetLevelAttributes(previousLevel);
                            if (previousAttributes != null)
                            {
                                isLevelActive = previousAttributes.HasBeenCompletedForTheFirstTime();
                            }

							// Early access locks any main mission whose enum value is above the
							// last unlocked level, comparing by the enum's numeric order.
							if (isEarlyAccess) 
							{
                                if ((int)levelInfo.m_level > (int)EarlyAccessManager.m_lastUnlockedLevel)
                                {
                                    isLevelActive = false;
                                }
							}
                        }
                    }

                    // The light is red when the level is locked. Its index is the enum value minus
                    // 2, so value 3 maps to light 1, and indices outside the list are ignored.
                    SetTrafficLight(!isLevelActive, ((int)levelInfo.m_level) - 2);
                }
                else if (levelInfo.m_optional)
                {
                    if (m_unlockAll)
                    {
                        isLevelActive = true;
                    }
                    else
                    {
						// In early access without unlocked optional levels, every optional level
						// is locked, whatever its prerequisites.
						if (isEarlyAccess && !EarlyAccessManager.m_unlockedOptionalLevels)
						{
							isLevelActive = false;
						} 
						else if (levelInfo.m_isMainMission)
                        {
                            Enums.Levels previousLevel = UtilsGame.GetPreviousLevelInfo(levelInfo.m_previousMission);
                            if (previousLevel != Enums.Levels.None)
                            {
                                GameLevelAttributes previousAttributes = SaveLoad.GetLevelAttributes(previousLevel);
                                if (previousAttributes != null)
                                {
                                    isLevelActive = previousAttributes.HasBeenCompletedForTheFirstTime();
                                }
                            }
                        }
                        else
                        {
                            // A non-main optional level opens once the main level returned for its
                            // next mission has been completed.
                            Enums.Levels previousLevel = UtilsGame.GetMainLevelWithNextMission(levelInfo.m_nextMission);
                            if (previousLevel != Enums.Levels.None)
                            {
                                GameLevelAttributes previousAttributes = SaveLoad.GetLevelAttributes(previousLevel);
                                if (previousAttributes != null)
                                {
                                    isLevelActive = previousAttributes.HasBeenCompletedForTheFirstTime();
                                }
                            }
                        }
                    }
                }
               
				if (isLevelActive) 
				{
					item.SetState (UtilsMenu.States.Unselected);
				}
				else 
				{
					item.SetState (UtilsMenu.States.Locked);
				}
				// The difficulty badge mirrors the lock state and shows the completed difficulty
				// saved for the level, when there is one.
				if (activeLevel.m_difficultyUI != null) 
				{
					LevelDifficultyUI.State state = isLevelActive ? LevelDifficultyUI.State.Active : LevelDifficultyUI.State.Locked;
					activeLevel.m_difficultyUI.SetState (state);
					GameLevelAttributes levelAttributes = SaveLoad.GetLevelAttributes (levelInfo.m_level);
					if (levelAttributes != null) 
					{
						activeLevel.m_difficultyUI.SetDofficultyMode (levelAttributes.m_completedInDifficulty);
					}
				}
            }
        }
    }

    /// <summary>
    /// Both level properties get the same name, which GameManager treats as being at the level's
    /// first section.
    /// </summary>
    public void OnLevelSelected(ActionSelectLevel selectedLevel)
    {
        if (selectedLevel == null)
        {
            return;
        }

        OnSelected(selectedLevel.gameObject);
        GameManager.CurrentLevel = selectedLevel.m_levelName;
        GameManager.CurrentlyPlayingLevel = selectedLevel.m_levelName;
    }

    public GameMenuItem GetButtonForLevel(string levelName)
    {
        if(m_levelToButtonMap.ContainsKey(levelName))
        {
            return m_levelToButtonMap[levelName];
        }
        return null;
    }

    private void SetTrafficLight(bool red, int index)
    {
        if (index < 0 || index >= m_redTrafficLights.Count)
        {
            return;
        }
        if (m_redTrafficLights[index] == null)
        {
            return;
        }

        m_redTrafficLights[index].SetActive(red);
    }

	/// <summary>
	/// A missing early-access manager counts as inactive, which also keeps the EarlyAccessManager
	/// reads above from running when it is null.
	/// </summary>
	private bool IsEarlyAccessActive()
	{
		return EarlyAccessManager != null && EarlyAccessManager.m_earlyAccessActive;
	}
}
