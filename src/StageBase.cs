/*
 * A Unity base component for one stage of an objective sequence: it holds the objective text and
 * HUD item, runs the ActionBase components found on a setup object and on a completion object, and
 * reports completion through an event carrying its index. Public setup and activation calls
 * forward to virtual hooks for subclasses, which call the protected helpers themselves.
 */
using System;
using UnityEngine;

public class StageBase : MonoBehaviour
{
	public delegate void OnCompleted(int index);

	public string m_objectiveText;

	public Objective_HUD_Item m_hudItem;

	public GameObject m_setupActions;

	public GameObject m_stageCompletedActions;

	public bool m_isSubStage;

	protected bool m_completed;

	/// <summary>
	/// Stays -1 until Index is assigned, and this is the value the completion event passes.
	/// </summary>
	protected int m_index = -1;

	public event OnCompleted m_onCompleted;

	public int Index
	{
		get
		{
			return m_index;
		}
		set
		{
			m_index = value;
		}
	}

	public void SetupStage()
	{
		TriggerStageSetup();
	}

	public void SetStageActive(bool active)
	{
		ActivateStage(active);
	}

	/// <summary>
	/// Sub-stages skip these checks; other stages raise an exception if the HUD item is missing or
	/// the text is empty.
	/// </summary>
	protected void InitialiseOnAwake()
	{
		if (m_isSubStage)
		{
			return;
		}
		if (m_hudItem == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Objective HUD item", base.name);
		}
		if (string.IsNullOrEmpty(m_objectiveText))
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Objective Text", base.name);
		}
	}

	protected void SetHudActive()
	{
		if (!(m_hudItem == null) && !string.IsNullOrEmpty(m_objectiveText))
		{
			m_hudItem.SetTicked(ticked: false);
			m_hudItem.SetObjectiveText(m_objectiveText);
			m_hudItem.gameObject.SetActive(value: true);
		}
	}

	protected virtual void ActivateStage(bool active)
	{
	}

	protected void TriggerCompleted()
	{
		// The flag limits the tick, voice line, actions and event to the first call.
		if (!m_completed)
		{
			if (m_hudItem != null)
			{
				m_hudItem.SetTicked(ticked: true);
			}
			GameInput.SendMessage(Enums.InputMessageID.PlayVO, Enums.VO_Pool.objective_complete);
			m_completed = true;
			RunActions(m_stageCompletedActions);
			if (this.m_onCompleted != null)
			{
				this.m_onCompleted(Index);
			}
		}
	}

	protected virtual void TriggerStageSetup()
	{
		RunActions(m_setupActions);
	}

	/// <summary>
	/// A null object does nothing; otherwise each non-null ActionBase on it executes, in the order
	/// GetComponents returns them.
	/// </summary>
	protected static void RunActions(GameObject actionsObject)
	{
		if (!(actionsObject == null))
		{
			ActionBase[] components = actionsObject.GetComponents<ActionBase>();
			if (components != null && components.Length != 0)
			{
				ActionBase[] array = components;
				foreach (ActionBase actionBase in array)
				{
					if (!(actionBase == null))
					{
						actionBase.Execute();
					}
				}
			}
		}
	}
}
