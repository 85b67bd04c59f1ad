using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class TapTapImplementation : MonoBehaviour
{
    public Canvas TapTapOverlay;
    public Button TapTapButton;
    public Text TapTapLabel;
    public Text DebugText;

    private enum LicenseResult { LicenseOk, TapTapNotInstalled, LicenseNo, LicenseServiceUnavailable };

    private bool startedTapTapCheck = false;
    private LicenseResult tapTapLicenseResult;

    void Awake()
    {
        if (!startedTapTapCheck)
        {
            TapTapButton.gameObject.SetActive(false);
            TapTapLabel.text = string.Empty;
            DebugText.text = "Starting TapTap license check";
            startedTapTapCheck = true;
            StartCoroutine(DoTapTapCheck());
        }
        else
        {
            // We've been here once. There's been an Android activity turnaround, because of permission requests. Just close the Canvas
            if (TapTapOverlay != null)
            {
                Destroy(TapTapOverlay.gameObject);
            }
        }
        TapTapButton.onClick.AddListener(() =>
        {
            TapTapButtonAction();
        });
    }

    void ProcessTapTapResult()
    {
        DebugText.text = "TapTap license result: " + tapTapLicenseResult;
        if (tapTapLicenseResult == LicenseResult.LicenseOk)
        {
            SceneManager.LoadScene("JungleTutorial");
        }
        else
        {
            TapTapOverlay.gameObject.SetActive(true);
            TapTapButton.gameObject.SetActive(true);
            var buttonText = TapTapButton.gameObject.GetComponentInChildren<Text>();
            if (tapTapLicenseResult == LicenseResult.TapTapNotInstalled)
            {
                TapTapLabel.text = "本游戏需要最新版TapTap服务支持， 请下载最新版本TapTap";
                buttonText.text = "下载TapTap";
            }
            else if (tapTapLicenseResult == LicenseResult.LicenseServiceUnavailable)
            {
                TapTapLabel.text = "TapTap服务启动失败， 请打开TapTap并从TapTap中重新启动游戏";
                buttonText.text = "打开TapTap";
            }
            else if (tapTapLicenseResult == LicenseResult.LicenseNo)
            {
                TapTapLabel.text = "游戏未激活， 请前往TapTap购买此游戏";
                buttonText.text = "打开TapTap";
            }
        }
    }

    // Wait for the TaptapLicenseScreenActivity in the TapTapPlugin to have finished its license check (not to be confused 
    // with the result of the check, just the finishing of the check). It will write the result to Android Shared Preferences
    // That our TapTapPlugin can read and process.
    IEnumerator DoTapTapCheck()
    {
        while (true)
        {
            bool licenseCheckIsReady = false;
            using (AndroidJavaClass proxyClass = new AndroidJavaClass("com.dorvatra.taptapplugin.TapTapActivityProxy"))
            {
                licenseCheckIsReady = proxyClass.CallStatic<bool>("IsLicenseCheckReady");
                DebugText.text = "Waiting for license check..";
            }
            if (licenseCheckIsReady)
            {
                break;
            }
            yield return null;
        }
        using (AndroidJavaClass proxyClass = new AndroidJavaClass("com.dorvatra.taptapplugin.TapTapActivityProxy"))
        {
            int licenseCheckResult = proxyClass.CallStatic<int>("GetLicenseCheckResult");
            tapTapLicenseResult = (LicenseResult)licenseCheckResult;
            ProcessTapTapResult();
        }
    }

    /// <summary>
    /// Will start TapTap activities on Android. Because we're using entitlement checking, this might lead to activity transitions and ending/starting the game (losing state)
    /// 
    /// When TapTap returns after entitlement checks and permission requests, Unity will reload the scene (ending up in Awake()) but we will have stored in the class 
    /// that we can skip the TapTap check (eg, if the user has granted permission, that means she has a license and we don't need to the full license check again).
    /// </summary>
    public void TapTapButtonAction()
    {
#if !UNITY_EDITOR && UNITY_ANDROID
        if (tapTapLicenseResult == LicenseResult.TapTapNotInstalled)
        {
            Application.OpenURL("https://tapd.tap.io/download?channel=yuntap");
            return;
        }
        if (tapTapLicenseResult == LicenseResult.LicenseServiceUnavailable)
        {
            Application.Quit();
        }
        using (AndroidJavaClass jc = new AndroidJavaClass("com.dorvatra.taptapplugin.TapTapActivityProxy"))
        {
            jc.CallStatic("Authorize");
        }
#endif
    }
}
