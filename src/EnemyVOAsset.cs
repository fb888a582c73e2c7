/*
 * Enemy voice asset that holds one EnemyVOInfo per enemy type. GetRandomClip chooses that entry by
 * enemy type and asks it for a random clip in the voice category. Fourteen fields are each reached
 * by exactly one case, grouped into base villains, coloured-top variants and bosses.
 */
using UnityEngine;

public class EnemyVOAsset : ScriptableObject, IAudioContainer
{
	public EnemyVOInfo m_vilanFatVO = new EnemyVOInfo();
	public EnemyVOInfo m_vilanThinVO = new EnemyVOInfo();
	public EnemyVOInfo m_vilanShortVO = new EnemyVOInfo();
	public EnemyVOInfo m_vilanArmouredVO = new EnemyVOInfo();
	public EnemyVOInfo m_vilanSuitVO = new EnemyVOInfo();
	public EnemyVOInfo m_vilanSuitHatVO = new EnemyVOInfo();
    public EnemyVOInfo m_vilanTankTopVO = new EnemyVOInfo();
	
	public EnemyVOInfo m_vilanFatBlackTopVO = new EnemyVOInfo();
	public EnemyVOInfo m_vilanFatGreenTopVO = new EnemyVOInfo();
	public EnemyVOInfo m_vilanThinBlackTopVO = new EnemyVOInfo();
	public EnemyVOInfo m_vilanThinPurpleTopVO = new EnemyVOInfo();
	
	public EnemyVOInfo m_bossHawaiianMoVO = new EnemyVOInfo();
	public EnemyVOInfo m_bossHawaiianBobVO = new EnemyVOInfo();
	public EnemyVOInfo m_bossAlfonsoVO = new EnemyVOInfo();

	public void Initialise()
    {}
	
    public UtilsAudio.AssetTypes AudioAssetType
    {
		get { return UtilsAudio.AssetTypes.EnemyVO; }
	}
	
	/// <summary>
	/// This integer-only overload returns null, so enemy voice lines must be requested with the
	/// typed overload that also takes the enemy type.
	/// </summary>
	public AudioClip GetRandomClip(int category)
	{
		return null;
	}
	
	/// <summary>
	/// Lookup is two-stage: the enemy type selects the EnemyVOInfo, and that object maps the
	/// category to a list and picks at random. Adding an enemy type needs both a field and a case
	/// here, or the request reaches the error below.
	/// </summary>
	public AudioClip GetRandomClip(Enums.TypeEnemyVO category, Enums.EnemyTypes enemyType)
	{		
		switch (enemyType)
		{
			case Enums.EnemyTypes.Boss_Alfonso:
				return m_bossAlfonsoVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Boss_HawaiianBob:
				return m_bossHawaiianBobVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Boss_HawaiianMo:
				return m_bossHawaiianMoVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Vilan_Armoured:
				return m_vilanArmouredVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Vilan_Fat:
				return m_vilanFatVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Vilan_Short:
				return m_vilanShortVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Vilan_Suit_Hat:
				return m_vilanSuitHatVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Vilan_TankTop:
				return m_vilanTankTopVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Vilan_Suit:
				return m_vilanSuitVO.GetRandomClip(category);
				
			case Enums.EnemyTypes.Vilan_Thin:
				return m_vilanThinVO.GetRandomClip(category);
			
			case Enums.EnemyTypes.Vilan_Fat_BlackTop:
				return m_vilanFatBlackTopVO.GetRandomClip(category);
			
			case Enums.EnemyTypes.Vilan_Fat_GreenTop:
				 return m_vilanFatGreenTopVO.GetRandomClip(category);
			
			case Enums.EnemyTypes.Vilan_Thin_BlackTop:
				return m_vilanThinBlackTopVO.GetRandomClip(category);
			
			case Enums.EnemyTypes.Vilan_Thin_PurpleTop:
				return m_vilanThinPurpleTopVO.GetRandomClip(category);
		}
		
		// Reached for any enemy type with no case. The type is logged and null is returned, so
		// callers must handle a missing clip.
		Debug.LogError(this.GetType().Name + " - Error retrieving enemy VO. Invalid Enemy Type: " + enemyType);
		return null;
	}
}
