/*
 * Names and options for the Amyuni virtual printer: its printer name, the licence values passed to
 * its installer, a page-rotation parameter name and two optimisation levels.
 */
namespace TorriNo
{
    public class AmyuniResources
    {
        public const string PrinterName = "Send To Zenvivo";
        public const string AmyuniLicencee = @"sybeLix";
        public const string AmyuniCode = @"AMYUNI_LICENSE_CODE_PLACEHOLDER";
        public const string AutoRotateDocumentsParam = @"Auto rotate page content";
        public const short LINE_OPTIMIZATION = 1;
        public const short PARAGRAPH_OPTIMIZATION = 2;
    }
}
