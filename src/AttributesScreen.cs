/*
 * Lets the player spend saved XP on attribute bars and weapon purchases, holding every change in a
 * pending copy until it is confirmed. Enabling the screen calls Initialise, which reads the
 * player's saved attributes and XP, shows that player's model and sets up every bar and weapon
 * panel. Bar and weapon events then move m_currentXP between 0 and m_initialXP and mirror each
 * step into m_pendingAttributes, and each XP change enables the confirm and reset buttons. Confirm
 * writes the spent XP and the pending attributes through SaveLoad and then reinitialises; reset
 * reinitialises without saving.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributesScreen : MonoBehaviour
{
	public Camera m_camera;
	
	public List<WeaponHud> m_weaponItems = new List<WeaponHud>();

	public List<AttributeBar> m_attributeBars = new List<AttributeBar>();
		
	public XPHud m_xpHUD;

    public GameMenuItem m_confirmButton;
    public GameMenuItem m_resetButton;
	
	public List<GameObject> m_playerObjects = new List<GameObject>();

    public delegate void OnSavedAttributes();
    public event OnSavedAttributes m_onSavedAttributes;

	private bool m_enabled;
    private bool m_saved;
    /// <summary>
    /// m_initialXP is the XP read by Initialise, and m_currentXP is what is left after pending
    /// spends; their difference is the XP deducted on save.
    /// </summary>
    private int m_currentXP;
    private int m_initialXP;
    private string m_playerName;
	
	private PlayerAttributeLevels m_pendingAttributes = new PlayerAttributeLevels();


	public void SetEnabled(string playerName)
	{
		m_enabled = true;
		SetScreenEnabled(true, playerName);
	}

	public void SetDisabled()
	{
		m_enabled = false;
		SetScreenEnabled(false, null);
	}
	
	public void OnDialogClosed()
	{
		if(!m_enabled) return;
        // Invoke finds the method by its name string, so renaming DisableConfirmResetButtons means
        // updating this string too.
        Invoke("DisableConfirmResetButtons", 0.2f);
    }

    /// <summary>
    /// Confirm stays disabled until SetXP runs, so a disabled confirm button means there are no
    /// unconfirmed changes.
    /// </summary>
    public bool CanClose()
    {
        if (m_confirmButton == null)
        {
            return true;
        }

        return !m_confirmButton.IsEnabled();
    }

	public void SaveAttributes()
	{
		// Deducts only the XP spent: with 5 XP on entry and 2 left, 3 is removed.
		SaveLoad.RemoveXP(m_initialXP - m_currentXP);
		SaveLoad.SetPlayerAttributes(m_playerName, m_pendingAttributes);
        SaveLoadManager.RequestSave();
        m_saved = true;

        // Fire a message off to the Ingame Menu.
        if (m_onSavedAttributes != null)
        {
            m_onSavedAttributes();
        }

        // Reset the attributes hud as some options are disabled after it has been saved i.e. cannot remove an attribute after saving because you now have less XP
        // than initially when you went into the menu.
        Initialise(m_playerName);
        
        //Continually check if all stats have been maxed out and pass that information along to the analytics manager
        if (AllStatsMaxedOut())
        {
            StatsManager.OnAgentStatsMaxedOut();
        }
    }

    void OnDestroy()
    {
        foreach (AttributeBar item in m_attributeBars)
        {
            if (item == null)
            {
                continue;
            }
            item.m_onAddEvent -= new AttributeBar.OnAddEvent(HandleOnBarAddEvent);
            item.m_onRemoveEvent -= new AttributeBar.OnRemoveEvent(HandleOnBarRemoveEvent);
        }

        foreach (WeaponHud item in m_weaponItems)
        {
            if (item == null)
            {
                continue;
            }
            item.m_onWeaponSelected -= new WeaponHud.OnWeaponSelected(HandleOnWeaponSelectedEvent);
        }
        
        if (m_confirmButton != null)
        {
            m_confirmButton.m_onSelected -= HandleOnConfirmButtonSelected;
        }

        if (m_resetButton != null)
        {
            m_resetButton.m_onSelected -= HandleOnResetButtonSelected;
        }
    }

	/// <summary>
	/// Checks the inspector references and subscribes to every button, bar and weapon event;
	/// OnDestroy removes the same handlers.
	/// </summary>
	void Awake()
	{
		if(m_camera == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Camera", name);
		}

		if(m_confirmButton == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Confirm Button", name);
        }
        else
        {
            m_confirmButton.m_onSelected += new GameMenuItem.OnSelected(HandleOnConfirmButtonSelected);
        }

        if (m_resetButton == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Reset Button", name);
        }
        else
        {
            m_resetButton.m_onSelected += new GameMenuItem.OnSelected(HandleOnResetButtonSelected);
        }

        if(m_xpHUD == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "XP HUD script", name);
		}

		foreach(AttributeBar item in m_attributeBars)
		{
			if(item == null)
			{
				UtilsErrors.ThrowError(GetType().Name, "Invalid attribute bar reference in the list.", name);
				continue;
			}

			item.m_onAddEvent += new AttributeBar.OnAddEvent(HandleOnBarAddEvent);
			item.m_onRemoveEvent += new AttributeBar.OnRemoveEvent(HandleOnBarRemoveEvent);
		}

		foreach(WeaponHud item in m_weaponItems)
		{
			if(item == null)
			{
				UtilsErrors.ThrowError(GetType().Name, "Invalid weapon hud reference in the list.", name);
				continue;
			}

			item.m_onWeaponSelected += new WeaponHud.OnWeaponSelected(HandleOnWeaponSelectedEvent);
		}
	}

    void HandleOnConfirmButtonSelected(GameMenuItem menuItem)
    {
        SaveAttributes();
    }

    void HandleOnResetButtonSelected(GameMenuItem menuItem)
    {
        Reset();
    }

    /// <summary>
    /// Disabling both buttons makes CanClose report that nothing is pending; SetXP turns them back
    /// on.
    /// </summary>
    void DisableConfirmResetButtons()
    {
        if (m_confirmButton != null)
        {
            m_confirmButton.SetState(UtilsMenu.States.Disabled);
            m_confirmButton.ShowGlow(false);
        }

        if (m_resetButton != null)
        {
            m_resetButton.SetState(UtilsMenu.States.Disabled);
            m_resetButton.ShowGlow(false);
        }
    }    

    void HandleOnBackButtonSelected(GameMenuItem menuItem)
    {
      // disallow closing the attributes screen without saving until all XP is spent 
      // as otherwise the user wouldn't know that the unspent XP will be automatically saved
        if (!m_saved && m_initialXP > 0)
        {
            return;
        }

        GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_CharactersFromAttributes, null);
    }

    /// <summary>
    /// Initialise has already disabled the buttons; the call 0.1 s later disables them again.
    /// </summary>
    void Reset()
    {
        Initialise(m_playerName);
        Invoke("DisableConfirmResetButtons", 0.1f);
    }

    void HandleOnResetButtonPressed()
    {
        Reset();
    }
	
	/// <summary>
	/// Runs after the bar has already marked its new segment Selected and raised its count, so
	/// CanAddMoreXP below already treats that segment as used. Each segment costs 1 XP.
	/// </summary>
	bool HandleOnBarAddEvent(AttributeBar bar)
	{
		// Refusing here makes the bar undo its pending count and Selected segment.
		if(m_currentXP - 1 < 0)
		{
		    return false;
		}
		
		SetXP(m_currentXP - 1);
		
		bar.EnableRemoveButton(true);

		if(!bar.CanAddMoreXP())
		{
			bar.EnableAddButton(false);
		}

		//If there is no XP left then disable all plus buttons.
		if(m_currentXP == 0)
		{
			// With no XP left, every bar's add button is disabled, not only this bar's.
			foreach(AttributeBar item in m_attributeBars)
			{
				if(item == null)
				{
					continue;
				}
				
				item.EnableAddButton(false);
			}
		}

		UpdateXP();

        m_pendingAttributes.IncreaseAttribute(bar.m_type);

        return true;
	}
	
	/// <summary>
	/// Runs after the bar has set its segment back to Normal and lowered its count. Refunds are
	/// capped at m_initialXP, the XP held on entry or since the last save.
	/// </summary>
	bool HandleOnBarRemoveEvent(AttributeBar bar)
	{
		if(m_currentXP + 1 > m_initialXP)
		{
		    return false;
		}
		
		SetXP(m_currentXP + 1);
		
		// A refund may make XP available again, so the add button comes back on every bar that has
		// a Normal segment. The remove button goes off on bars whose own pending count is zero.
		foreach(AttributeBar item in m_attributeBars)
		{
			if(item == null)
			{
				continue;
			}
			
			if(item.CanAddMoreXP())
			{
				item.EnableAddButton(true);
			}

			if(item.PendingXPAddedToBar == 0)
			{
				item.EnableRemoveButton(false);
			}
		}

		UpdateXP();

        m_pendingAttributes.DecreaseAttribute(bar.m_type);

        return true;
	}

	/// <summary>
	/// Any call, even with an unchanged value, enables confirm and reset; the Equipped branch uses
	/// this to make an equip change confirmable.
	/// </summary>
	void SetXP(int xp)
	{
		m_currentXP = xp;

		//If the reset button is disabled it must be because the player has not removed some of their XP.
		if(m_resetButton.CurrentState == UtilsMenu.States.Disabled)
		{
			m_resetButton.SetState(UtilsMenu.States.Unselected);
			m_resetButton.ShowGlow(false);
		}

		//If the confirm button is disabled it must be because the player has not removed some of their XP.
		if(m_confirmButton.CurrentState == UtilsMenu.States.Disabled)
		{
			m_confirmButton.SetState(UtilsMenu.States.Unselected);
			m_confirmButton.ShowGlow(false);
		}
	}
	
	/// <summary>
	/// WeaponHud calls this while its CurrentState holds the proposed state, and it applies that
	/// state only if this returns true. Example with 4 XP on entry and a cost of 3: SelectedToBuy
	/// leaves 1, and switching back to NotOwned refunds to 4, which passes the cap.
	/// </summary>
	bool HandleOnWeaponSelectedEvent(WeaponHud hud)
	{
		int xpCost = hud.GetXpCost();

		if(hud.CurrentState == WeaponHud.States.SelectedToBuy)
		{			
			if(m_currentXP - xpCost < 0)
			{
                return false;
			}
			
			SetXP(m_currentXP - xpCost);

			UpdateXP();

            m_pendingAttributes.SetWeaponIsOwned(true, hud.m_weaponType);
        }
		else if(hud.CurrentState == WeaponHud.States.NotOwned)
		{
			if(m_currentXP + xpCost > m_initialXP)
			{
                return false;
			}
			
			SetXP(m_currentXP + xpCost);

			UpdateXP();

            m_pendingAttributes.SetWeaponIsOwned(false, hud.m_weaponType);
        }
		else if(hud.CurrentState == WeaponHud.States.Equipped)
		{
			SetXP(m_currentXP);
			
			m_pendingAttributes.SetIsEquipped(hud.m_weaponType);

			// Only one weapon stays Equipped: any other panel showing Equipped drops back to
			// Owned.
			foreach(WeaponHud item in m_weaponItems)
			{
				if(item == null)
				{
					continue;
				}

				if(item == hud)
				{
					continue;
				}
				
				if(item.CurrentState != WeaponHud.States.Equipped)
				{
					continue;
				}
				
				item.SetState(WeaponHud.States.Owned);
			}
        }

        return true;
    }

    void UpdateXP()
	{
		if(m_xpHUD == null) return;
		
		m_xpHUD.SetXP(m_currentXP);
    }

    /// <summary>
    /// Enabling hands bar and weapon setup to Initialise, which enables them itself; disabling
    /// skips Initialise and disables each panel and bar directly.
    /// </summary>
    void SetScreenEnabled(bool enabled, string playerName)
	{
		gameObject.SetActive(enabled);
			
		if(m_camera != null)
		{
			m_camera.enabled = enabled;
		}

        if (m_confirmButton != null)
        {
            m_confirmButton.SetEnabled(enabled);
            m_confirmButton.ShowGlow(false);
        }

        if (m_resetButton != null)
        {
            m_resetButton.SetEnabled(enabled);
            m_resetButton.ShowGlow(false);
        }

        if (enabled)
        {
            Initialise(playerName);
            return;
        }
                
        foreach (WeaponHud item in m_weaponItems)
		{
			if(item == null)
			{
				continue;
            }

			item.SetEnabled(enabled);
        }

        foreach (AttributeBar item in m_attributeBars)
        {
            if (item == null)
            {
                continue;
            }
            item.SetEnabled(enabled);
        }
        
    }

    /// <summary>
    /// If the player index or attributes are missing, it logs and returns, and only m_saved and
    /// m_playerName have changed.
    /// </summary>
    void Initialise(string playerName)
    {
        m_saved = false;
        m_playerName = playerName;

        int index = SaveLoad.GetPlayerIndex(playerName);
        if (index == -1)
        {
            Debug.LogError("Failed to find saved game attributes for player - " + playerName);
            return;
        }

        PlayerAttributeLevels settings = SaveLoad.GetPlayerAttributes(index);
        if (settings == null)
        {
            Debug.LogError("Failed to find saved game attributes for player - " + playerName);
            return;
        }

        ShowPlayer(index);

        m_initialXP = SaveLoad.GetXP();
        m_currentXP = m_initialXP;
       
        if(m_xpHUD != null)
        {
            m_xpHUD.SetXP(SaveLoad.GetXP());
        }


        // We can't totally rely on the data, so after default is set, run this to fix it up
        if(settings.GetEquippedWeaponType() == Enums.WeaponTypes.None)
        {
            settings.SetIsEquipped(Enums.WeaponTypes.Pistol);
        }

        // The pending copy starts equal to the saved data, including the Pistol default applied
        // above.
        m_pendingAttributes.Copy(settings);

        DisableConfirmResetButtons();

        foreach (AttributeBar items in m_attributeBars)
        {
            if (items == null)
            {
                continue;
            }

            int level = settings.GetLevel(items.m_type);
            // Each bar receives its saved level and the XP on entry, which decide whether its add
            // button starts enabled.
            items.Initialise(level, m_initialXP);
            items.SetEnabled(true);
        }

        foreach (WeaponHud item in m_weaponItems)
        {
            if (item == null)
            {
                continue;
            }
             
            if (settings.IsWeaponOwned(item.m_weaponType))
            {
                if (settings.IsEquipped(item.m_weaponType))
                {
                    item.SetState(WeaponHud.States.Equipped);
                }
                else
                {
                    item.SetState(WeaponHud.States.Owned);
                }
                item.SetEnabled(true);
                continue;
            }

            item.SetState(WeaponHud.States.NotOwned);
            // A weapon that is not owned is clickable only if its full cost fits in the XP on
            // entry; owned weapons are clickable so they can be equipped.
            item.SetEnabled(m_initialXP >= item.m_xpCost);
        }
    }
	
	/// <summary>
	/// The index comes from the saved player list, so m_playerObjects must follow the same order;
	/// only the object at that index stays active.
	/// </summary>
	void ShowPlayer(int index)
	{
		for(int i = 0; i < m_playerObjects.Count; i++)
		{
			if(m_playerObjects[i] == null)
			{
				continue;
			}
			
			m_playerObjects[i].SetActive(i == index);
		}
    }

    /// <summary>
    /// True only when every bar has all segments Purchased and no weapon is NotOwned or
    /// SelectedToBuy; empty lists count as maxed.
    /// </summary>
    bool AllStatsMaxedOut()
    {
        //Check if the bars are full.
        bool attributesMax = true;
        foreach (AttributeBar items in m_attributeBars)
        {
            if(!items.IsBarFull())
            {
                attributesMax = false;
                break;
            }
        }

        //Check if the weapons are unlocked.
        bool weaponsMax = true;
        foreach (WeaponHud item in m_weaponItems)
        {
            if (item.CurrentState == WeaponHud.States.NotOwned || item.CurrentState == WeaponHud.States.SelectedToBuy)
            {
                weaponsMax = false;
                break;
            }
        }
        return (attributesMax && weaponsMax);
    }
}
