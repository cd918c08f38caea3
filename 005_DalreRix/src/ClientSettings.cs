/*
 * Wraps the generated user settings in one shared object whose properties read straight through to
 * Properties.Settings.Default and write back at once. Nothing is cached here: each getter asks the
 * settings store, and each setter assigns and then calls Save, so a window bound to these
 * properties keeps every edit as it is made.
 */
namespace DalreRix
{
    /// <summary>
    /// The print-job and image options named in SettingsClient, kept in the user's settings
    /// (Properties.Settings, saved in the user's user.config); each value set is saved at once.
    /// The image defaults match the configuration TorriNo gives the printer when installing it;
    /// by default a print job waits for no further jobs.
    /// </summary>
    internal class ClientSettings
    {
        /// <summary>
        /// The shared instance holds no fields, so all of its state lives in the settings object.
        /// </summary>
        public static ClientSettings Instance { get; } = new ClientSettings();

        /// <summary>
        /// Looked up on every access rather than stored, so every property goes to the same default
        /// settings object.
        /// </summary>
        private static Properties.Settings Settings
        {
            get { return Properties.Settings.Default; }
        }

        public bool DoPauseSmall
        {
            get { return Settings.DoPauseSmall; }
            // Save writes out all user-scoped settings, not only this one, so setting three
            // properties in a row writes the file three times.
            set { Settings.DoPauseSmall = value; Settings.Save(); }
        }

        public bool DoPauseBig
        {
            get { return Settings.DoPauseBig; }
            set { Settings.DoPauseBig = value; Settings.Save(); }
        }

        public int PauseSmallTime
        {
            // Stored as given, with no check of its range, so zero or negative values reach
            // whatever reads them.
            get { return Settings.PauseSmallTime; }
            set { Settings.PauseSmallTime = value; Settings.Save(); }
        }

        public int PauseBigTime
        {
            get { return Settings.PauseBigTime; }
            set { Settings.PauseBigTime = value; Settings.Save(); }
        }

        public bool AutoRotateDocuments
        {
            get { return Settings.AutoRotateDocuments; }
            set { Settings.AutoRotateDocuments = value; Settings.Save(); }
        }

        public int ImageQuality
        {
            get { return Settings.ImageQuality; }
            set { Settings.ImageQuality = value; Settings.Save(); }
        }

        public bool EnableDownSampling
        {
            get { return Settings.EnableDownSampling; }
            set { Settings.EnableDownSampling = value; Settings.Save(); }
        }

        public bool EnableJBig2Compression
        {
            get { return Settings.EnableJBig2Compression; }
            set { Settings.EnableJBig2Compression = value; Settings.Save(); }
        }

        public bool RemoveDuplicateImages
        {
            get { return Settings.RemoveDuplicateImages; }
            set { Settings.RemoveDuplicateImages = value; Settings.Save(); }
        }

        public bool ConvertToCMYK
        {
            get { return Settings.ConvertToCMYK; }
            set { Settings.ConvertToCMYK = value; Settings.Save(); }
        }

        public bool OutputPDFA
        {
            get { return Settings.OutputPDFA; }
            set { Settings.OutputPDFA = value; Settings.Save(); }
        }

        public int ImageResolution
        {
            get { return Settings.ImageResolution; }
            set { Settings.ImageResolution = value; Settings.Save(); }
        }

        public int ImageCompression
        {
            get { return Settings.ImageCompression; }
            set { Settings.ImageCompression = value; Settings.Save(); }
        }
    }
}
