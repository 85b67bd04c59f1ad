// Host surface of the Unity stand-in (not Unity's), UI part: whether the pointer is over UI.
namespace UnityHost
{
	public static partial class Host
	{
		internal static bool pointerOverUI;

		// EventSystem.IsPointerOverGameObject answers this until set again.
		public static void SetPointerOverUI(bool over) { pointerOverUI = over; }

		// Clears the UI statics; Host.Reset calls it.
		internal static void ResetUI()
		{
			pointerOverUI = false;
			UnityEngine.EventSystems.EventSystem.ResetAll();
		}
	}
}
