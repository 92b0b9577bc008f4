/*
 * Bot part that adds a full and a damaged capacity value to BotComponent.
 */
using UnityEngine;

public class BotBattery : BotComponent
{
	public float capacity = 100f;

	public float capacity_damaged = 75f;
}
