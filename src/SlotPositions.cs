/// <summary>
/// The five active slots of a core, by index. AIBehaviour treats slot 2 as the rear and 3 and 4
/// as the sides.
/// </summary>
public enum SlotPositions
{
	Front = 0,
	Top = 1,
	Back = 2,
	Left = 3,
	Right = 4
}
