/*
 * Steps a shared zoom level in tenths between 0.5 and 1.5, stores it in the shared settings and
 * sends each new value to the web client. ZoomIn and ZoomOut check the bounds through CanZoomIn
 * and CanZoomOut before each step, while SetZoomToDefault sets 1 with no check.
 */
using SharedLogic.Enums;
using SharedLogic.PlatformSpecificManagers;

namespace BellaTo.PlatformSpecificManagers
{
    public class ZoomManager {
        const double MAX_ZOOM = 1.5;
        const double MIN_ZOOM = 0.5;
        const double ZOOM_INCREMENT = 0.1;

        static ZoomManager _instance;
        ZoomManager() {
            // This will prevent an instance of the class from being constructed outside of this file.
        }

        /// <summary>
        /// Strict comparisons: at exactly 1.5 zooming in is refused, and at 0.5 zooming out is
        /// refused.
        /// </summary>
        public bool CanZoomIn => SharedLogic.Managers.SettingsManager.Instance.Zoom < MAX_ZOOM;
        public bool CanZoomOut => SharedLogic.Managers.SettingsManager.Instance.Zoom > MIN_ZOOM;
        public bool IsDefaultZoom => SharedLogic.Managers.SettingsManager.Instance.Zoom == 1;

        /// <summary>
        /// Implementation of singleton pattern
        /// </summary>
        public static ZoomManager Instance {
            get {
                if (_instance == null) {
                    _instance = new ZoomManager();
                }
                return _instance;
            }
        }

        public void ZoomIn() {
            if (CanZoomIn) {
                SharedLogic.Managers.SettingsManager.Instance.Zoom += ZOOM_INCREMENT;
                // The null-conditional call skips the web client update when there is no interop
                // instance, but the stored setting has already changed.
                WebClientInteropManager.Instance?.SetZoom(SharedLogic.Managers.SettingsManager.Instance.Zoom);
            }
        }

        public void ZoomOut() {
            if (CanZoomOut) {
                // Rounded, so that repeated steps cannot leave the zoom just above the minimum.
                SharedLogic.Managers.SettingsManager.Instance.Zoom = System.Math.Round(SharedLogic.Managers.SettingsManager.Instance.Zoom - ZOOM_INCREMENT, 1);
                WebClientInteropManager.Instance?.SetZoom(SharedLogic.Managers.SettingsManager.Instance.Zoom);
            }
        }

        public void SetZoomToDefault() {
            SharedLogic.Managers.SettingsManager.Instance.Zoom = 1;
            WebClientInteropManager.Instance?.SetZoom(SharedLogic.Managers.SettingsManager.Instance.Zoom);
        }
    }
}
