using UnityEngine;

/// <summary>
/// Captures the screen into the PNG file that UIControl names in graphNameText.
/// </summary>
public class TakeScreenshotAndSave : MonoBehaviour
{
    public string graphNameText;

    public void OnClickTakeScreenshotAndSaveButton()
    {
        ScreenCapture.CaptureScreenshot(graphNameText);
    }
}
