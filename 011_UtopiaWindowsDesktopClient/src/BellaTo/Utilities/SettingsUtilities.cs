/*
 * Saves and restores the main window's frame through a single comma-separated setting. Saving
 * reads the frame on the main thread and stores X,Y,Width,Height. Restoring splits that text and
 * applies it to the window on the main thread. Each method does its work inside a try block that
 * logs the error.
 */
using System;
using System.Globalization;
using AppKit;
using BellaTo.Configuration;
using CoreGraphics;
using Foundation;
using SharedLogic.Managers;

namespace BellaTo.Utilities
{
    public static class SettingsUtilities
    {
        public static void SaveMainWindowPlacementValue()
        {
            // InvokeOnMainThread runs synchronously, so the setting is written before this method
            // returns.
            NSApplication.SharedApplication.InvokeOnMainThread(() =>
            {
                try
                {
                    var mainWindowPlacement = NSWindowUtilities.MainWindow.Frame;
                    // A frame at (120.5, 80) with size 1280x800 is stored as "120.5,80,1280,800".
                    // The invariant culture keeps the decimal mark a period, so it never clashes
                    // with the comma separators.
                    SettingsManager.Instance.MainWindowPlacement = FormattableString.Invariant($"{mainWindowPlacement.X},{mainWindowPlacement.Y},{mainWindowPlacement.Width},{mainWindowPlacement.Height}");
                }
                catch (Exception e)
                {
                    Serilog.Log.Error(e, LoggingMessageTemplates.SAVE_MAIN_WINDOW_PLACEMENT_ERROR);
                }
            });
        }

        public static void SetMainWindowPlacementValue()
        {
            try
            {
                // A null or empty setting restores nothing, and the window keeps its current
                // frame.
                if (!string.IsNullOrEmpty(SettingsManager.Instance.MainWindowPlacement))
                {
                    // The parts are indexed in the order they were saved: X, Y, Width, Height.
                    var mainWindowPlacementValues = SettingsManager.Instance.MainWindowPlacement.Split(',');
                    NSApplication.SharedApplication.InvokeOnMainThread(() =>
                    {
                        // The values are saved and parsed in the invariant culture, so a
                        // comma-decimal culture does not mix decimal commas with the separators.
                        NSWindowUtilities.MainWindow.SetFrame(
                            new CGRect(new CGPoint(float.Parse(mainWindowPlacementValues[0], CultureInfo.InvariantCulture), float.Parse(mainWindowPlacementValues[1], CultureInfo.InvariantCulture)),
                            new CGSize(float.Parse(mainWindowPlacementValues[2], CultureInfo.InvariantCulture), float.Parse(mainWindowPlacementValues[3], CultureInfo.InvariantCulture))), true);
                    });
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, LoggingMessageTemplates.SET_MAIN_WINDOW_PLACEMENT_ERROR);
            }
        }
    }
}
