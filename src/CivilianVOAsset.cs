/*
 * Civilian voice asset that holds one CivilianVOInfo per civilian type. GetRandomClip picks the
 * entry for the civilian, and that entry then picks a random clip for the voice category.
 */
using UnityEngine;

public class CivilianVOAsset : ScriptableObject, IAudioContainer
{
	public CivilianVOInfo m_chef = new CivilianVOInfo();
	public CivilianVOInfo m_chiefMahoney = new CivilianVOInfo();
	public CivilianVOInfo m_maxThrace = new CivilianVOInfo();
	public CivilianVOInfo m_johnnyHarris = new CivilianVOInfo();
	public CivilianVOInfo m_Cop1 = new CivilianVOInfo();
	public CivilianVOInfo m_Cop2 = new CivilianVOInfo();
	public CivilianVOInfo m_GreenTop = new CivilianVOInfo();
	public CivilianVOInfo m_RedTop = new CivilianVOInfo();

    public void Initialise()
    {}
	
    public UtilsAudio.AssetTypes AudioAssetType
    {
		get { return UtilsAudio.AssetTypes.CivilianVO; }
	}
	
	/// <summary>
	/// This integer-only overload returns null, so civilian voice lines must be requested with the
	/// typed overload.
	/// </summary>
	public AudioClip GetRandomClip(int category)
	{
		return null;
	}
	
	/// <summary>
	/// Switches on the civilian first and then passes the voice category down. A civilian type with
	/// no case logs its name and returns null without looking at the category.
	/// </summary>
	public AudioClip GetRandomClip(Enums.TypeCivilianVO category, Enums.CivilianType civilian)
	{
		switch (civilian)
		{
			case Enums.CivilianType.Chef:
				return m_chef.GetRandomClip(category);

			case Enums.CivilianType.ChiefMahoney:
				return m_chiefMahoney.GetRandomClip(category);

			case Enums.CivilianType.MaxThrace:
				return m_maxThrace.GetRandomClip(category);

			case Enums.CivilianType.JohnnyHarris:
				return m_johnnyHarris.GetRandomClip(category);

			case Enums.CivilianType.Cop1:
				return m_Cop1.GetRandomClip(category);

			case Enums.CivilianType.Cop2:
				return m_Cop2.GetRandomClip(category);

            case Enums.CivilianType.RedTop:
                return m_RedTop.GetRandomClip(category);

            case Enums.CivilianType.GreenTop:
                return m_GreenTop.GetRandomClip(category);
		}
		
		Debug.LogError(this.GetType().Name + " - Error retrieving VO for civilian: " + civilian);
		return null;
	}
}
