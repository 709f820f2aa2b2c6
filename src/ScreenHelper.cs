/*
 * Static helpers that adjust input and display settings: scaling the event system's drag threshold
 * to screen density, fixing the target frame rate, and toggling screen sleep.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScreenHelper
{
  public static void Help()
  {
    var pixelsThreshold = EventSystem.current.pixelDragThreshold;
    // Scales the threshold from a 160 dpi baseline, so a threshold of 10 at 320 dpi becomes 20;
    // the int cast truncates.
    var recommendedThreshold = (int)(pixelsThreshold * Screen.dpi / 160);
    // Never lowers the threshold: if Screen.dpi reports 0, the recommended value is 0 and the
    // original is kept.
    var calculatedThreshold = Mathf.Max(pixelsThreshold, recommendedThreshold);

    if (calculatedThreshold != pixelsThreshold)
    {
      EventSystem.current.pixelDragThreshold = calculatedThreshold;
    }

    InstallFrameRate();
  }

  public static void InstallFrameRate()
  {
    Application.targetFrameRate = 60;
  }

  public static void DisableFrameRate()
  {
  }

  public static void DisableScreenSleep()
  {
    // Keeps the display awake until EnableScreenSleep restores the system setting.
    Screen.sleepTimeout = SleepTimeout.NeverSleep;
  }

  public static void EnableScreenSleep()
  {
    Screen.sleepTimeout = SleepTimeout.SystemSetting;
  }
}
