/*
 * Maps the shared alert type enum to the AppKit alert style that native alert dialogs use.
 */
using AppKit;
using SharedLogic.Enums;

namespace BellaTo.ExtensionMethods
{
    public static class AlertTypeEnumExtensions
    {
        public static NSAlertStyle ToNSAlertStyle(this AlertTypeEnum alertTypeEnum)
        {
            // Informational is the starting value, so any enum value other than the three handled
            // cases maps to it. Error maps to Critical.
            var nsAlertStyle = NSAlertStyle.Informational;

            switch (alertTypeEnum)
            {
                case AlertTypeEnum.Information: nsAlertStyle = NSAlertStyle.Informational; break;
                case AlertTypeEnum.Warning: nsAlertStyle = NSAlertStyle.Warning; break;
                case AlertTypeEnum.Error: nsAlertStyle = NSAlertStyle.Critical; break;
            }

            return nsAlertStyle;
        }
    }
}
