/*
 * Holds generation rates; BotCore adds generationFactor times Time.deltaTime each frame.
 */
using UnityEngine;

public class BotEnergyGenerator : BotComponent
{

    public float generationFactor = 10;//<see cref="BotCore.SetEnergy"/>, BotCore.SetEnergy
    public float generationFactor_damaged = 5;
}
