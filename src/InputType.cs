/// <summary>
/// The kind of input the player is using right now (ApplicationManager.currentInputType).
/// </summary>
public enum InputType
{
	MouseAndKeyboard,
	Touch,
	Controller
}
