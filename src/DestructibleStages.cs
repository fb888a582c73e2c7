/*
 * Groups the four damage stages of a destructible object and returns the DestructibleStage for a
 * Stage value, or null for a value with no case.
 */
using System;

[Serializable]
public class DestructibleStages
{
	public enum Stage 
	{
		Normal,
		LightlyDamaged,
		Damaged,
		Destroyed
	}
	
	public DestructibleStage m_0_normal = new DestructibleStage();
	public DestructibleStage m_1_LightlyDamaged = new DestructibleStage();
	public DestructibleStage m_2_Damaged = new DestructibleStage();
	public DestructibleStage m_3_Destroyed = new DestructibleStage();
	
	/// <summary>
	/// Equals the number of Stage members (4) and of stage fields. Adding a stage means updating
	/// this count, the enum, a field and the switch.
	/// </summary>
	public static int m_noofStages = 4;	// useful for anything that wants to loop around all the stages

    public DestructibleStage GetStageInfo(Stage stage)
	{
		switch(stage)
		{
			case Stage.Normal:
			return m_0_normal;
			
			case Stage.LightlyDamaged:
			return m_1_LightlyDamaged;

			case Stage.Damaged:
			return m_2_Damaged;

			case Stage.Destroyed:
			return m_3_Destroyed;
		}
		
		return null;
	}
}
