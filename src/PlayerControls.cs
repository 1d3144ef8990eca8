/// <summary>
/// The input-actions object that PlayerMovement makes. Nothing reads it: ControlsManager reads the
/// devices itself.
/// </summary>
public class PlayerControls
{
}
