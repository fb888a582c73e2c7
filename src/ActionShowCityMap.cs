/*
 * Action that sends a Show_CityMap menu message with no payload.
 */
using UnityEngine;

public class ActionShowCityMap : ActionBase 
{
	public override void Execute()
	{
		GameInput.SendMenuMessage(Enums.InputMenuMessageID.Show_CityMap, null);
	}
}
