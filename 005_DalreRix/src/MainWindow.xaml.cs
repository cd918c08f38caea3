/*
 * Edits the PDF printer's settings in a window. The constructor copies each stored value from
 * ClientSettings.Instance into a bindable property and makes the window its own DataContext, so
 * the XAML controls read and write those properties directly. On the OK button, the values first
 * go into a newly initialized printer driver object, which saves them as its default
 * configuration, and are then written back to ClientSettings. Any other button closes the window
 * without saving. A failure in the OK path is logged and keeps the window open; if the driver step
 * failed, the stored settings stay unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CDIntfEx;
using TorriNo;
using TorriNo.Enums;

namespace DalreRix
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            // load properties
            this.doConcatWaite = ClientSettings.Instance.DoPauseBig;
            this.doPauseWaite = ClientSettings.Instance.DoPauseSmall;
            // The names cross here, as with the flags above: pauseWaiteTime takes PauseSmallTime
            // and concatWaiteTime takes PauseBigTime. ButtonClickManager writes them back with the
            // same pairing, so both places must change together.
            this.pauseWaiteTime = ClientSettings.Instance.PauseSmallTime;
            this.concatWaiteTime = ClientSettings.Instance.PauseBigTime;
            this.autoRotateDocuments = ClientSettings.Instance.AutoRotateDocuments;

            this.enableDownSampling = ClientSettings.Instance.EnableDownSampling;
            this.enableJBig2Compression = ClientSettings.Instance.EnableJBig2Compression;
            this.removeDuplicateImages = ClientSettings.Instance.RemoveDuplicateImages;
            this.convertToCMYK = ClientSettings.Instance.ConvertToCMYK;
            this.outputPDFA = ClientSettings.Instance.OutputPDFA;

            // Quality and compression are stored as ints, cast to their enums here and cast back
            // on save. An int with no matching member still casts, and SetJPEGCompression then
            // matches no case.
            this.imageQuality = (ImageQualityEnum)ClientSettings.Instance.ImageQuality;
            this.imageResolution = ClientSettings.Instance.ImageResolution;
            this.imageCompression = (ImageCompressionEnum)ClientSettings.Instance.ImageCompression;

            // This is set after the properties are loaded so bindings read the stored values. The
            // auto-properties raise no change notifications, so values assigned later would not
            // reach the controls.
            this.DataContext = this;
        }

        /// <summary>
        /// Exposes every ImageResolutionEnum value as an int. The int[] cast requires the enum's
        /// underlying type to be int.
        /// </summary>
        public List<int> resolutionValues { get; } = new List<int>((int[])Enum.GetValues(typeof(ImageResolutionEnum)));

        public bool doPauseWaite { get; set; }
        public int pauseWaiteTime { get; set; }

        public bool doConcatWaite { get; set; }
        public int concatWaiteTime { get; set; }

        public bool autoRotateDocuments { get; set; }

        public bool enableDownSampling { get; set; }
        public bool enableJBig2Compression { get; set; }
        public bool removeDuplicateImages { get; set; }
        public bool convertToCMYK { get; set; }
        public bool outputPDFA { get; set; }

        public ImageQualityEnum imageQuality { get; set; }
        public int imageResolution { get; set; }
        public ImageCompressionEnum imageCompression { get; set; }

        public void ShowMainWindow()
        {
            this.Visibility = Visibility.Visible;
        }

        private void ButtonClickManager(object sender, RoutedEventArgs e)
        {
            bool hasError = false;

            // Only btnOK saves. Every other button falls through with hasError still false and
            // just closes the window.
            if ((sender as Button).Name == "btnOK")
            {
                try
                {
                    // set printer config properties
                    SetPrinterConfig();

                    // This is reached only when the driver accepted the whole configuration, so
                    // ClientSettings does not record values that failed to reach the printer.
                    ClientSettings.Instance.DoPauseBig = this.doConcatWaite;
                    ClientSettings.Instance.DoPauseSmall = this.doPauseWaite;
                    ClientSettings.Instance.PauseSmallTime = this.pauseWaiteTime;
                    ClientSettings.Instance.PauseBigTime = this.concatWaiteTime;
                    ClientSettings.Instance.AutoRotateDocuments = this.autoRotateDocuments;

                    ClientSettings.Instance.EnableDownSampling = this.enableDownSampling;
                    ClientSettings.Instance.EnableJBig2Compression = this.enableJBig2Compression;
                    ClientSettings.Instance.RemoveDuplicateImages = this.removeDuplicateImages;
                    ClientSettings.Instance.ConvertToCMYK = this.convertToCMYK;
                    ClientSettings.Instance.OutputPDFA = this.outputPDFA;

                    ClientSettings.Instance.ImageQuality = (int)this.imageQuality;
                    ClientSettings.Instance.ImageResolution = this.imageResolution;
                    ClientSettings.Instance.ImageCompression = (int)this.imageCompression;
                }
                catch (Exception ex)
                {
                    logs.log(ex);
                    // Leaves the window open after the failure has been logged.
                    hasError = true;
                }
            }

            if (!hasError)
            {
                this.Close();
            }
        }
    
        /// <summary>
        /// The driver must be initialized before any setter runs. SetDefaultConfigEx comes last to
        /// persist everything at once, and its false result becomes an exception that
        /// ButtonClickManager catches.
        /// </summary>
        private void SetPrinterConfig()
        {
            CDIntfEx.CDIntfEx printer = InitializePrinterConfig();

            SetAutoRotate(printer);
            SetImageQuality(printer);
            SetJPEGCompression(printer);
            SetResolution(printer);
            SetImageOptions(printer);

            if (!printer.SetDefaultConfigEx())
            {
                throw new Exception("Failed To Save Printer Settings");
            }
        }

        private void SetImageQuality(CDIntfEx.CDIntfEx printer)
        {
            printer.QualityLevel = (short)this.imageQuality;
        }

        private void SetResolution(CDIntfEx.CDIntfEx printer)
        {
            printer.Resolution = this.imageResolution;
        }

        private void SetImageOptions(CDIntfEx.CDIntfEx printer)
        {
            // Starts from zero and adds the ImageOptionsEnum value of each enabled option, so with
            // every option off the driver gets 0. The sum acts as a bitwise OR as long as each
            // member is a distinct bit.
            printer.ImageOptions = 0x0
                                + (this.enableDownSampling ? (int)ImageOptionsEnum.IO_DOWNSAMPLE : 0)
                                + (this.enableJBig2Compression ? (int)ImageOptionsEnum.IO_COMPRESSJBIG2 : 0)
                                + (this.removeDuplicateImages ? (int)ImageOptionsEnum.IO_NODUPLICATES : 0)
                                + (this.convertToCMYK ? (int)ImageOptionsEnum.IO_CONVERTTOCMYK : 0)
                                + (this.outputPDFA ? (int)ImageOptionsEnum.IO_OUTPUTPDFA : 0)
                ;
        }

        private void SetAutoRotate(CDIntfEx.CDIntfEx printer)
        {
            // The driver parameter takes 1 for on and 0 for off.
            if (this.autoRotateDocuments)
            {
                printer.SetPrinterParamInt(AmyuniResources.AutoRotateDocumentsParam, 1);
            }
            else
            {
                printer.SetPrinterParamInt(AmyuniResources.AutoRotateDocumentsParam, 0);
            }
        }

        private void SetJPEGCompression(CDIntfEx.CDIntfEx printer)
        {
            // Exactly one compression flag, or none for None, is set per case; a value with no
            // case leaves the driver's flags as they were.
            switch (this.imageCompression)
            {
                case ImageCompressionEnum.None:
                    printer.JPeg2000Compression = false;
                    printer.JPEGCompression = false;
                    printer.Color256Compression = false;
                    break;
                case ImageCompressionEnum.Bit256ColorCompression:
                    printer.JPeg2000Compression = false;
                    printer.JPEGCompression = false;
                    printer.Color256Compression = true;
                    break;
                case ImageCompressionEnum.JPEG2000Compression:
                    printer.JPeg2000Compression = true;
                    printer.JPEGCompression = false;
                    printer.Color256Compression = false;
                    break;
                case ImageCompressionEnum.JPEGCompression:
                    printer.JPeg2000Compression = false;
                    printer.JPEGCompression = true;
                    printer.Color256Compression = false;
                    break;
            }
        }

        private static CDIntfEx.CDIntfEx InitializePrinterConfig()
        {
            // A new driver object is made for each save, and DriverInit binds it to the configured
            // printer name before any property is set.
            CDIntfEx.CDIntfExClass printerInstance = new CDIntfEx.CDIntfExClass();
            printerInstance.DriverInit(AmyuniResources.PrinterName);
            return printerInstance;
        }
    }
}
