/*
 * Drives one weapon panel through Owned, NotOwned, SelectedToBuy and Equipped, showing the
 * background of the current state and showing the cost text only while the weapon is not owned or
 * is selected to buy. A click on its child button proposes the next state, lets the
 * m_onWeaponSelected listener approve or refuse it, and applies it only on approval. Awake must
 * build the state-to-background map before SetState is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponHud : MonoBehaviour
{
	public Enums.WeaponTypes m_weaponType;

	public int m_xpCost = 1;

	public LocalisedText m_xpCostText;

	public GameObject m_ownedBackground;
	public GameObject m_notOwnedBackground;
	public GameObject m_selectedToBuyBackground;
	public GameObject m_equippedBackground;

    public enum States
	{
		Owned,
		NotOwned,
		SelectedToBuy,
		Equipped
	}
	
	private States m_currentState = States.NotOwned;
	
	private Dictionary<States, GameObject> m_mapping = new Dictionary<States, GameObject>();

	private GameMenuItem m_button;

    public delegate bool OnWeaponSelected(WeaponHud item); 
	public event OnWeaponSelected m_onWeaponSelected;


	/// <summary>
	/// Hides the background of the state being left before showing the new one, which is why the
	/// click handler restores m_currentState before calling this.
	/// </summary>
	public void SetState(States newState)
	{
		if(m_mapping[m_currentState] != null)
		{
			m_mapping[m_currentState].SetActive(false);
		}
		
		if(m_mapping[newState] != null)
		{
			m_mapping[newState].SetActive(true);
		}
		
		m_currentState = newState;

		if(m_xpCostText != null)
		{
			if(m_currentState == States.NotOwned || m_currentState == States.SelectedToBuy)
			{
				m_xpCostText.gameObject.SetActive(true);
			}
			else
			{
				m_xpCostText.gameObject.SetActive(false);
			}
		}
	}

	public int GetXpCost()
	{
		return m_xpCost;
	}
	
	public States CurrentState
	{
		get
		{
			return m_currentState;
		}
	}

	/// <summary>
	/// Enabling sets the button to Unselected and disabling sets it to Disabled, replacing whatever
	/// state it showed.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		if(m_button == null)
		{
			return;
		}
		
		m_button.SetEnabled(enabled);
		
		if(!enabled)
		{
			m_button.SetState(UtilsMenu.States.Disabled);
		}
		else
		{
			m_button.SetState(UtilsMenu.States.Unselected);
		}
	}

    void OnDestroy()
    {
        if (m_button != null)
        {
            m_button.m_onSelected -= HandleOnButtonSelected;
        }
    }
    
    void Awake()
	{
		if(m_xpCostText == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Text Mesh for XP cost", name);
		}
		else
		{
			m_xpCostText.FormatText(m_xpCost);
		}
		
		if(m_weaponType == Enums.WeaponTypes.Melee || m_weaponType == Enums.WeaponTypes.None)
		{
			UtilsErrors.ThrowError(GetType().Name, "Invalid weapon type.", name);
		}
		
		if(m_ownedBackground == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject for owned state", name);
		}
		
		if(m_notOwnedBackground == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject for not owned state", name);
		}

		if(m_selectedToBuyBackground == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject for selected to buy state", name);
		}

		if(m_equippedBackground == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "GameObject for equipped state", name);
		}

		
		m_button = GetComponentInChildren<GameMenuItem>();
		
		if(m_button == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Button reference - GameMenuItem script", name);
		}
		else
		{
			m_button.m_onSelected += new GameMenuItem.OnSelected(HandleOnButtonSelected);
		}

		m_mapping.Add(States.Equipped, m_equippedBackground);
		m_mapping.Add(States.NotOwned, m_notOwnedBackground);
		m_mapping.Add(States.Owned, m_ownedBackground);
		m_mapping.Add(States.SelectedToBuy, m_selectedToBuyBackground);

		// All backgrounds start hidden, so nothing shows until the first SetState; a null entry
		// ends the loop early.
		foreach(States typeKey in m_mapping.Keys)
		{
			if(m_mapping[typeKey] == null)
				return;

			m_mapping[typeKey].SetActive(false);
		}
	}
	
	void HandleOnButtonSelected(GameMenuItem menuItem)
	{
		// With no listener, clicks change nothing, because no state change can be approved.
		if(m_onWeaponSelected == null)
		{
			return;
		}

		States prevState = m_currentState;

		// Owned proposes Equipped, NotOwned proposes SelectedToBuy and SelectedToBuy proposes
		// NotOwned; Equipped proposes nothing, so clicking an equipped weapon raises no event.
		if(m_currentState == States.Owned)
		{
			m_currentState = States.Equipped;
		}
		else if(m_currentState == States.NotOwned)
		{
			m_currentState = States.SelectedToBuy;
		}
		else if(m_currentState == States.SelectedToBuy)
		{
			m_currentState = States.NotOwned;
		}
		
		if(m_currentState != prevState)
		{
			// The listener reads the proposed state through CurrentState. Afterwards
			// m_currentState goes back to the previous value so SetState can hide the old
			// background, and the new state is applied only if the listener returned true.
			bool success = m_onWeaponSelected(this);
			States newState = m_currentState;
			m_currentState = prevState;

            if (success)
			{
				SetState(newState);
			}
		}
    }
}
