/*
 * Tracks one upgradeable attribute as a row of segments. The segments up to the saved level are
 * Purchased, and the add and remove buttons move a selection cursor over the rest, marking
 * segments Selected. Each step raises m_onAddEvent or m_onRemoveEvent so a listener can charge or
 * refund XP, and the listener can veto an add. Initialise must run before the button handlers do
 * anything, and Reset re-runs it from the stored level, dropping every Selected segment.
 */
using UnityEngine;
using System.Collections.Generic;

public class AttributeBar : MonoBehaviour
{
	public Enums.PlayerAtrributeType m_type;

	public List<BarMaterials> m_bars = new List<BarMaterials>();
	
	public MenuController m_menuContainingButtons;
	
	public GameMenuItem m_buttonAdd;
	public GameMenuItem m_buttonRemove;
        	
	/// <summary>
	/// m_currentIndex is the last Purchased segment, or -1 when there is none; m_selectedIndex is
	/// the last Selected segment, or -1 until the first add step.
	/// </summary>
	private int m_currentIndex = -1;
    private int m_selectedIndex = -1;
    private bool m_initialised = false;

    /// <summary>
    /// Counts Selected segments not yet saved; the screen disables this bar's remove button when it
    /// reaches zero.
    /// </summary>
    public int PendingXPAddedToBar { get; private set; }	
	
	public delegate bool OnAddEvent(AttributeBar bar); 
	public event OnAddEvent m_onAddEvent;
	
	public delegate bool OnRemoveEvent(AttributeBar bar); 
	public event OnRemoveEvent m_onRemoveEvent;


	public void Initialise(int index, int xp)
	{	
		PendingXPAddedToBar = 0;
        // The level is one-based and the segments are zero-based. With 5 segments, level 3 gives 2
        // (segments 0-2 Purchased), level 0 gives -1, and level 9 clamps to 4.
        m_currentIndex = Mathf.Clamp(index - 1, -1, m_bars.Count - 1);
        m_selectedIndex = -1;
        m_initialised = true;

        bool bMaxIndex = false;
		for (int i = 0; i < m_bars.Count; i++)
		{
            if (i <= m_currentIndex)
			{
                m_bars[i].SetState(BarMaterials.States.Purchased);

                if (i == (m_bars.Count - 1))
                {
                    bMaxIndex = true;
                }
            }
			else
			{
                m_bars[i].SetState(BarMaterials.States.Normal);
            }
        }

        // Adding is offered only when there is XP to spend and a segment is still unpurchased.
        EnableAddButton((xp > 0) && !bMaxIndex);
        EnableRemoveButton(false);
    }

    /// <summary>
    /// Selected segments count as not full, so only saved levels fill the bar; an empty segment
    /// list counts as full.
    /// </summary>
    public bool IsBarFull()
    {
        foreach (BarMaterials bar in m_bars)
        {
            if (bar.GetCurrentState() != BarMaterials.States.Purchased)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Looks for a Normal segment, so a bar whose free segments are all Selected reports false
    /// before saving.
    /// </summary>
    public bool CanAddMoreXP()
    {
        foreach (BarMaterials bar in m_bars)
        {
            if (bar.GetCurrentState() == BarMaterials.States.Normal)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adding 1 turns the index back into the level that Initialise expects, so the bar returns to
    /// its saved state.
    /// </summary>
    public void Reset(int xp)
	{
		Initialise(m_currentIndex + 1, xp);
	}
	
	public void EnableAddButton(bool enabled)
	{
		if(m_buttonAdd == null) return;

		if(enabled)
		{
			//If the button is not enabled then enable it.
			m_menuContainingButtons.EnableItem(m_buttonAdd);
		}
		else
		{
			//If the button is enabled then disable it.
			m_menuContainingButtons.DisableItem(m_buttonAdd);
		}
	}

	public void EnableRemoveButton(bool enabled)
	{
		if(m_buttonRemove == null) return;

		if(enabled)
		{
			//If the button is not enabled then enable it.
			m_menuContainingButtons.EnableItem(m_buttonRemove);
		}
		else
		{
			//If the button is enabled then disable it.
			m_menuContainingButtons.DisableItem(m_buttonRemove);
		}
	}

    public void SetEnabled(bool enabled)
	{
        if(m_buttonRemove != null) m_buttonRemove.SetEnabled(enabled);
        if(m_buttonAdd != null) m_buttonAdd.SetEnabled(enabled);
    }
	
	/// <summary>
	/// Nothing is removable before an add step, or while the selection sits on the last Purchased
	/// segment.
	/// </summary>
	public bool CanRemove()
	{
		if (m_selectedIndex == -1)
		{
			return false;
		}
        else if (m_selectedIndex == m_currentIndex)
		{
			return false;
		}

		return true;
	}

    void OnDestroy()
    {
        if (m_buttonAdd != null)
        {
            m_buttonAdd.m_onSelected -= HandleOnAddSelected;
        }

        if (m_buttonRemove != null)
        {
            m_buttonRemove.m_onSelected -= HandleOnRemoveSelected;
        }
    }
    
    void Awake()
    {
        if (m_buttonAdd == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Button Add", name);
        }
        else
        {
            m_buttonAdd.m_onSelected += new GameMenuItem.OnSelected(HandleOnAddSelected);
        }

        if (m_buttonRemove == null)
        {
            UtilsErrors.ThrowNullRefException(GetType().Name, "Button Remove", name);
        }
        else
        {
            m_buttonRemove.m_onSelected += new GameMenuItem.OnSelected(HandleOnRemoveSelected);
        }
    }

    void HandleOnAddSelected(GameMenuItem menuItem)
    {
        //If the bar has not been initialised.
        if (!m_initialised)
        {
            return;
        }
            
        //If the bar has not been selected.
        if (m_selectedIndex == -1)
        {
            // The first add starts from the last Purchased segment, so with m_currentIndex 2 the
            // new selection is segment 3.
            m_selectedIndex = m_currentIndex;
        }

        int index = m_selectedIndex + 1;
        if (index >= m_bars.Count)
        {
            return;
        }

        // The count and the segment state change before the listener runs; a false return from
        // it undoes them.
        PendingXPAddedToBar++;
        m_selectedIndex = index;
        m_bars[m_selectedIndex].SetState(BarMaterials.States.Selected);

        if(m_onAddEvent != null)
        {
            if (!m_onAddEvent(this))
            {
                PendingXPAddedToBar--;
                m_bars[m_selectedIndex--].SetState(BarMaterials.States.Normal);
                return;
            }
        }
    }

    void HandleOnRemoveSelected(GameMenuItem menuItem)
    {
        //If the bar has not been initialised.
        if (!m_initialised)
        {
            return;
        }
            
        //If the bar has not been selected.
        if (m_selectedIndex == -1)
        {
            return;
        }

        int index = m_selectedIndex - 1;
        // Purchased segments are never removed. With m_currentIndex 2 and the selection on 3, one
        // remove sets segment 3 to Normal and moves the selection to 2; after that, further
        // removes stop here.
        if (index < m_currentIndex)
        {
            return;
        }

        PendingXPAddedToBar--;
        m_bars[m_selectedIndex].SetState(BarMaterials.States.Normal);        
        m_selectedIndex = index;

        // Unlike the add path, the change made above stands whatever the listener returns.
        if(m_onRemoveEvent != null)
        {
            if (!m_onRemoveEvent(this))
            {
                return;
            }
        }
    }

}
