// Stand-in for the Amyuni PDF printer driver COM class (CDIntfEx / CDIntfExClass): only the members
// TorriNo and DalreRix call. It configures nothing in a real driver; it keeps the settings it is
// given and checks that a printer of the given name is installed.
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;

namespace CDIntfEx
{
    public interface CDIntfEx
    {
        void DriverInit(string printerName);
        bool SetPrinterParamInt(string name, int value);
        short QualityLevel { get; set; }
        bool JPeg2000Compression { get; set; }
        bool JPEGCompression { get; set; }
        bool Color256Compression { get; set; }
        int Resolution { get; set; }
        int ImageOptions { get; set; }
        int FileNameOptionsEx { get; set; }
        bool SetDefaultConfigEx();
        string GetLastErrorMsg();
    }

    /// <summary>
    /// The CLSID is the one TorriNo activates; the real driver registers it.
    /// </summary>
    [ComVisible(true)]
    [Guid("2C249CD7-79F9-422B-9FF7-D37364EF2362")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CDIntfExClass : CDIntfEx
    {
        private string printerName;
        private string lastError = string.Empty;

        private readonly Dictionary<string, int> printerParams = new Dictionary<string, int>();

        public short QualityLevel { get; set; }
        public bool JPeg2000Compression { get; set; }
        public bool JPEGCompression { get; set; }
        public bool Color256Compression { get; set; }
        public int Resolution { get; set; }
        public int ImageOptions { get; set; }
        public int FileNameOptionsEx { get; set; }

        /// <summary>
        /// Throws when no printer of that name is installed.
        /// </summary>
        public void DriverInit(string printerName)
        {
            if (!PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName))
            {
                lastError = "Printer not found: " + printerName;
                throw new COMException(lastError);
            }
            this.printerName = printerName;
        }

        public bool SetPrinterParamInt(string name, int value)
        {
            printerParams[name] = value;
            return true;
        }

        public bool SetDefaultConfigEx()
        {
            if (printerName == null)
            {
                lastError = "DriverInit was not called.";
                return false;
            }
            return true;
        }

        public string GetLastErrorMsg()
        {
            return lastError;
        }
    }
}
