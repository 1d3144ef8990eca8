/// <summary>
/// Four selectable game modes: single player, co-op, classes and versus.
/// </summary>
public enum GameType
{
    SINGLEPLAYER,
    CO_OP,
    CLASSES,
    VERSUS
}
