/// <summary>
/// Selects between classic play and level editor play.
/// </summary>
public enum PlayMode
{
    classic,
    levelEditor,
}
