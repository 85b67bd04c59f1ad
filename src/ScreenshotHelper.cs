/*
 * Saves a PNG screenshot on Cmd or Ctrl plus Alt plus S, named from the app version, the active
 * scene and the local time, in a Screenshots folder under persistent data.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenshotHelper : MonoBehaviour
{
    #region updates

    private void Update()
    {
        if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.LeftControl))
            if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
                MakeAndStoreScreenshot();
    }

    #endregion

    public void MakeAndStoreScreenshot()
    {
        string path = Application.persistentDataPath + "/Screenshots/";

        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        string filename = "HiddenFolks-v" + Application.version +
                          "-" + SceneManager.GetActiveScene().name + "-" +
                          DateTime.Now.ToString("yyyy-MM-dd'-at-'HH.mm.ss") + ".png";

        path += filename;

        // On mobile only the bare file name is passed, and ScreenCapture writes it into the
        // persistent data path itself rather than into the Screenshots folder.
        if (Application.isMobilePlatform) path = filename;

        Debug.Log("Saving screenshot to: " + path);
        ScreenCapture.CaptureScreenshot(path);
    }
}
