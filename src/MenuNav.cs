/// <summary>
/// Four menu pages to navigate between: main, single player, multiplayer, about.
/// </summary>
public enum MenuNav
{
    MainMenu,
    Singleplayer,
    Multiplayer,
    About
}
