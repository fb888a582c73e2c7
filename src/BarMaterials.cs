/*
 * Shows one bar segment's state by swapping its renderer's material. Awake maps each state to an
 * inspector material, and SetState applies the mapped material and records the state.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarMaterials : MonoBehaviour
{
	public Material m_normal;
	public Material m_purchased;
	public Material m_selected;

    private States m_currentState = States.Normal;
    public States GetCurrentState() { return m_currentState; }
	
	private MeshRenderer m_renderer;

    public enum States
	{
		Normal,
		Purchased,
		Selected
	}
	
	private Dictionary<States, Material> m_mapping = new Dictionary<States, Material>();
	
	/// <summary>
	/// Does nothing if the renderer or the mapped material is missing, so the recorded state
	/// changes only together with the material. Before Awake fills the map, the indexer throws
	/// KeyNotFoundException.
	/// </summary>
	public void SetState(States newState)
	{	
		if(m_renderer == null)
		{
			return;
		}

		if(m_mapping[newState] == null)
		{
			return;
		}
		
		m_renderer.material = m_mapping[newState];
		
		m_currentState = newState;
	}

	void Awake()
	{
		m_renderer = GetComponent<MeshRenderer>();
		if(m_renderer == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Renderer", name);
		}

		m_mapping.Add(States.Normal, m_normal);
		m_mapping.Add(States.Purchased, m_purchased);
		m_mapping.Add(States.Selected, m_selected);

		foreach(States typeKey in m_mapping.Keys)
		{
			if(m_mapping[typeKey] == null)
			{
				UtilsErrors.ThrowNullRefException(GetType().Name, "Invalid material for state " + typeKey.ToString(), name);
			}
		}
	}
}
