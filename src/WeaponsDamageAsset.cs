/*
 * Holds the damage settings for each weapon and the shared shooting-effect pool, with a lookup
 * from weapon type to its WeaponDamage. The lookup is not serialized: the constructor builds its
 * keys, and OnEnable re-points the five firearm entries at the deserialized fields. Initialise,
 * InitialisePools and ClearPools each walk the lookup, skip null entries and then handle the melee
 * settings separately. InitialisePools must run before GetNewCommonShootingEffectItem can return
 * items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WeaponsDamageAsset : ScriptableObject
{
	public GameObject m_commonShootingEffect;
	private PoolManager m_commonEffectPool;

	[NonSerialized]
	public Dictionary<Enums.WeaponTypes, WeaponDamage> m_weaponsDamage = new Dictionary<Enums.WeaponTypes, WeaponDamage>();
	public MeleeDamageInfo m_meleeDamage = new MeleeDamageInfo();
	public GameObject m_healthPackPickup;
	public GameObject m_survivorPackPickup;
	public WeaponDamage m_pistolDamage = new WeaponDamage();
	public WeaponDamage m_shotgunDamage = new WeaponDamage();
	public WeaponDamage m_uziDamage = new WeaponDamage();
	public WeaponDamage m_assaultRifleDamage = new WeaponDamage();
	public WeaponDamage m_grenadeLauncherDamage = new WeaponDamage();
	private int m_maxNoofPoolItems = 5;
	public WeaponsDamageAsset()
	{
		this.m_weaponsDamage.Add(Enums.WeaponTypes.Pistol, this.m_pistolDamage);
		this.m_weaponsDamage.Add(Enums.WeaponTypes.Shotgun, this.m_shotgunDamage);
		this.m_weaponsDamage.Add(Enums.WeaponTypes.Uzi, this.m_uziDamage);
		this.m_weaponsDamage.Add(Enums.WeaponTypes.AssaultRifle, this.m_assaultRifleDamage);
		this.m_weaponsDamage.Add(Enums.WeaponTypes.GrenadeLauncher, this.m_grenadeLauncherDamage);
		// None and Melee are present as keys with null values, so lookups find them but
		// GetDamageForWeapon treats them as invalid.
		this.m_weaponsDamage.Add(Enums.WeaponTypes.None, null);
		this.m_weaponsDamage.Add(Enums.WeaponTypes.Melee, null);
	}
	private void OnEnable()
	{
		// The damage settings are deserialized after the constructor, so point the lookup at the loaded ones.
		this.m_weaponsDamage[Enums.WeaponTypes.Pistol] = this.m_pistolDamage;
		this.m_weaponsDamage[Enums.WeaponTypes.Shotgun] = this.m_shotgunDamage;
		this.m_weaponsDamage[Enums.WeaponTypes.Uzi] = this.m_uziDamage;
		this.m_weaponsDamage[Enums.WeaponTypes.AssaultRifle] = this.m_assaultRifleDamage;
		this.m_weaponsDamage[Enums.WeaponTypes.GrenadeLauncher] = this.m_grenadeLauncherDamage;
	}
	public void Initialise()
	{
		// The keys are copied into an array and null entries are skipped. Melee settings live in
		// m_meleeDamage, not in the lookup.
		Enums.WeaponTypes[] weaponTypes = new Enums.WeaponTypes[this.m_weaponsDamage.Keys.Count];
		this.m_weaponsDamage.Keys.CopyTo(weaponTypes, 0);
		for (int i = 0; i < weaponTypes.Length; i++)
		{
			Enums.WeaponTypes key = weaponTypes[i];
			if (this.m_weaponsDamage[key] != null)
			{
				this.m_weaponsDamage[key].Initialise();
			}
		}
		this.m_meleeDamage.Initialise();
	}
	public void InitialisePools()
	{
		Enums.WeaponTypes[] weaponTypes = new Enums.WeaponTypes[this.m_weaponsDamage.Keys.Count];
		this.m_weaponsDamage.Keys.CopyTo(weaponTypes, 0);
		for (int i = 0; i < weaponTypes.Length; i++)
		{
			Enums.WeaponTypes key = weaponTypes[i];
			if (this.m_weaponsDamage[key] != null)
			{
				this.m_weaponsDamage[key].InitialisePools();
			}
		}
		// The common pool is created only once, and only if a prefab is assigned;
		// m_maxNoofPoolItems (5) is passed to PoolManager.
		if (this.m_commonEffectPool == null && this.m_commonShootingEffect != null)
		{
			this.m_commonEffectPool = new PoolManager(false, this.m_maxNoofPoolItems, this.m_commonShootingEffect);
		}
		this.m_meleeDamage.InitialisePools();
	}
	public void ClearPools()
	{
		Enums.WeaponTypes[] weaponTypes = new Enums.WeaponTypes[this.m_weaponsDamage.Keys.Count];
		this.m_weaponsDamage.Keys.CopyTo(weaponTypes, 0);
		for (int i = 0; i < weaponTypes.Length; i++)
		{
			Enums.WeaponTypes key = weaponTypes[i];
			if (this.m_weaponsDamage[key] != null)
			{
				this.m_weaponsDamage[key].ClearPools();
			}
		}
		// Dropping the reference lets the next InitialisePools call build a fresh pool.
		this.m_commonEffectPool = null;
		this.m_meleeDamage.ClearPools();
	}
	public PoolItem GetNewCommonShootingEffectItem()
	{
		// The pool is null before InitialisePools, after ClearPools, or when no prefab is set; in
		// each case this returns null.
		if (this.m_commonEffectPool == null)
		{
			return null;
		}
		return this.m_commonEffectPool.GetNewItem();
	}
	public WeaponDamage GetDamageForWeapon(Enums.WeaponTypes weaponType)
	{
		// A missing key and a null entry both log an error and return null; Melee, for example,
		// falls into the second case.
		if (!this.m_weaponsDamage.ContainsKey(weaponType))
		{
			Debug.LogError("WeaponsDamageAsset doesn't contain information for weapon type " + weaponType);
			return null;
		}
		if (this.m_weaponsDamage[weaponType] == null)
		{
			Debug.LogError("WeaponsDamageAsset has invalid information for weapon type " + weaponType);
			return null;
		}
		return this.m_weaponsDamage[weaponType];
	}
}
