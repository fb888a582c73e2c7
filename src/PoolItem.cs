/*
 * PoolItem wraps one GameObject whose active state is mirrored in m_enabled. It starts inactive,
 * and Activate moves it and then turns it on. With a null object, Activate returns null and
 * IsActive stays false. DeativatePoolItemAfterTime calls Deactivate on a PoolItem after a delay,
 * and disabling that component cancels the pending call.
 */
using UnityEngine;

public class DeativatePoolItemAfterTime : MonoBehaviour
{
	private PoolItem m_item;
	public float m_delay = 1.0f;

	public void SetDelay(PoolItem item)
	{
		SetDelay(m_delay, item);
	}

	public void SetDelay(float delay, PoolItem item)
	{
		m_item = item;
		if (m_item == null)
			return;
		
		// Invoke finds the method by its name string, so renaming DeactivateItem silently stops
		// the timer.
		Invoke("DeactivateItem", delay);
	}

	void OnDisable()
	{
		CancelInvoke();
	}

	void DeactivateItem()
	{
		if (m_item == null)
			return;
		
		m_item.Deactivate();
	}
}

public class PoolItem
{
	private bool m_enabled = false;
	private GameObject m_prefab = null;
	
	public GameObject Item
	{
		get
		{
			return(m_prefab);
		}
	}

	public bool IsActive
	{
		get
		{
			return(m_enabled);
		}
	}
	
	public PoolItem(GameObject prefabItem)
	{
		m_prefab = prefabItem;
		SetActive(false);
	}
	
	public GameObject Activate(Vector3 position, Quaternion rotation)
	{
		if (m_prefab == null)
			return(null);
		
		m_prefab.transform.position = position;
		m_prefab.transform.rotation = rotation;
		SetActive(true);
		return(m_prefab);
	}

	public void Deactivate()
	{
		SetActive(false);
	}
		
	public void SetActive(bool active)
	{
		if (m_prefab == null)
			return;

		m_enabled = active;
		m_prefab.SetActive(active);
	}
}
