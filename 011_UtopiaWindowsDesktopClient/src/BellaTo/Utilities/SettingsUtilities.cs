using System;
using AppKit;
using CoreGraphics;
using Foundation;
using SharedLogic.Managers;

namespace BellaTo.Utilities
{
    public static class SettingsUtilities
    {
        /// <summary>
        /// The frame is read on the main thread and saved as "x,y,width,height", for example
        /// "10,20,800,600".
        /// </summary>
        public static void SaveMainWindowPlacementValue()
        {
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                try
                {
                    var mainWindowPlacement = NSWindowUtilities.MainWindow.Frame;
                    SettingsManager.Instance.MainWindowPlacement = $"{mainWindowPlacement.X},{mainWindowPlacement.Y},{mainWindowPlacement.Width},{mainWindowPlacement.Height}";
                }
                catch (Exception e)
                {
                    Serilog.Log.Error(e, "SAVE_MAIN_WINDOW_PLACEMENT_ERROR");
                }
            });
        }

        public static void SetMainWindowPlacementValue()
        {
            try
            {
                // Parse errors inside the main-thread block are thrown after this method returns,
                // so this catch does not log them.
                if (!string.IsNullOrEmpty(SettingsManager.Instance.MainWindowPlacement))
                {
                    var mainWindowPlacementValues = SettingsManager.Instance.MainWindowPlacement.Split(',');
                    NSApplication.SharedApplication.InvokeOnMainThread(() =>
                    {
                        // float.Parse follows the current culture, so values saved under a
                        // comma-decimal culture may not parse back.
                        NSWindowUtilities.MainWindow.SetFrame(
                            new CGRect(new CGPoint(float.Parse(mainWindowPlacementValues[0]), float.Parse(mainWindowPlacementValues[1])),
                            new CGSize(float.Parse(mainWindowPlacementValues[2]), float.Parse(mainWindowPlacementValues[3]))), true);
                    });
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, "SET_MAIN_WINDOW_PLACEMENT_ERROR");
            }
        }
    }
}
