/// <summary>
/// NONE is a piece position that no slot piece has.
/// </summary>
public static class PIECE_ID
{
	public const BotSlotPiece.PiecePositioning NONE = (BotSlotPiece.PiecePositioning)(-1);
}
