using UnityEngine;

public class BotInformationTester : MonoBehaviour
{

    public BotInformationPrefab prefab;
    // Use this for initialization

    public void Start()
    {
        BotCore botInformationPrefab = BattlebotUtils.InstantiateBattlebot(prefab.GetBotInformation());
        botInformationPrefab.SetSkin(prefab.skin);
        Rigidbody[] robots = (Rigidbody[])FindObjectsOfType(typeof(Rigidbody));
        for (int i = 0; i < robots.Length; i++)
        {
            //disable physics while instantiating
            robots[i].constraints = RigidbodyConstraints.FreezeAll;
        }
        prefab.weight = botInformationPrefab.weightTotal;
    }
}
