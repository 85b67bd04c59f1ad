// Stand-in for Rewired's ReInput (the controller input library is not here): one player, keyboard and mouse always connected, joysticks the host plugs in.
using System.Collections.Generic;

namespace Rewired
{
	public static class ReInput
	{
		public static PlayerHelper players { get; } = new PlayerHelper();
		public static ControllerHelper controllers { get; } = new ControllerHelper();

		public class PlayerHelper
		{
			internal Player player = new Player();

			/// <summary>
			/// Every playerId gives the same single player here, unlike Rewired, where each id
			/// names its own player.
			/// </summary>
			public Player GetPlayer(int playerId)
			{
				return player;
			}
		}

		public class ControllerHelper
		{
			internal readonly List<Controller> all = new List<Controller>();
			internal Controller lastActive;
			internal ActiveControllerChangedDelegate changed;

			internal ControllerHelper()
			{
				Clear();
			}

			internal void Clear()
			{
				all.Clear();
				all.Add(new Controller(ControllerType.Keyboard));
				all.Add(new Controller(ControllerType.Mouse));
				lastActive = null; // none until the player uses a controller
				changed = null;
			}

			internal void SetLastActive(Controller controller)
			{
				if (controller == lastActive) return;
				lastActive = controller;
				if (changed != null) changed(controller);
			}

			public Controller[] GetControllers(ControllerType controllerType)
			{
				return all.FindAll(c => c.type == controllerType).ToArray();
			}

			public int GetControllerCount(ControllerType controllerType)
			{
				return GetControllers(controllerType).Length;
			}

			public Controller GetLastActiveController()
			{
				return lastActive;
			}

			public void AddLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
			{
				changed += callback;
			}

			public void RemoveLastActiveControllerChangedDelegate(ActiveControllerChangedDelegate callback)
			{
				changed -= callback;
			}
		}
	}
}
