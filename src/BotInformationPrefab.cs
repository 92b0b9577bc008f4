/*
 * Holds a bot's build as resource names plus a skin index and converts to and from
 * BattlebotUtils.BotInformation; the string constructor first parses through
 * BattlebotUtils.LoadBattlebot.
 */
using UnityEngine;

public class BotInformationPrefab : MonoBehaviour
{

    public string Name;

    public int skin;

    public string Core;

    public string MovementSystem;

    /// <summary>
    /// These default arrays sized by GameConstants.BotSlotCount are replaced when either
    /// constructor copies the source arrays.
    /// </summary>
    public string[] ActivePieces = new string[GameConstants.BotSlotCount];

    public string[] PassivePieces = new string[GameConstants.BotSlotCount];

    public string Battery;

    public string Generator;

    public string[] Armors;

    /// <summary>
    /// Filled by BotInformationTester from the built bot's weightTotal; weight, BuilderName and
    /// LadderScore never pass through the constructors or GetBotInformation.
    /// </summary>
    public float weight;

    public string BuilderName;
    public int LadderScore;

    public BotInformationPrefab(BattlebotUtils.BotInformation information)
    {
        Name = information.Name;
        Core = information.Core;
        MovementSystem = information.MovementSystem;
        // Arrays are reference types, so the source and this object now share them; editing one
        // changes the other.
        ActivePieces = information.ActivePieces;
        PassivePieces = information.PassivePieces;
        Battery = information.Battery;
        Generator = information.Generator;
        Armors = information.Armors;
        skin = information.Skin;
    }

    public BotInformationPrefab(string information_string)
    {
        BattlebotUtils.BotInformation information = BattlebotUtils.LoadBattlebot(information_string);
        Name = information.Name;
        Core = information.Core;
        MovementSystem = information.MovementSystem;
        ActivePieces = information.ActivePieces;
        PassivePieces = information.PassivePieces;
        Battery = information.Battery;
        Generator = information.Generator;
        Armors = information.Armors;
        skin = information.Skin;
    }

    public BattlebotUtils.BotInformation GetBotInformation()
    {

        BattlebotUtils.BotInformation information = new BattlebotUtils.BotInformation();
        information.Name = Name;
        information.Core = Core;
        information.MovementSystem = MovementSystem;
        // The returned information shares these same arrays rather than copies.
        information.ActivePieces = ActivePieces;
        information.PassivePieces = PassivePieces;
        information.Battery = Battery;
        information.Generator = Generator;
        information.Armors = Armors;
        information.Skin = skin;

        return information;
    }
  
}
