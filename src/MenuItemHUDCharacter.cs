/*
 * Drives the HUD panel for one character, mirroring its selection, health, ammo, current weapon,
 * survivor pack and under-fire state. InitialisePlayerInfo binds the panel to a PlayerManager and
 * a PlayerWithGun by subscribing to manager events and named player delegates. Those callbacks
 * then swap background materials, scale the health bar, toggle weapon icons and spawn pooled
 * effects parented under HUD elements. Start caches the health bar's full-health width, hides the
 * walkie-talkie and survivor pack, and leaves the item disabled. The m_canShowEffect flag keeps
 * the weapon-swap pop effect from playing on setup and death swaps.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuItemHUDCharacter : GameMenuItem
{
	public enum Options
	{
		SelectCharacter,
		ToggleSelectCharacter,
		UnselectCharacter
	}

	public Options m_option;

	public TextMesh m_ammoText;

	public Transform m_healthBar;

	public MeshRenderer m_weaponPistol;

	public MeshRenderer m_weaponRifle;

	public MeshRenderer m_weaponGrenadeLauncher;

	public MeshRenderer m_weaponShotgun;

	public MeshRenderer m_weaponUzi;

	public MeshRenderer m_background;

	public Material m_backgroundEnabled;

	public Material m_backgroundDisabled;

	public Material m_backgroundDead;

	public GameObject m_walkieTalkie;

	public GameObject m_survivorPackItem;

	public ScaleUpDown m_textScale;

	public ScaleUpDown m_weaponScale;

	public Enums.CharacterID m_characterID;

	private PlayerManager m_playerManager;

	/// <summary>
	/// Gates the scale-up and effect in OnWeaponSwap; OnWeaponSwap sets it back to true after every
	/// non-null call.
	/// </summary>
	private bool m_canShowEffect = true;

	/// <summary>
	/// Selection state captured at setup, reapplied by Reset on level restart.
	/// </summary>
	private Enums.CharacterHUDStates m_initialState;

	/// <summary>
	/// Filled lazily on the first non-null OnWeaponSwap call, so the serialized renderers only need
	/// to be assigned by then.
	/// </summary>
	private Dictionary<Enums.WeaponTypes, MeshRenderer> m_weaponRenderers = new Dictionary<Enums.WeaponTypes, MeshRenderer>();

	/// <summary>
	/// Health bar x scale at full health, used as the reference width in OnCharacterHealthChanged.
	/// </summary>
	private float m_initialHealthBarScale;

	private ScaleUpDown m_survivorPlaneScale;

	/// <summary>
	/// Does nothing for a dead character; otherwise updates the manager's selection and switches
	/// the background between the enabled and disabled materials.
	/// </summary>
	public void SelectCharacter(bool select)
	{
		if (m_characterID == Enums.CharacterID.None)
		{
			Debug.LogError(string.Format("{0} - Failed to Select Character HUD command as no character ID has been set up.", base.name));
		}
		else if (!m_playerManager.IsCharacterDead(m_characterID))
		{
			if (select)
			{
				m_playerManager.SelectCharacter(m_characterID);
				SetMaterias(Enums.CharacterHUDStates.Enabled);
			}
			else
			{
				m_playerManager.UnSelectCharacter(m_characterID);
				SetMaterias(Enums.CharacterHUDStates.Disabled);
			}
		}
	}

	public void Enable()
	{
		SetEnabled(true);
	}

	public void Disable()
	{
		SetEnabled(false);
	}

	/// <summary>
	/// Returns without binding if either argument is null, which leaves the panel with no manager
	/// and no character.
	/// </summary>
	public void InitialisePlayerInfo(PlayerManager manager, PlayerWithGun player)
	{
		if (manager == null || player == null)
		{
			return;
		}
		m_playerManager = manager;
		m_characterID = player.ID;
		m_playerManager.m_onLevelRestart += Reset;
		m_playerManager.m_onNewCharacterSelected += OnCharacterSelected;
		player.AddDelegate("OnDeath", OnCharacterDeath);
		player.AddDelegate("OnHealthChanged", OnCharacterHealthChanged);
		player.AddDelegate("OnWeaponSwap", OnWeaponSwap);
		player.AddDelegate("OnAmmoPickup", OnAmmoPickUp);
		player.AddDelegate("OnPlayerUnderFire", OnUnderFire);
		player.AddDelegate("OnInventoryItemChanged", OnInventoryItemChanged);
		player.AddDelegate("OnRevived", OnRevived);
		player.SetDelegateOnAmmo(OnWeaponFired);
		if (player.IsSelected)
		{
			m_initialState = Enums.CharacterHUDStates.Enabled;
		}
		else
		{
			m_initialState = Enums.CharacterHUDStates.Disabled;
		}
		SetMaterias(m_initialState);
		// Fills the ammo text from the manager's current state; the parameter is ignored.
		OnWeaponFired(null);
		// Keeps the first weapon icon from popping; OnWeaponSwap re-arms the flag when it
		// finishes.
		m_canShowEffect = false;
		OnWeaponSwap(player.GetCurrentWeaponType());
	}

	/// <summary>
	/// Empty override, so the base menu select does nothing here; selection goes through
	/// SelectCharacter and ToggleSelectCharacter instead.
	/// </summary>
	protected override void Select()
	{
	}

	private void OnDestroy()
	{
		if (m_playerManager != null)
		{
			m_playerManager.m_onLevelRestart -= Reset;
			m_playerManager.m_onNewCharacterSelected -= OnCharacterSelected;
		}
		CallOnDestroy();
	}

	private void Start()
	{
		if (m_healthBar != null)
		{
			m_initialHealthBarScale = m_healthBar.localScale.x;
		}
		if (m_textScale == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Text Scale", base.name);
		}
		if (m_weaponScale == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Weapon Scale", base.name);
		}
		if (m_walkieTalkie == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "WalkieTalkie GameObject", base.name);
		}
		else
		{
			HideWalkieTalkie();
		}
		if (m_survivorPackItem == null)
		{
			UtilsErrors.ThrowNullRefException(GetType().Name, "Survivor pack item", base.name);
		}
		else
		{
			m_survivorPackItem.SetActive(false);
			m_survivorPlaneScale = m_survivorPackItem.GetComponent<ScaleUpDown>();
		}
		// Runs the base initialisation, then disables the item until Enable is called.
		InitialiseOnAwake();
		Initialise();
		SetEnabled(false);
	}

	private void OnRevived(object parameter)
	{
		// The parameter must be a PlayerWithGun; revivals of other characters are ignored.
		PlayerWithGun playerWithGun = (PlayerWithGun)parameter;
		if (playerWithGun == null || playerWithGun.ID != m_characterID)
		{
			return;
		}
		SelectCharacter(playerWithGun.IsSelected);
		// Forces the disabled background after SelectCharacter, even when the character is
		// selected.
		SetMaterias(Enums.CharacterHUDStates.Disabled);
		m_canShowEffect = true;
		OnWeaponSwap(playerWithGun.GetCurrentWeaponType());
		SetEnabled(false);
		// Passing false rescales the bar to the revived health without spawning an effect.
		OnCharacterHealthChanged(false);
	}

	private void OnCharacterDeath(object parameter)
	{
		// Unboxes through int, so the parameter must be a boxed CharacterID that matches this
		// panel.
		if (parameter == null || !(parameter is Enums.CharacterID) || (Enums.CharacterID)(int)parameter != m_characterID)
		{
			return;
		}
		SelectCharacter(false);
		SetMaterias(Enums.CharacterHUDStates.Dead);
		m_canShowEffect = false;
		// None matches no key, so every weapon icon is hidden and the ammo text is deactivated,
		// with no pop effect.
		OnWeaponSwap(Enums.WeaponTypes.None);
		SetEnabled(false);
		if (m_survivorPackItem != null)
		{
			m_survivorPackItem.SetActive(false);
		}
	}

	private void OnWeaponFired(object parameter)
	{
		UpdateText();
	}

	private void UpdateText()
	{
		if (!(m_playerManager == null) && !(m_ammoText == null))
		{
			m_ammoText.text = LocalisationManager.GetText(m_playerManager.GetCharacterAmmoString(m_characterID));
		}
	}

	private void OnCharacterHealthChanged(object parameter)
	{
		if (!(m_playerManager == null) && !(m_healthBar == null))
		{
			// True means the change should spawn an effect on the bar.
			bool flag = (bool)parameter;
			float characterHealth = m_playerManager.GetCharacterHealth(m_characterID);
			float characterInitialHealth = m_playerManager.GetCharacterInitialHealth(m_characterID);
			Vector3 localScale = m_healthBar.transform.localScale;
			// Width scales linearly with health, e.g. 50 of 100 health with a full width of 2
			// gives 1.
			localScale.x = characterHealth * m_initialHealthBarScale / characterInitialHealth;
			m_healthBar.transform.localScale = localScale;
			if (flag)
			{
				SpawnEffect(base.transform.position, base.transform.rotation, m_healthBar.gameObject);
			}
		}
	}

	private void ToggleSelectCharacter()
	{
		// Inverts the manager's current selection for this character.
		bool select = !m_playerManager.IsCharacterSelected(m_characterID);
		SelectCharacter(select);
	}

	private static void SetMaterial(MeshRenderer meshRenderer, Material material)
	{
		if (!(meshRenderer == null) && !(material == null))
		{
			meshRenderer.material = material;
		}
	}

	private void SetMaterias(Enums.CharacterHUDStates state)
	{
		switch (state)
		{
		case Enums.CharacterHUDStates.Enabled:
			SetMaterial(m_background, m_backgroundEnabled);
			if (m_healthBar != null)
			{
				// Only the enabled state recolours the health bar; the other states leave its
				// colour as it is.
				m_healthBar.GetComponent<Renderer>().material.color = Color.black;
			}
			break;
		case Enums.CharacterHUDStates.Disabled:
			SetMaterial(m_background, m_backgroundDisabled);
			break;
		case Enums.CharacterHUDStates.Dead:
			SetMaterial(m_background, m_backgroundDead);
			break;
		default:
			// Any state other than the three handled ones is reported as an error.
			UtilsErrors.ThrowError(GetType().Name, string.Format("Unknown State {0}", state), base.name);
			break;
		}
	}

	/// <summary>
	/// Restores the setup selection both on screen and in the manager.
	/// </summary>
	private void Reset()
	{
		SetMaterias(m_initialState);
		if (m_initialState == Enums.CharacterHUDStates.Enabled)
		{
			m_playerManager.SelectCharacter(m_characterID);
		}
		else
		{
			m_playerManager.UnSelectCharacter(m_characterID);
		}
	}

	private void OnCharacterSelected(Enums.CharacterID ID, bool selected)
	{
		// The manager broadcasts to every panel, so only the matching ID reacts.
		if (m_characterID == ID)
		{
			if (selected)
			{
				SetMaterias(Enums.CharacterHUDStates.Enabled);
			}
			else
			{
				SetMaterias(Enums.CharacterHUDStates.Disabled);
			}
		}
	}

	private void OnAmmoPickUp(object parameter)
	{
		UpdateText();
		if (m_textScale != null)
		{
			m_textScale.TriggerScaleUp();
			SpawnEffect(base.transform.position, base.transform.rotation, m_textScale.gameObject);
		}
	}

	private void SpawnEffect(Vector3 position, Quaternion rotation, GameObject parent)
	{
		// Every effect on this panel, whether for ammo, health, weapon or pack, draws from the
		// HudAmmoPickup category.
		PoolItem randomGameplayEffectPoolItem = UtilsEffects.GetRandomGameplayEffectPoolItem(GameplayEffectsAsset.Category.HudAmmoPickup);
		GameObject gameObject = PoolManager.ActivatePoolItem(randomGameplayEffectPoolItem, position, rotation);
		if (gameObject != null)
		{
			// Moves the effect onto the 3D GUI layer so it renders with the HUD.
			gameObject.layer = LayerMask.NameToLayer("3D GUI");
			if (parent != null)
			{
				gameObject.gameObject.transform.parent = parent.transform;
				// Zeroing the local position after reparenting centres the effect on the target
				// element.
				gameObject.transform.localPosition = Vector3.zero;
			}
		}
	}

	private void OnUnderFire(object parameter)
	{
		if (parameter != null)
		{
			// The parameter is the number of seconds to keep the walkie-talkie visible.
			float time = (float)parameter;
			ShowWalkieTalkie();
			// Each call schedules its own hide, so overlapping calls hide it at the earliest
			// scheduled time.
			Invoke("HideWalkieTalkie", time);
		}
	}

	private void OnInventoryItemChanged(object parameter)
	{
		if (!(m_survivorPackItem == null) && parameter != null)
		{
			InventoryItem inventoryItem = (InventoryItem)parameter;
			if (inventoryItem != null && inventoryItem.m_type == Enums.InventoryItemType.SurvivorPack)
			{
				// The pack icon is shown only while at least one pack is held; the effect spawns
				// on both gain and loss.
				bool flag = inventoryItem.m_quantity > 0;
				SpawnEffect(base.transform.position, base.transform.rotation, m_survivorPackItem);
				m_survivorPackItem.SetActive(flag);
				if (flag && m_survivorPlaneScale != null)
				{
					m_survivorPlaneScale.TriggerScaleUp();
				}
			}
		}
	}

	private void OnWeaponSwap(object parameter)
	{
		// A null swap only re-arms the effect flag and leaves the icons unchanged.
		if (parameter == null)
		{
			m_canShowEffect = true;
			return;
		}
		if (m_weaponRenderers.Count == 0)
		{
			m_weaponRenderers.Add(Enums.WeaponTypes.AssaultRifle, m_weaponRifle);
			m_weaponRenderers.Add(Enums.WeaponTypes.Pistol, m_weaponPistol);
			m_weaponRenderers.Add(Enums.WeaponTypes.Shotgun, m_weaponShotgun);
			m_weaponRenderers.Add(Enums.WeaponTypes.Uzi, m_weaponUzi);
			m_weaponRenderers.Add(Enums.WeaponTypes.GrenadeLauncher, m_weaponGrenadeLauncher);
		}
		Enums.WeaponTypes weapon = (Enums.WeaponTypes)parameter;
		foreach (Enums.WeaponTypes key in m_weaponRenderers.Keys)
		{
			// Enables only the renderer whose key matches the weapon and disables the rest.
			m_weaponRenderers[key].enabled = (key == weapon);
		}
		if (m_canShowEffect && m_weaponScale != null)
		{
			m_weaponScale.TriggerScaleUp();
			SpawnEffect(base.transform.position, base.transform.rotation, m_weaponScale.gameObject);
		}
		m_canShowEffect = true;
		if (m_ammoText != null)
		{
			// Ammo text stays visible for any real weapon and is hidden when the weapon is None.
			m_ammoText.gameObject.SetActive(weapon != Enums.WeaponTypes.None);
		}
	}

	private void HideWalkieTalkie()
	{
		if (!(m_walkieTalkie == null))
		{
			m_walkieTalkie.SetActive(false);
		}
	}

	private void ShowWalkieTalkie()
	{
		if (!(m_walkieTalkie == null))
		{
			m_walkieTalkie.SetActive(true);
		}
	}
}
