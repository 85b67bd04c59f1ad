/*
 * Gates haptic calls on the user setting in enabled; Tap, Success and Failure also require
 * DeviceHasHapticVibration, while HardVibrate checks only the setting.
 */
using UnityEngine;

public static class MobileVibrate {
	public static bool enabled = true;
	static bool vibratorChecked = false;
	static bool vibratorAvailable = false;

	public static void Tap()
	{
		if (DeviceHasHapticVibration() == false || enabled == false) { return; }
	}

	public static void Success()
	{
		if (DeviceHasHapticVibration() == false || enabled == false) { return; }
	}

	public static void Failure()
	{
		if (DeviceHasHapticVibration() == false || enabled == false) { return; }
	}

	public static void HardVibrate()
    {
        if (enabled == false) { return; }
    }

    public static bool DeviceHasHapticVibration()
    {
        // The capability check runs once; later calls return the cached flag.
        if (vibratorChecked == false)
        {
            vibratorAvailable = false;
            vibratorChecked = true;
        }

        return vibratorAvailable;
    }

}
