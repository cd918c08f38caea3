// Stand-in for the Amyuni PDF document COM class (Document / DocumentClass): only the members
// DalreRix calls. Pages are opened, appended, counted and saved with PDFsharp; the licence key is
// only recorded, and optimizing and bookmarks are recorded, not done.
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace CDIntfEx
{
    public interface Document
    {
        void SetLicenseKey(string company, string licenseKey);
        void Open(string fileName);
        void Append(string fileName);
        void Save(string fileName);
        void Optimize(int level);
        int PageCount();
        void AutoBookmarks(int depth, string text, int options);
    }

    public class DocumentClass : Document
    {
        private PdfDocument document;

        private string licenseCompany;
        private string licenseKey;
        private int optimizeLevel;
        private int bookmarkDepth;

        public void SetLicenseKey(string company, string licenseKey)
        {
            licenseCompany = company;
            this.licenseKey = licenseKey;
        }

        public void Open(string fileName)
        {
            document = PdfReader.Open(fileName, PdfDocumentOpenMode.Modify);
        }

        public void Append(string fileName)
        {
            using (PdfDocument other = PdfReader.Open(fileName, PdfDocumentOpenMode.Import))
            {
                foreach (PdfPage page in other.Pages)
                    document.AddPage(page);
            }
        }

        public void Save(string fileName)
        {
            document.Save(fileName);
        }

        public void Optimize(int level)
        {
            optimizeLevel = level;
        }

        public int PageCount()
        {
            return document.PageCount;
        }

        public void AutoBookmarks(int depth, string text, int options)
        {
            bookmarkDepth = depth;
        }
    }
}
