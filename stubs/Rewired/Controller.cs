// Stand-in for Rewired's Controller (the controller input library is not here): a keyboard, mouse or joystick the host has connected.
namespace Rewired
{
	public enum ControllerType { Keyboard, Mouse, Joystick }

	public delegate void ActiveControllerChangedDelegate(Controller controller);

	public class Controller
	{
		public bool enabled { get; set; }
		public ControllerType type { get; private set; }

		internal Controller(ControllerType type)
		{
			this.type = type;
			enabled = true;
		}
	}
}
