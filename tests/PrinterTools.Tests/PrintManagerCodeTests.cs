/*
 * Calls two private members of the print-job processing type through reflection, so neither WPF
 * nor the PDF driver is needed. Each test gets its own GUID temp folder, made in the constructor
 * and removed in Dispose. getAnyNewFiles adds PDFs created after the job's start to the list it is
 * given, matching the extension in any case, and reports whether it added any.
 * GetAvailableFileDestination returns the first free numbered name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

namespace PrinterTools.Tests
{
    /// <summary>
    /// The parts of DalreRix's print-job processing that need neither WPF nor the PDF driver:
    /// collecting the later print jobs and naming the moved file.
    /// </summary>
    public class PrintManagerCodeTests : IDisposable
    {
        /// <summary>
        /// The type is looked up by name because it is not public.
        /// </summary>
        private static readonly Type PrintManagerCode = typeof(DalreRix.BookMarkDepth).Assembly.GetType("DalreRix.PrintManagerCode");
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public PrintManagerCodeTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string CreateFile(string name)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, name);
            return path;
        }

        private static object Call(object target, string method, params object[] args)
        {
            // Non-public instance and static methods are searched; pass null as the target for a
            // static one.
            return PrintManagerCode.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Invoke(target, args);
        }

        [Fact]
        public void LaterPdfsInThePrintFolderJoinTheJobOnce()
        {
            string first = CreateFile("ZenvivoDoc1.pdf");
            var start = new FileInfo(first).CreationTime;
            CreateFile("ZenvivoDoc2.PDF");
            CreateFile("notes.txt");
            object manager = Activator.CreateInstance(PrintManagerCode, true);
            var tracked = new List<FileInfo> { new FileInfo(first) };
            // The list travels inside args, so the method's additions can be read back from
            // args[2].
            var args = new object[] { new DirectoryInfo(folder), start, tracked };

            // ZenvivoDoc2.PDF is new and counts despite its upper-case extension; notes.txt does
            // not.
            Assert.True((bool)Call(manager, "getAnyNewFiles", args));
            Assert.Equal(new[] { "ZenvivoDoc1.pdf", "ZenvivoDoc2.PDF" }, ((List<FileInfo>)args[2]).ConvertAll(f => f.Name));

            // A second call finds nothing new, because files already in the list are not added
            // again.
            Assert.False((bool)Call(manager, "getAnyNewFiles", args));
            Assert.Equal(2, ((List<FileInfo>)args[2]).Count);
        }

        [Fact]
        public void MovedFileTakesTheFirstFreeNumberedName()
        {
            string free = Path.Combine(folder, "scan.pdf");
            // A path that doesn't exist yet is returned unchanged.
            Assert.Equal(free, Call(null, "GetAvailableFileDestination", free));

            CreateFile("scan.pdf");
            CreateFile("scan (1).pdf");
            // With scan.pdf and scan (1).pdf taken, the next free name is scan (2).pdf.
            Assert.Equal(Path.Combine(folder, "scan (2).pdf"), Call(null, "GetAvailableFileDestination", free));
        }
    }
}
