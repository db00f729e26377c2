namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// How a battle or round ended for a fighter.
    /// </summary>
    public enum BattleState
    {
        Victory,
        Draw,
        DrawDefeat,
        Defeat,
    }
}
