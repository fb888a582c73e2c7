using UnityEngine;
using System.Collections.Generic;

///<summary>
/// class used to store pools which belong to the same enum e.g. ExplosionType.
///</summary>
public class PoolsListManager
{
    /// <summary>
    /// m_delay is in seconds and is compared against Time.time. m_maxNoofItems is the burst length.
    /// The three lists are kept parallel by pool index.
    /// </summary>
    private float m_delay = 0.3f;
    private int m_maxNoofItems = 1;
    private List<int> m_noofItemsActivated = new List<int>();
    private List<float> m_timers = new List<float>();
    private List<PoolManager> m_pools = new List<PoolManager>();

    ///<summary>
    /// pool has a list of prefab gameobjects
    ///</summary>
    public PoolsListManager(bool canGrow, int noofItems, List<GameObject> prefabs)
    {
        // noofItems sets both each pool's initial size and the burst length that CanActivateItem
        // uses.
        m_maxNoofItems = noofItems;
        foreach(GameObject prefab in prefabs)
        {
            PoolManager newPool = new PoolManager(canGrow,noofItems,prefab);
            m_pools.Add(newPool);
            m_timers.Add(0);
            m_noofItemsActivated.Add(0);
        }
    }

    ///<summary>
    /// returns null if it failst to activate the new item.
    ///</summary>
    public PoolItem GetNewPoolItemAtIndex(int index)
    {
        if(index < 0 || index >= m_pools.Count)
            return null;

        if(m_pools[index] == null)
            return null;

        // The returned item is still inactive because nothing here calls Activate. A rejected item
        // stays in its pool, including one that was just grown.
        PoolItem item = m_pools[index].GetNewItem();

        if(CanActivateItem(index,item))
            return item;

        return null;
    }

    ///<summary>
    /// returns null if it failst to activate the new item.
    ///</summary>
    public PoolItem GetRandomNewPoolItem()
    {
        // With an empty list, Random.Range(0, 0) would give 0 and the indexing would throw.
        if(m_pools.Count == 0)
        {
            return null;
        }

        PoolItem item = null;

        if(m_pools.Count == 1)
        {
            item = m_pools[0].GetNewItem();
            if(CanActivateItem (0,item))
                return item;
            return null;
        }

        // The int overload of Random.Range excludes the maximum, so the index stays within
        // 0..Count-1.
        int randomIndex = Random.Range(0,m_pools.Count);
        item = m_pools[randomIndex].GetNewItem();

        if(CanActivateItem(randomIndex,item))
            return item;

        return null;
    }

    public void OverrideDelay(float delay)
    {
        m_delay = delay;
    }

    private bool CanActivateItem(int index, PoolItem item)
    {
        if(item == null)
            return false;

        if(index < 0 || index >= m_timers.Count)
            return false;

        // After a reset the counter is 0, so the next request passes whatever time has elapsed.
        // With a max of 3 and a delay of 0.3: request one passes at once. Requests two and three
        // each need 0.3 s since the previous pass, and three resets the counter. Request four then
        // passes at once again.
        if(m_noofItemsActivated [index] == 0)
        {
            m_noofItemsActivated[index]++;
            m_timers[index] = Time.time;
            return true;
        }

        float timeSinceSpawn = Time.time - m_timers[index];
        if(timeSinceSpawn>= m_delay)
        {
            m_noofItemsActivated[index]++;
            m_timers[index] = Time.time;

            if(m_noofItemsActivated[index] >= m_maxNoofItems)
                m_noofItemsActivated[index] = 0;

            return true;
        }
        return false;
    }
    
}

///<summary>
/// Contains list of PoolItems
///</summary>
public class PoolManager
{
    ///<summary>
    /// if false nothing will be reused when the pool is full. If true the last item in the pool is deactivated and reused.
    ///</summary>
    public bool m_deactivatePrevious = false;

    /// <summary>
    /// is the pool allowed to create more objects once it's reached the maximum number initially specified?
    /// </summary>
    private bool m_canGrow = false;

    /// <summary>
    /// prefab linked to pool
    /// </summary>
    private GameObject m_prefab = null;

    /// <summary>
    /// no of objects the pool creates  initially.
    /// </summary>
    private int m_noofObjects = 20;

    /// <summary>
    /// list of items
    /// </summary>
    private List<PoolItem> m_items = new List<PoolItem>();

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="canGrow">If set to <c>true</c> can grow.</param>
    /// <param name="prefab">Prefab.</param>
    public PoolManager(bool canGrow, GameObject prefab)
    {
        m_canGrow = canGrow;
        m_prefab = prefab;
        Initialise();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="canGrow">If set to <c>true</c> can grow.</param>
    /// <param name="noofObjects">Noof objects.</param>
    /// <param name="prefab">Prefab.</param>
    public PoolManager(bool canGrow, int noofObjects, GameObject prefab)
    {
        m_canGrow = canGrow;
        m_noofObjects = noofObjects;
        m_prefab = prefab;
        Initialise();
    }

    ///<summary>
    /// Finds an item pool that is deactived first then tries to instatiate a new item.
    /// Returns null if the pool can't active an object.
    ///</summary>
    public PoolItem GetNewItem()
    {
        if(m_prefab == null)
        {
            return null;
        }

        int otherItemIndex = -1;
        foreach(PoolItem item in m_items)
        {
            otherItemIndex++;
            if(item == null)
                continue;

            if(!item.IsActive)
            {
                return item;
            }
        }

        // if the pool can't activate any objects, instantiate one since the pool has flag to allow it
        if(m_canGrow)
        {
            return InstantiateItem();
        }

        // Growing takes priority over reuse. otherItemIndex ends at the last index, so with every
        // item active the last item in the list is deactivated and handed out. It stays -1 only
        // when the list is empty.
        if ((m_deactivatePrevious) && (otherItemIndex != -1))
        {
            m_items[otherItemIndex].Deactivate();
            return m_items[otherItemIndex];
        }

        return null;
    }

    public static GameObject ActivatePoolItem(PoolItem item, Vector3 position, Quaternion rotation)
    {
        if (item == null)
        {
            return null;
        }

        GameObject returnGameObject = item.Activate(position, rotation);

        if (returnGameObject == null)
        {
            return null;
        }

        DeativatePoolItemAfterTime deativateItemAfterTime = returnGameObject.GetComponent<DeativatePoolItemAfterTime>();

        // Without the component the item stays active until something else deactivates it, so a
        // pool that can't grow can run out.
        if (deativateItemAfterTime == null)
        {
            Debug.LogWarning("PoolManager failed to find DeativatePoolItemAfterTime component on " + returnGameObject.name);
        }
        else
        {
            deativateItemAfterTime.SetDelay(item);
        }

        return returnGameObject;

    }

    ///<summary>
    /// create number of objects when pool is created. 
    ///</summary>
    private void Initialise()
    {
        // A null prefab leaves the pool empty, and GetNewItem then always returns null. A count of
        // zero or less creates nothing up front.
        if(m_prefab == null)
        {
            return;
        }

        // instantiate a bunch of objects initially
        for(int i=0;i<m_noofObjects;i++)
        {
            InstantiateItem();
        }
    }

    ///<summary>
    /// create an item and add it to the pool. 
    ///</summary>
    private PoolItem InstantiateItem()
    {
        if(m_prefab == null)
        {
            return null;
        }

        GameObject newGameObject = (GameObject)GameObject.Instantiate(m_prefab);
        PoolItem pooledObject = new PoolItem(newGameObject);
        m_items.Add(pooledObject);
        return pooledObject;
    }
}
