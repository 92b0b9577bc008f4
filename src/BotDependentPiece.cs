using UnityEngine;

public class BotDependentPiece : BotComponent
{
    public BotComponent mainPiece;
    #region methods
    /// <summary>
    /// Do not Remove or Call this method,
    /// forwards health changes of this piece to the main piece.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        // Every health change on this piece is passed on to mainPiece, which must be assigned
        // while the piece is enabled.
        OnHealthSet += SetMainHealth;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Unsubscribing prevents double forwarding after the piece is re-enabled.
        OnHealthSet -= SetMainHealth;
    }

    private void SetMainHealth(int healthValue, bool ignoreArmor, bool affectCore)
    {
        mainPiece.SetHealth(healthValue, ignoreArmor, affectCore);
    }

    #endregion
}
