/*
 * Spawns the selected characters, tracks them for the rest of the level, and turns player input
 * into character switching, AI-cop calls, camera follow and the level-end check. Awake gathers
 * enemy and player spawn points, checks the inspector references and picks the tutorial selection
 * rule. Start spawns each character at its child spawn point, disabled, and wires its events.
 * ActivateCharacters then enables them, either at once or after the brief screen ends. Until that
 * has run, Update does nothing. Players live in m_players, reached through m_characterMap by ID.
 * Delayed steps (death switch, retry menu, ammo retry) go through Invoke by method name, and
 * OnDestroy cancels them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
    /// <summary>
    /// Only the x and z components are used: SetCamera_target adds them to the selected player's
    /// position and ignores y.
    /// </summary>
    public Vector3                  m_cameraOffset;
    /// <summary>
    /// Awake also hands this transform to the static PlayerWithGun.m_cameraTarget, and LateUpdate
    /// moves it to follow the selected player each frame.
    /// </summary>
    public Transform                m_cameraTarget;

    public BriefScreen              m_briefScreen;
    public DisplayText              m_noAmmoText;
    public Camera_SmoothFollow      m_cameraScript;
    /// <summary>
    /// Optional: if it is missing, Awake only logs a warning. It is hidden while the brief and the
    /// retry menu are shown and shown again on activation.
    /// </summary>
    public HudGameItems             m_hudItemsToDisable;
    public GameObject               m_retryMenu;
    /// <summary>
    /// Marker placed at the destination of a call-cop order. It is hidden when the AI reaches its
    /// destination, when cops are swapped, when control is paused and on any death.
    /// </summary>
    public GameObject               m_copIndicatorAI;

    /// <summary>
    /// Set in Awake to this type's name and passed to UtilsErrors as the source label.
    /// </summary>
    private static string                               m_scriptName;
    private List<SpawnPoint>                            m_playerSpawnPoints;
    /// <summary>
    /// Holds the ID that was selected when SetPlayerControl(false) ran, so that
    /// SetPlayerControl(true) can restore it outside the tutorial.
    /// </summary>
    private Enums.CharacterID                           m_previouslySelected;
    /// <summary>
    /// Makes the all-enemies-killed event and the damage score in Update fire at most once per
    /// level.
    /// </summary>
    private bool                                        m_hasTriggeredNextLevel;
    /// <summary>
    /// True only if the scene held enemy spawn points at Awake; without it the level-end check in
    /// Update can never pass.
    /// </summary>
    private bool                                        m_hadInitialEnemies;
    /// <summary>
    /// Set at the end of ActivateCharacters. Until then Update returns at once, so the level timer
    /// and input polling stay idle during the brief.
    /// </summary>
    private bool                                        m_hasInitialisedPlayers;
    private bool                                        m_hasUpdatedScore;
    private AudioSource                                 m_copIndicatorAudioSource;
    private MenuController                              m_retryMenuManager;
    /// <summary>
    /// The first living player found by OnPlayerDeath, read later by the delayed
    /// SwitchPlayerOnDeath.
    /// </summary>
    private PlayerWithGun                               m_validPlayer;
    /// <summary>
    /// Awake sets this to One on the tutorial level and None elsewhere; SetPlayerControl treats any
    /// value other than None as tutorial mode.
    /// </summary>
    public static Enums.CharacterID                     TutorialPlayerID { get; set; }

    /// <summary>
    /// Static so other code can query it through BriefScreenHasClosed. Awake resets it to false and
    /// ActivateCharacters sets it to true.
    /// </summary>
    private static bool sm_bBriefScreenHasClosed        = false;

    /// <summary>
    /// In world units: OnPlayerUnderFire reports true when the other living player is farther away
    /// than this.
    /// </summary>
    public float m_underFireDistance                    = 8.0f;
    public EnemiesManager m_enemiesManager              = new EnemiesManager();
    /// <summary>
    /// -1 means nothing has been selected yet, and SetCamera_target then leaves the camera target
    /// where it is.
    /// </summary>
    private int m_selectedIndex                         = -1;
    private List<PlayerWithGun> m_players               = new List<PlayerWithGun>();
    private List<SpawnPoint> m_hudSpawnPoints           = new List<SpawnPoint>();
    /// <summary>
    /// Maps each spawned character's ID to the spawn slot index recorded in InitialisePlayers,
    /// which is then used to index m_players.
    /// </summary>
    private Dictionary<Enums.CharacterID, int>          m_characterMap = new Dictionary<Enums.CharacterID, int>();
    /// <summary>
    /// Static, so it outlives scene reloads: a level listed here skips its brief on retry until
    /// ClearData empties the list.
    /// </summary>
    private static List<string> m_briefedLevels         = new List<string>();

    /// <summary>
    /// Per-player HUD widgets created in ActivateCharacters and enabled or disabled together by
    /// SetPlayerControl.
    /// </summary>
    private List<MenuItemHUDCharacter> m_playersHud     = new List<MenuItemHUDCharacter>();

    /// <summary>
    /// Both flags are checked in Update before the matching input is acted on; SendCallCopMessage
    /// checks m_enabledCallCop again.
    /// </summary>
    private bool m_enabledCallCop                       = true;
    private bool m_enableChangeCop                      = true;

    public event OnNewCharacterSelected m_onNewCharacterSelected;
    public event OnAllEnemiesKilled     m_onAllEnemiesKilled;
    public event OnPlayersSetup         m_onPlayersSetup;
    public event OnLevelRestart         m_onLevelRestart;

    public delegate void OnNewCharacterSelected(Enums.CharacterID ID, bool selected);
    public delegate void OnAllEnemiesKilled();
    /// <summary>
    /// Receives the mean of the spawned players' initial health, worked out in InitialisePlayers.
    /// </summary>
    public delegate void OnPlayersSetup(float healthAverage);
    public delegate void OnLevelRestart();

    /// <summary>
    /// IDs that are unmapped or map to the invalid index give false rather than an indexing error;
    /// the getters below follow the same pattern with 0 or "0 / 0".
    /// </summary>
    public bool IsCharacterSelected(Enums.CharacterID ID)
    {
        if (!IsValidID(ID))
        {
            return false;
        }

        return m_players[m_characterMap[ID]].IsSelected;
    }

    public bool IsCharacterDead(Enums.CharacterID ID)
    {
        if (!IsValidID(ID))
        {
            return false;
        }

        return m_players[m_characterMap[ID]].IsDead;
    }

    public void DisablePlayersDamageOnLevelCompleted()
    {
        foreach (PlayerWithGun player in m_players)
        {
            if (player == null)
            {
                continue;
            }

            if (player.IsDead)
            {
                continue;
            }

            player.DisableDamageOnLevelCompleted();
        }
    }

    /// <summary>
    /// Counts non-null, living players; SendCallCopMessage needs more than one before a cop can be
    /// called.
    /// </summary>
    public int GetNoofPlayersAlive()
    {
        int noof = 0;

        foreach (PlayerWithGun player in m_players)
        {
            if (player == null)
            {
                continue;
            }

            if (player.IsDead)
            {
                continue;
            }

            noof++;
        }

        return noof;
    }

    public void SetEnemyWaveDirectionArrow(Vector3 wavePosition)
    {
        foreach (PlayerWithGun player in m_players)
        {
            if (player == null)
            {
                continue;
            }

            if (player.IsDead)
            {
                continue;
            }

            player.SetWaveArrowLocation(wavePosition);
        }
    }

    /// <summary>
    /// Each player adds 100 minus its health percentage, truncated to int, and the total is stored
    /// negated. For example, players at 75% and 40% give 25 + 60 = 85, stored as -85, and 72.5%
    /// gives 27. The flag stops later calls from counting again.
    /// </summary>
    public void UpdateDamageScore()
    {
        if (m_hasUpdatedScore)
        {
            return;
        }

        int totalScore = 0;
        foreach (PlayerWithGun player in m_players)
        {
            float percentage = player.GetHealthPercentage();
            totalScore += (int)(100.0f - percentage);
        }

        ScoreManager.SetLevelScore(Enums.ScoreType.PlayerDamage, -totalScore);

        m_hasUpdatedScore = true;
    }

    /// <summary>
    /// Returns the first living player marked selected. If none is selected but exactly one player
    /// is alive, that one is returned; two living players with none selected give null.
    /// </summary>
    public PlayerWithGun GetSelectedPlayer()
    {
        int noofPlayersValid = 0;
        PlayerWithGun lastValidPlayer = null;

        foreach (PlayerWithGun player in m_players)
        {
            if (player == null)
            {
                continue;
            }
            if (player.IsDead)
            {
                continue;
            }

            noofPlayersValid++;
            lastValidPlayer = player;

            if (player.IsSelected)
            {
                return player;
            }
        }

        if (noofPlayersValid == 1 && lastValidPlayer != null)
        {
            return lastValidPlayer;
        }

        return null;
    }

    /// <summary>
    /// -1 works as a "nothing yet" marker because real distances are never negative. On equal
    /// distances the earlier player in the list is kept, and null comes back when nobody is alive.
    /// </summary>
    public PlayerWithGun GetNearestPlayer(Vector3 position)
    {
        PlayerWithGun nearestPlayer = null;
        float currentDistance = -1.0f;

        foreach (PlayerWithGun player in m_players)
        {
            if (player == null || player.IsDead)
            {
                continue;
            }

            float distance = Vector3.Distance(position, player.Position);
            if (currentDistance == -1.0f)
            {
                currentDistance = distance;
                nearestPlayer = player;
            }
            else if (distance < currentDistance)
            {
                currentDistance = distance;
                nearestPlayer = player;
            }
        }

        return nearestPlayer;
    }

    public bool HasShownBrief()
    {
        return m_briefedLevels.Contains(GameManager.CurrentlyPlayingLevel);
    }

    /// <summary>
    /// After the weapon changes, the character's Animator, if any, gets the "NoWeapon" trigger for
    /// None and "GainWeapon" for any other type.
    /// </summary>
    public void SetPlayerWeapon(Enums.CharacterID ID, Enums.WeaponTypes weaponType)
    {
        if (!IsValidID(ID)) return;

        m_players[m_characterMap[ID]].SetWeapon(weaponType);

        Animator animator = m_players[m_characterMap[ID]].GetComponent<Animator>();
        if (animator!= null)
        {
            if (weaponType == Enums.WeaponTypes.None)
            {
                animator.SetTrigger("NoWeapon");
            }
            else
            {
                animator.SetTrigger("GainWeapon");
            }
        }
    }

    public float GetCharacterInitialHealth(Enums.CharacterID ID)
    {
        if (!IsValidID(ID))
        {
            return 0.0f;
        }

        return m_players[m_characterMap[ID]].InitialHealth;
    }

    public float GetCharacterHealth(Enums.CharacterID ID)
    {
        if (!IsValidID(ID))
        {
            return 0.0f;
        }

        return m_players[m_characterMap[ID]].Health;
    }

    public string GetCharacterAmmoString(Enums.CharacterID ID)
    {
        if (!IsValidID(ID) || m_players[m_characterMap[ID]].CurrentWeapon == null)
        {
            return "0 / 0";
        }

        return m_players[m_characterMap[ID]].CurrentWeapon.AmmoString;
    }

    /// <summary>
    /// Called before Start has spawned anyone, the method reschedules itself by name every 2
    /// seconds until players exist. OnDestroy's CancelInvoke stops a pending retry.
    /// </summary>
    public void SetInfiniteAmmo()
    {
        if (m_players.Count == 0)
        {
            Invoke("SetInfiniteAmmo", 2.0f);
            return;
        }

        foreach (PlayerWithGun player in m_players)
        {
            if (player == null)
            {
                continue;
            }

            player.SetInfiniteAmmo();
        }
    }

    /// <summary>
    /// Only the first living unselected player in list order has its AI stopped before the loop
    /// breaks; the AI-cop marker is hidden along with it.
    /// </summary>
    public void PauseAI()
    {
        foreach (PlayerWithGun player in m_players)
        {
            if (player == null || player.IsDead)
            {
                continue;
            }

            if (!player.IsSelected)
            {
                player.StopAI();
                SetCopIndicatorActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Each living unselected player sets the marker's state, shown only when becoming visible and
    /// its AI had a target before the pause. With several such players, the last one in the list
    /// decides.
    /// </summary>
    public void SetPlayersVisibility(bool visible)
    {
        foreach (PlayerWithGun player in m_players)
        {
            if (player == null || player.IsDead)
            {
                continue;
            }

            if (!player.IsSelected)
            {
                bool active = visible && player.AIHadTargetBeforePause();
                SetCopIndicatorActive(active);
            }

            player.SetMeshVisibility(visible);
        }
    }

    /// <summary>
    /// SetPlayerControl(false) runs first, so the selected ID is saved before any objects are
    /// deactivated. With invisiblePlayers, each living player's whole GameObject is turned off.
    /// Otherwise, when showOverwatch is false, unselected players have their overwatch mesh
    /// disabled; with showOverwatch true nothing changes here.
    /// </summary>
    public void RemovePlayerControl(bool invisiblePlayers, bool showOverwatch)
    {
        SetPlayerControl(false);

        foreach (PlayerWithGun player in m_players)
        {
            if (player == null || player.IsDead)
            {
                continue;
            }

            if (invisiblePlayers)
            {
                player.gameObject.SetActive(false);
            }
            else if (!showOverwatch && !player.IsSelected && player.m_overwatchMesh != null)
            {
                player.m_overwatchMesh.SetEnabled(showOverwatch);
            }
        }
    }

    public void GainPlayerControl()
    {
        SetPlayerControl(true);
    }

    /// <summary>
    /// The player with this ID is deselected, and the first other player in list order becomes
    /// selected, setting m_selectedIndex and raising the selection event once. Any later players
    /// are left unchanged.
    /// </summary>
    public void UnSelectCharacter(Enums.CharacterID ID)
    {
        int playerIndex = 0;
        bool hasNewCharacterSelected = false;
        foreach (PlayerWithGun player in m_players)
        {
            if (player.m_ID == ID)
            {
                player.SetSelectCharacter(false);
            }
            else if (!hasNewCharacterSelected)
            {
                player.SetSelectCharacter(true);

                m_selectedIndex = playerIndex;
                hasNewCharacterSelected = true;

                if (m_onNewCharacterSelected != null)
                {
                    m_onNewCharacterSelected(player.m_ID, true);
                }
            }

            playerIndex++;
        }
    }

    /// <summary>
    /// The player with the ID is asked to select. m_selectedIndex moves only if SetSelectCharacter
    /// reports success, so the camera keeps following the old index on a refusal. Every other
    /// living player is deselected with a false event. The true event for the chosen player is left
    /// to callers such as ActivateCharacters, SelectOtherCop and SwitchPlayerOnDeath.
    /// </summary>
    public void SelectCharacter(Enums.CharacterID ID)
    {
        int playerIndex = 0;
        foreach (PlayerWithGun player in m_players)
        {
            bool selected;
            if (player.ID == ID)
            {
                selected = player.SetSelectCharacter(true);
                if (selected)
                {
                    m_selectedIndex = playerIndex;
                }
            }
            else if (!player.IsDead)
            {
                player.SetSelectCharacter(false);
                if (m_onNewCharacterSelected != null)
                {
                    m_onNewCharacterSelected(player.m_ID, false);
                }
            }

            playerIndex++;
        }
    }

    public static void ClearData()
    {
        if (m_briefedLevels != null)
        {
            m_briefedLevels.Clear();
        }
    }

    public static bool BriefScreenHasClosed()
    {
        return sm_bBriefScreenHasClosed;
    }

    public void SetPlayersTouchSphereEnabled(bool enabled)
    {
        foreach (PlayerWithGun player in m_players)
        {
            if (player == null || player.IsDead)
            {
                continue;
            }

            if (player.m_touchTarget == null)
            {
                continue;
            }

            player.m_touchTarget.gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Swaps only between the characters with IDs One and Two. It does nothing unless both exist,
    /// both are alive and one of them is selected. A swap raises the selection event, hides the
    /// marker, then sends the ChangeCop voice line and the ChangeCop input message with the new ID.
    /// </summary>
    public void SelectOtherCop()
    {
        PlayerWithGun firstPlayer = null;
        PlayerWithGun secondPlayer = null;
        foreach (PlayerWithGun player in m_players)
        {
            if (player.ID == Enums.CharacterID.One)
            {
                firstPlayer = player;
            }
            else if (player.ID == Enums.CharacterID.Two)
            {
                secondPlayer = player;
            }
            else if (firstPlayer != null && secondPlayer != null)
            {
                break;
            }
        }

        if (firstPlayer == null || secondPlayer == null)
        {
            return;
        }
        if (firstPlayer.IsDead || secondPlayer.IsDead)
        {
            return;
        }

        Enums.CharacterID otherPlayerID         = Enums.CharacterID.None;
        if (firstPlayer.IsSelected)
        {
            otherPlayerID = Enums.CharacterID.Two;
        }
        else if (secondPlayer.IsSelected)
        {
            otherPlayerID = Enums.CharacterID.One;
        }

        if (otherPlayerID == Enums.CharacterID.None)
        {
            return;
        }

        SelectCharacter(otherPlayerID);
        if (m_onNewCharacterSelected != null)
        {
            m_onNewCharacterSelected(otherPlayerID, true);
        }

        SetCopIndicatorActive(false);

        GameInput.SendMessage(Enums.InputMessageID.PlayVO, (int)Enums.VO_IDs.ChangeCop);
        GameInput.SendMessage(Enums.InputMessageID.ChangeCop, otherPlayerID);
    }

    /// <summary>
    /// Writes each player's weapon type through UtilsGame under its ID.
    /// </summary>
    public void SavePlayerWeapons()
    {
        foreach (PlayerWithGun player in m_players)
        {
            if (player == null)
            {
                continue;
            }

            // We default to using just a Pistol if player died
            if (player.IsDead)
            {
                UtilsGame.SetPlayerWeapon(player.ID, Enums.WeaponTypes.Pistol);
            }
            else
            {
                UtilsGame.SetPlayerWeapon(player.ID, player.GetCurrentWeaponType());
            }
        }
    }

    /// <summary>
    /// An ID is valid only when it is mapped and its slot is not UtilsErrors.InvalidIndex.
    /// </summary>
    public bool IsValidID(Enums.CharacterID ID)
    {
        if (!m_characterMap.ContainsKey(ID))
        {
            return false;
        }

        if (m_characterMap[ID] == UtilsErrors.InvalidIndex)
        {
            return false;
        }

        return true;
    }

    public void SetEnabledCallCop(bool enabled)
    {
        m_enabledCallCop = enabled;
    }

    public void SetEnabledChangeCop(bool enabled)
    {
        m_enableChangeCop = enabled;
    }

    public void SetEnabledTutorialShooting(bool enabled)
    {
        foreach (PlayerWithGun player in m_players)
        {
            if (player == null)
            {
                continue;
            }
            if (player.IsDead)
            {
                continue;
            }

            player.SetEnableTutorialShooting(enabled);
        }
    }

    /// <summary>
    /// The marker goes to the target's x and z with y forced to 0.1, and is then shown, which plays
    /// its sound. The CallCop message carries the full CallAICopInfo, including any destructible
    /// target.
    /// </summary>
    public void SendCallCopMessage()
    {
        if(GetNoofPlayersAlive() > 1)
        {
            if (m_enabledCallCop)
            {
                CallAICopInfo info = GetAICopTarget();
                if(m_copIndicatorAI != null)
                {
                    Vector3 newPosition = info.m_destination;
                    newPosition.y = 0.1f;
                    m_copIndicatorAI.transform.position = newPosition;

                    SetCopIndicatorActive(true);
                }

                GameInput.SendMessage(Enums.InputMessageID.CallCop, info);
            }
        }
    }

    public void HideIndicator()
    {
        SetCopIndicatorActive(false);
    }

    /// <summary>
    /// Cancels every pending Invoke on this component (ammo retry, death switch, retry menu) so
    /// none runs after destruction.
    /// </summary>
    void OnDestroy()
    {
        CancelInvoke();
    }

    /// <summary>
    /// Runs before Start, so both spawn-point lists and the tutorial ID are ready when
    /// InitialisePlayers and ActivateCharacters need them. Missing required references are reported
    /// through UtilsErrors. Each check stands alone, so one failure does not skip the others unless
    /// the error call itself throws.
    /// </summary>
    void Awake()
    {
        sm_bBriefScreenHasClosed    = false;
        GameInput.Enabled           = true;

        EnemySpawnPoint[] spawnPoints = FindObjectsOfType<EnemySpawnPoint>();
        m_hadInitialEnemies = (spawnPoints.Length > 0);

        m_enemiesManager.SetSpawnPoints(spawnPoints);

        PlayerWithGun.m_cameraTarget = m_cameraTarget;

        m_scriptName                = this.GetType().Name;
        // The order of these children sets the slot order: slot i receives
        // GameManager.SelectedCharacters[i].
        m_playerSpawnPoints         = new List<SpawnPoint>(GetComponentsInChildren<SpawnPoint>());
        if (m_playerSpawnPoints.Count < GameManager.MaxCharacters)
        {
            string errorMsg = string.Format("Only found {0} player spawn points. Requirement is {1}.", m_playerSpawnPoints.Count, GameManager.MaxCharacters);
            UtilsErrors.ThrowError(m_scriptName, errorMsg, this.name);
        }

        if (m_cameraTarget == null)
        {
            UtilsErrors.ThrowNullRefException(m_scriptName, "Camera", this.name);
        }
        if (m_noAmmoText == null)
        {
            UtilsErrors.ThrowNullRefException(m_scriptName, "No ammo text", this.name);
        }

        if (m_retryMenu == null)
        {
            UtilsErrors.ThrowNullRefException(m_scriptName, "Retry Menu", this.name);
        }
        else
        {
            m_retryMenuManager = m_retryMenu.GetComponent<MenuController>();
        }

        if (m_cameraScript == null)
        {
            UtilsErrors.ThrowNullRefException(m_scriptName, "Camera Script", this.name);
        }

        if (m_copIndicatorAI == null)
        {
            UtilsErrors.ThrowNullRefException(m_scriptName, "AI Cop Indicator", this.name);
        }
        else
        {
            SetCopIndicatorActive(false);

            m_copIndicatorAudioSource = m_copIndicatorAI.GetComponent<AudioSource>();
            if (m_copIndicatorAudioSource == null)
            {
                UtilsErrors.ThrowNullRefException(m_scriptName, "AI Cop Indicator Audio Source", this.name);
            }
            else
            {
                // One random clip is picked here and reused every time the marker is shown.
                AudioClip sound = UtilsAudio.GetRandomAudioForAsset(UtilsAudio.AssetTypes.Objects, (int)UtilsAudio.ObjectFXTypes.SelectAILocation);
                m_copIndicatorAudioSource.loop      = false;
                m_copIndicatorAudioSource.clip      = sound;
                m_copIndicatorAudioSource.playOnAwake = false;
            }
        
            m_copIndicatorAI.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        // Tagged objects without a SpawnPoint component are skipped and do not count toward the
        // required number.
        GameObject[] hudSpawnObjects = GameObject.FindGameObjectsWithTag(UtilsGame.m_hudSpawnPointTag);
        foreach (GameObject hudObject in hudSpawnObjects)
        {
            SpawnPoint hudSpawnPoint = hudObject.GetComponent<SpawnPoint>();
            if (hudSpawnPoint != null)
            {
                m_hudSpawnPoints.Add(hudSpawnPoint);
            }
        }
        if (m_hudSpawnPoints.Count < GameManager.MaxCharacters)
        {
            string errorMsg = string.Format("Only found {0} hud player spawn points. Requirement is {1}.", m_hudSpawnPoints.Count, GameManager.MaxCharacters);
            UtilsErrors.ThrowError(m_scriptName, errorMsg, this.name);
        }

        // The brief screen starts hidden, and Start reopens it only for levels that still need a
        // brief. When it has a parent, the parent is toggled so the whole container hides.
        if (m_briefScreen != null)
        {
            if (m_briefScreen.gameObject.transform.parent != null)
            {
                m_briefScreen.gameObject.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                m_briefScreen.gameObject.SetActive(false);
            }
        }
        if (m_hudItemsToDisable == null)
        {
            Debug.LogWarning(string.Format("{0}: Hud Items GameObject to disable. - {1}", this.GetType().Name, this.name));
        }

        if (m_enemiesManager.m_arrestedHUD == null)
        {
            UtilsErrors.ThrowNullRefException(this.GetType().Name, "Arrested HUD", this.name);
        }

        if (UtilsGame.IsPlayingTutorialLevel())
        {
            TutorialPlayerID = Enums.CharacterID.One;
        }
        else
        {
            TutorialPlayerID = Enums.CharacterID.None;
        }
    }

    /// <summary>
    /// Spawns the players, then either activates them at once or waits for the brief. Levels that
    /// need no brief, or were already briefed, activate immediately. Otherwise the HUD is hidden,
    /// the brief is shown, and HandleBriefEnded is subscribed to call ActivateCharacters when it
    /// ends.
    /// </summary>
    void Start()
    {
        UtilsMenu.InitialisePools();

        if (m_retryMenu != null)
        {
            m_retryMenu.SetActive(false);
        }

        InitialisePlayers();

        GameCursor.SetCursorType(Enums.CursorType.HUD);

        bool currentLevelRequiresBrief = UtilsGame.LevelRequiresBrief(GameManager.CurrentlyPlayingLevel);
        if (!currentLevelRequiresBrief)
        {
            ActivateCharacters();
        }
        else
        {
            if (m_briefedLevels.Contains(GameManager.CurrentlyPlayingLevel))
            {
                ActivateCharacters();
            }
            else if (m_briefScreen == null)
            {
                UtilsErrors.ThrowNullRefException(m_scriptName, "Brief Screen script", this.name);
            }
            else
            {
                if(m_hudItemsToDisable != null)
                {
                    m_hudItemsToDisable.SetActiveHudItems(false);
                }

                if (m_briefScreen.gameObject.transform.parent != null)
                {
                    m_briefScreen.gameObject.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    m_briefScreen.gameObject.SetActive(true);
                }

                m_briefScreen.m_onBriefEnded += HandleBriefEnded;

                // The tutorial scene is never added to m_briefedLevels, so its brief returns on
                // every retry, while other levels skip theirs after the first showing.
                bool showMinimapAfterBrief = UtilsText.CompareStrings(UtilsGame.GetTutorialSceneName(), GameManager.CurrentlyPlayingLevel);
                if (!showMinimapAfterBrief)
                {
                    m_briefedLevels.Add(GameManager.CurrentlyPlayingLevel);
                }
            }
        }
    }

    /// <summary>
    /// Starts gameplay: minimap, difficulty multiplier, reticle cursor and HUD items come first.
    /// Each player then gets a HUD widget, a touch target and its enabled component, which
    /// InitialisePlayers had switched off. The first player is selected with the LevelBrief voice
    /// line. Enemies are initialised, Update is unlocked, the level timer starts and input is
    /// enabled.
    /// </summary>
    private void ActivateCharacters()
    {
        MinimapCamera.ShowMinimapOnBriefEnded();
        m_enemiesManager.UpdateMultiplierWithDifficultyMode();

        int playerIndex = 0;

        GameCursor.SetCursorType(Enums.CursorType.TargetReticle);

        if (m_hudItemsToDisable != null)
        {
            m_hudItemsToDisable.SetActiveHudItems(true);
        }

        foreach (PlayerWithGun player in m_players)
        {
            InitialisePlayersHUD(playerIndex, player);
            if (playerIndex == 0)
            {
                SelectCharacter(player.ID);
                GameInput.SendMessage(Enums.InputMessageID.PlayVO, (int)Enums.VO_IDs.LevelBrief);
                if (m_onNewCharacterSelected != null)
                {
                    m_onNewCharacterSelected(player.m_ID, true);
                }
            }
            player.SetTouchTargetEnabled(true);
            player.enabled = true;

            playerIndex++;
        }

        m_enemiesManager.Initialise();

        m_hasInitialisedPlayers = true;

        GameManager.StartLevelTime();

        GameInput.GameplayControlsEnable();
        GameInput.UserPauseEnable();

        sm_bBriefScreenHasClosed = true;
    }

    /// <summary>
    /// Slot index i uses HUD spawn point i and SelectedCharacters[i]. Any missing piece returns
    /// quietly, so that player simply has no HUD widget. A created widget is parented to its spawn
    /// point, bound to this manager and its player, and starts hidden.
    /// </summary>
    private void InitialisePlayersHUD(int index, PlayerWithGun player)
    {
        if (index < 0 || index >= m_hudSpawnPoints.Count)
        {
            return;
        }

        CharacterInfo characterInfo = UtilsGame.GetCharacterInfo(GameManager.SelectedCharacters[index]);
        if (characterInfo == null || characterInfo.m_prefab == null || m_hudSpawnPoints[index] == null)
        {
            return;
        }

        Transform spawnPosition = m_hudSpawnPoints[index].GetTransform();
        if (spawnPosition == null)
        {
            return;
        }

        GameObject instantiated = (GameObject)Instantiate(characterInfo.m_hudPrefab, spawnPosition.position, spawnPosition.rotation);
        if (instantiated == null)
        {
            return;
        }

        instantiated.transform.parent = spawnPosition;

        MenuItemHUDCharacter hud = instantiated.GetComponent<MenuItemHUDCharacter>();
        if (hud == null)
        {
            Debug.LogError("Failed to get MenuItemHUDCharacter on player hud prefab.");
            return;
        }

        m_playersHud.Add(hud);

        hud.InitialisePlayerInfo(this, player);
        hud.SetVisible(false);
    }

    private void HandleBriefEnded()
    {
        ActivateCharacters();
    }

    /// <summary>
    /// Walks the selected characters, stopping when spawn points run out, and skips any that fail
    /// to spawn. Each spawned player starts disabled with its touch target off until
    /// ActivateCharacters. Health is averaged over the players that did spawn: initial health of
    /// 100 and 80 gives 90 for m_onPlayersSetup. Every TriggerFracturedChunks in the scene is then
    /// given this manager.
    /// </summary>
    private void InitialisePlayers()
    {
        float totalHealth               = 0.0f;

        for (int spawnPosIndex = 0; spawnPosIndex < GameManager.SelectedCharacters.Count; spawnPosIndex++)
        {
            if (spawnPosIndex >= m_playerSpawnPoints.Count)
            {
                break;
            }

            string playerName = GameManager.SelectedCharacters[spawnPosIndex];
            PlayerWithGun player = SpawnPlayer(m_playerSpawnPoints[spawnPosIndex], playerName);
            if (player == null)
            {
                continue;
            }

            player.PlayerName = playerName;

            player.enabled = false;
            player.SetDelegateOnFire(m_enemiesManager.AudioEnemiesAlert);
            player.m_onAttemptToFireEvent   += HandleOnAttemptToFireEvent;
            player.m_onShotEvent            += HandleOnShotEvent;
            player.m_onDeath                += OnPlayerDeath;
            player.m_onUnderFireEvent       += OnPlayerUnderFire;
            // The ID comes from the spawn slot, not the list position: slot 0 becomes One and slot
            // 1 becomes Two.
            player.ID                       = (Enums.CharacterID)(spawnPosIndex + 1);
            player.SetAttributes();
            player.SetTouchTargetEnabled(false);
            player.AddAIReachedDestinationDelegate(HandlePlayerAIReachedDestination);

            totalHealth += player.GetInitialHealth();

            m_characterMap[player.ID]   = spawnPosIndex;
            m_players.Add(player);
        }

        if (m_onPlayersSetup != null)
        {
            float actualHealthAverage = (totalHealth / m_players.Count);
            m_onPlayersSetup(actualHealthAverage);
        }

        TriggerFracturedChunks[] fracture  = FindObjectsOfType<TriggerFracturedChunks>();
        foreach (TriggerFracturedChunks fracturedChunk in fracture)
        {
            fracturedChunk.InitialiseDelegate(this);
        }

        if (m_players.Count == 0)
        {
            UtilsErrors.ThrowError(m_scriptName, "No character references have been added to the list.", this.name);
        }
    }

    private void HandlePlayerAIReachedDestination()
    {
        SetCopIndicatorActive(false);
    }

    /// <summary>
    /// Sound plays only when the marker is shown, sound effects are enabled and an audio source was
    /// found in Awake.
    /// </summary>
    private void SetCopIndicatorActive(bool active)
    {
        if (m_copIndicatorAI == null)
        {
            return;
        }
        m_copIndicatorAI.SetActive(active);

        if (active && UtilsAudio.EnabledSoundFX && m_copIndicatorAudioSource != null)
        {
            m_copIndicatorAudioSource.Play();
        }
    }

    /// <summary>
    /// A zero direction is ignored, so shots with no direction do not shake the camera.
    /// </summary>
    void HandleOnShotEvent(Vector3 direction)
    {
        if (m_cameraScript == null || direction == Vector3.zero)
        {
            return;
        }

        m_cameraScript.Shake(direction);
    }

    /// <summary>
    /// The no-ammo text appears only when a fire attempt reports zero or less ammo.
    /// </summary>
    void HandleOnAttemptToFireEvent(int currentAmmo)
    {
        if (m_noAmmoText == null)
        {
            return;
        }

        if (currentAmmo > 0)
        {
            return;
        }

        m_noAmmoText.ShowText();
    }

    /// <summary>
    /// Instantiates the character prefab at the spawn transform and parents it to the spawn point's
    /// GameObject. It returns the PlayerWithGun found in its children, or null if info, prefab,
    /// point, transform or instance is missing.
    /// </summary>
    private PlayerWithGun SpawnPlayer(SpawnPoint point, string playerName)
    {
        CharacterInfo characterInfo         = UtilsGame.GetCharacterInfo(playerName);
        if(characterInfo == null || characterInfo.m_prefab == null || point == null)
        {
            return null;
        }

        Transform spawnPosition             = point.GetTransform();
        if(spawnPosition == null)
        {
            return null;
        }

        GameObject instantiatedObject       = (GameObject)Instantiate(characterInfo.m_prefab, spawnPosition.position, spawnPosition.rotation);
        if(instantiatedObject == null)
        {
            return null;
        }

        instantiatedObject.transform.parent = point.gameObject.transform;

        return instantiatedObject.GetComponentInChildren<PlayerWithGun>();
    }

    /// <summary>
    /// Vector3.zero is returned when no living player is selected; the controller branch of
    /// GetAICopTarget then aims at the origin.
    /// </summary>
    private Vector3 GetActivePlayerPosition()
    {
        foreach (PlayerWithGun player in m_players)
        {
            if (player == null)
            {
                continue;
            }
            if (player.IsDead)
            {
                continue;
            }

            if (player.IsSelected)
            {
                return player.TargetPosition;
            }
        }

        return Vector3.zero;
    }

    /// <summary>
    /// With a connected controller in use, the destination is the selected player's target
    /// position, and a ray fired upward from y = -20 below it looks for an object overhead. With
    /// the mouse, one cast from the cursor sets the destination's x and z, and a second cast with
    /// another mask looks for the object. A hit DestructibleMeshSwap becomes the target only if
    /// IsStageDestructible.
    /// </summary>
    private CallAICopInfo GetAICopTarget()
    {
        CallAICopInfo info = new CallAICopInfo();

        bool useController      = true;
        bool isHit              = false;

        // Overwrites the initial true, so controller mode needs both a connected controller and
        // the saved controller setting.
        useController           = GameInput.HasConnectedController() && SaveLoad.IsUsingController();
        
        RaycastHit hitInfo;

        if (useController)
        {
            info.m_destination  = GetActivePlayerPosition();
            Vector3 originPoint = info.m_destination;
            originPoint.y       = -20.0f;
            isHit               = Physics.Raycast(originPoint, Vector3.up, out hitInfo, Mathf.Infinity, 1 << 18);
        }
        else
        {
            Ray ray                 = Camera.main.ScreenPointToRay(Input.mousePosition);

            // On a miss the destination keeps whatever value the new CallAICopInfo holds, and its
            // y is never set from the hit in this branch.
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, 1 << 10))
            {
                info.m_destination.x = hitInfo.point.x;
                info.m_destination.z = hitInfo.point.z;
            }

            isHit               = Physics.Raycast(ray, out hitInfo, Mathf.Infinity, 1 << 18);
        }

        if (isHit)
        {
            DestructibleMeshSwap mesh   = hitInfo.collider.GetComponent<DestructibleMeshSwap>();
            if (mesh != null && mesh.IsStageDestructible)
            {
                info.m_destructibleTarget = mesh;
            }
        }
        
        return info;
    }

    /// <summary>
    /// The level ends once the scene started with enemies, none are left alive, none are waiting to
    /// spawn, and the end has not fired yet. The all-killed event is raised before the damage score
    /// is stored.
    /// </summary>
    void Update()
    {
        if (!m_hasInitialisedPlayers)
        {
            return;
        }

        GameManager.UpdateLevelTime(Time.deltaTime);

        if (GameInput.GetInput_SelectCharacter() && m_enableChangeCop)
        {
            SelectOtherCop();
        }
        if (GameInput.GetInput_CallCop() && m_enabledCallCop)
        {
            SendCallCopMessage();
        }

        m_enemiesManager.Update();
        if (!m_hasTriggeredNextLevel && m_hadInitialEnemies && m_enemiesManager.NoofEnemies == 0 && m_enemiesManager.NoofEnemiesToSpawnLater == 0)
        {
            if (m_onAllEnemiesKilled != null)
            {
                m_onAllEnemiesKilled();
            }

            UpdateDamageScore();

            m_hasTriggeredNextLevel = true;
        }
    }

    /// <summary>
    /// Runs after every Update, so the camera target follows each character's final position for
    /// the frame.
    /// </summary>
    void LateUpdate()
    {
        SetCamera_target();
    }

    /// <summary>
    /// The target gets the selected player's x and z plus the offset and keeps its own height. A
    /// player at (10, 0, 5) with offset (0, 12, -8) puts the target at x 10, z -3, y unchanged.
    /// </summary>
    private void SetCamera_target()
    {
        if (m_cameraTarget == null || m_players.Count == 0)
        {
            return;
        }

        if(m_selectedIndex == -1)
        {
            return;
        }

        Vector3 lastVisiblePosition = m_players[m_selectedIndex].transform.position;
        float currentY              = m_cameraTarget.transform.position.y;
        m_cameraTarget.transform.position = new Vector3(lastVisiblePosition.x + m_cameraOffset.x, currentY, lastVisiblePosition.z + m_cameraOffset.z);
    }

    /// <summary>
    /// The result goes back to the player that raised the event. With no other living player it is
    /// false. If the nearest living partner in list order is more than m_underFireDistance away (9
    /// against the default 8), it is true. Otherwise the result of the wall-or-door check between
    /// the two positions is used.
    /// </summary>
    private bool OnPlayerUnderFire(PlayerWithGun player)
    {
        PlayerWithGun otherPlayer = null;
        foreach (PlayerWithGun currentPlayer in m_players)
        {
            if (currentPlayer == null || player.ID == currentPlayer.ID || currentPlayer.IsDead)
            {
                continue;
            }

            otherPlayer = currentPlayer;
            break;
        }
        if (otherPlayer == null)
        {
            return false;
        }

        float distance = Vector3.Distance(player.Position, otherPlayer.Position);
        if (distance > m_underFireDistance)
        {
            return true;
        }

        return UtilsGame.HasWallOrDoorObstacle(player.Position, otherPlayer.Position);
    }

    /// <summary>
    /// The first living player in the list is kept for the switch; it may be the one already
    /// selected.
    /// </summary>
    private void OnPlayerDeath(BaseCharacter character)
    {
        m_validPlayer = null;

        // Check for other selectable players to change to
        foreach (PlayerWithGun player in m_players)
        {
            if (player.IsDead)
            {
                continue;
            }

            m_validPlayer = player;
            break;
        }

        // Disable the AI indicator, if, active
        SetCopIndicatorActive(false);

        // If no-one to swap to, then show retry menu
        if (m_validPlayer == null)
        {
            // Show retry menu
            GameInput.GameplayControlsDisable();
            GameInput.UserPauseDisable();
            Invoke("ShowRetryMenu", 1.0f);
        }
        else
        {
            // Disable input
            GameInput.GameplayControlsDisable();
            GameInput.UserPauseDisable();

            // Small delay before switching over, will give time for shield to look reasonable after being hit by fatal bullet
            m_validPlayer.EnableProtectedShield();
            Invoke("SwitchPlayerOnDeath", 0.2f);
        }

        StatsManager.OnCopKilled();
    }

    /// <summary>
    /// Does nothing while a load is in progress, and input then stays disabled. Otherwise it
    /// reselects the kept player, plays the CopDown line, raises the selection event and re-enables
    /// gameplay and pause input.
    /// </summary>
    private void SwitchPlayerOnDeath()
    {
        if (LoadingScreen.IsCurrentlyLoading == false)
        {
            if (m_validPlayer == null)
            {
                return;
            }

            // Swap to other cop - might already be selected if the selected cop was not the one to be killed
            SelectCharacter(m_validPlayer.ID);

            GameInput.SendMessage(Enums.InputMessageID.PlayVO, (int)Enums.VO_IDs.CopDown);
            if (m_onNewCharacterSelected != null)
            {
                m_onNewCharacterSelected(m_validPlayer.ID, true);
            }

            GameInput.GameplayControlsEnable();
            GameInput.UserPauseEnable();
        }
    }

    /// <summary>
    /// Skipped during loading. Otherwise it hides the HUD items, shows the retry menu with Resume
    /// highlighted and lets UtilsMenu do its part.
    /// </summary>
    private void ShowRetryMenu()
    {
        if(LoadingScreen.IsCurrentlyLoading == false)
        {
            if (m_hudItemsToDisable != null)
            {
                m_hudItemsToDisable.SetActiveHudItems(false);
            }

            if (m_retryMenu != null)
            {
                m_retryMenu.gameObject.SetActive(true);
                if (m_retryMenuManager != null)
                {
                    m_retryMenuManager.SetEnabled(true);
                    m_retryMenuManager.HighlightIndex((int)Enums.MenuItems.MID_Resume);
                }
            }
            UtilsMenu.ShowRetryMenu();
        }
    }

    /// <summary>
    /// When granting control, each living player is selected only if its ID matches
    /// TutorialPlayerID in the tutorial or m_previouslySelected elsewhere. If none matches, the
    /// first living player is selected. When removing control, the selected ID is stored and the
    /// player deselected. Every living player receives the new control state, and every HUD widget
    /// follows it.
    /// </summary>
    private void SetPlayerControl(bool hasControl)
    {
        bool activatedSelectedPlayer = false;

        bool isTutorialLevel = (TutorialPlayerID != Enums.CharacterID.None);

        foreach (PlayerWithGun player in m_players)
        {
            if (player == null || player.IsDead)
            {
                continue;
            }

            if (hasControl)
            {
                if(isTutorialLevel)
                {
                    player.SetSelectCharacter(TutorialPlayerID == player.ID);
                }
                else
                {
                    player.SetSelectCharacter(m_previouslySelected == player.ID);
                }
                
                if (activatedSelectedPlayer == false && player.IsSelected)
                {
                    activatedSelectedPlayer = true;
                }
            }
            else if(!hasControl && player.IsSelected)
            {
                m_previouslySelected = player.ID;
                player.SetSelectCharacter(false);
            }
            
            player.SetHasControl(hasControl);
        }

        if (activatedSelectedPlayer == false && hasControl)
        {
            foreach (PlayerWithGun player in m_players)
            {
                if (player == null || player.IsDead)
                {
                    continue;
                }

                player.SetSelectCharacter(true);
                break;
            }
        }

        // Enable/Disable HUD
        foreach (MenuItemHUDCharacter hud in m_playersHud)
        {
            if (hasControl)
            {
                hud.Enable();
            }
            else
            {
                hud.Disable();
            }
        }
    }
}
