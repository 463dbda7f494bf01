/// <summary>
/// The MomoCatcher screen's HUD: the GameUI whose windows (the prompts among them) the token
/// counter checks.
/// </summary>
public class CatcherHUD : GameUI
{
}
