/*
 * On Start builds a bot from prefab, applies its skin, freezes every rigidbody found and stores
 * the bot's weight back into prefab.
 */
using UnityEngine;

public class BotInformationTester : MonoBehaviour
{

    public BotInformationPrefab prefab;
    // Use this for initialization

    public void Start()
    {
        BotCore bot = BattlebotUtils.InstantiateBattlebot(prefab.GetBotInformation());
        bot.SetSkin(prefab.skin);
        // FindObjectsOfType returns all active rigidbodies in the scene, not only this bot's.
        Rigidbody[] robots = (Rigidbody[])FindObjectsOfType(typeof(Rigidbody));
        for (int i = 0; i < robots.Length; i++)
        {
            //disable physics while instantiating
            robots[i].constraints = RigidbodyConstraints.FreezeAll;
        }
        prefab.weight = bot.weightTotal;
    }
}
