/*
 * Looks up the layer indices of six named layers once, in the static constructor, and builds a
 * one-bit mask for each plus a combined mask. Callers compare raw indices such as GameObject.layer
 * against fields like m_enemy, and pass the masks (directly or through a LayerType looked up in
 * the map) to line casts.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CollisionLayer
{
	public static readonly int m_enemy;
	public static readonly int m_player;
	public static readonly int m_door;
	public static readonly int m_wall;
	public static readonly int m_destructible;
	public static readonly int m_civilian;

    /// <summary>
    /// Each mask has one bit set: if "wall" is layer 9, m_wallLayer is 1 &lt;&lt; 9 = 512.
    /// NameToLayer gives -1 for an undefined name, and 1 &lt;&lt; -1 in C# shifts by 31.
    /// </summary>
    public static readonly int m_enemyLayer;
    public static readonly int m_playerLayer;
    public static readonly int m_doorLayer;
    public static readonly int m_wallLayer;
    public static readonly int m_destructibleLayer;
    public static readonly int m_civilianLayer;
	public static readonly int m_all;


	/// <summary>
	/// Each of the seven LayerType values is added exactly once, so lookups in HasCollision find an
	/// entry. A value added to the enum needs a matching Add, or the lookup throws.
	/// </summary>
	private static Dictionary<LayerType, int> m_layerMap = new Dictionary<LayerType, int>();
	
	static CollisionLayer()
	{
		m_enemy = LayerMask.NameToLayer("enemy");
		m_player = LayerMask.NameToLayer("player");
		m_door = LayerMask.NameToLayer("door");
		m_wall = LayerMask.NameToLayer("wall");
		m_destructible = LayerMask.NameToLayer("destructible");
		m_civilian = LayerMask.NameToLayer("civilian");

		m_enemyLayer = 1 << m_enemy;
        m_playerLayer = 1 << m_player;
        m_doorLayer = 1 << m_door;
		m_wallLayer = 1 << m_wall;
		m_destructibleLayer = 1 << m_destructible;
		m_civilianLayer = 1 << m_civilian;

        m_all = m_enemyLayer | m_playerLayer | m_doorLayer | m_wallLayer | m_destructibleLayer | m_civilianLayer;

		m_layerMap.Add(LayerType.Player, m_playerLayer);
		m_layerMap.Add(LayerType.Enemy, m_enemyLayer);
		m_layerMap.Add(LayerType.Wall, m_wallLayer);
		m_layerMap.Add(LayerType.Destructible, m_destructibleLayer);
		m_layerMap.Add(LayerType.Door, m_doorLayer);
		m_layerMap.Add(LayerType.All, m_all);
		m_layerMap.Add(LayerType.Civilian, m_civilianLayer);
	}

	public static bool IsTargetLayer(int layer)
	{
		if(layer == m_player)
		{
			return true;
		}
		
		if(layer == m_enemy)
		{
			return true;
		}
		
		if(layer == m_destructible)
		{
			return true;
		}
		
		if(layer == m_civilian)
		{
			return true;
		}
		
		if(layer == m_wall)
		{
			return true;
		}
		
		if(layer == m_door)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Linecast takes two points, so direction is used as the end point of the segment. The hit
	/// details are discarded.
	/// </summary>
	public static bool HasCollision(LayerType layer, Vector3 from, Vector3 direction)
	{
		RaycastHit hit;
		return Physics.Linecast(from, direction, out hit, m_layerMap[layer]);
	}
	
	/// <summary>
	/// Returns true at the first layer whose mask the segment hits; an empty list gives false.
	/// </summary>
	public static bool HasCollision(List<LayerType> layers, Vector3 from, Vector3 direction)
	{
		RaycastHit hit;

		foreach(LayerType layer in layers)
		{
			if(Physics.Linecast(from, direction, out hit, m_layerMap[layer]))
			{
				return true;
			}
		}

		return false;
	}

	public enum LayerType
    {
		Enemy,
		Player,
		Door,
		Wall,
		Destructible,
		All,
		Civilian
	}
}
