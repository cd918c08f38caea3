/*
 * Checks the XElementExtensions helpers: building a folder path from an element and its ancestors,
 * case-insensitive lookups only on request, detached dummy elements and attributes for missing
 * ones, and lower-casing markup in raw XML text.
 */
using System.IO;
using System.Xml.Linq;
using UtopiaWindowsDesktopClient.Utilities;
using Xunit;

namespace WindowsClient.Tests
{
    public class XElementExtensionsTests
    {
        [Fact]
        public void FolderPathTakesNamesFromTheNameAttributeOrTheTag()
        {
            // Cabinet has a name, Drawer has no attributes, the first Folder is named Acme and the
            // second has only an id.
            var root = XElement.Parse("<root><Cabinet name='Clients'><Drawer><Folder name='Acme' id='7'/><Folder id='8'/></Drawer></Cabinet></root>");
            var drawer = root.Element("Cabinet").Element("Drawer");

            // The root adds nothing, Cabinet and the Folder add their name attributes, and Drawer,
            // having no attributes, adds its tag name.
            Assert.Equal(Path.Combine("Clients", "Drawer", "Acme"), drawer.GetElementByName("Folder").GetElementFolderPath());
            // An element with attributes but no name adds an empty segment, which is dropped.
            Assert.Equal(Path.Combine("Clients", "Drawer"), ((XElement)drawer.LastNode).GetElementFolderPath());
            // The root on its own gives an empty path.
            Assert.Equal(string.Empty, root.GetElementFolderPath());
        }

        [Fact]
        public void LookupsIgnoreCaseOnlyWhenAskedAndDummiesStayDetached()
        {
            var parent = XElement.Parse("<doc Title='T'><Name>Report</Name></doc>");

            Assert.Equal("Report", parent.ElementExt("name", true).Value);
            // An exact-case lookup finds nothing for the lower-case name.
            Assert.Null(parent.ElementExt("name", false));
            Assert.Equal("T", parent.AttributeEx("title", true).Value);
            Assert.Null(parent.AttributeEx("title", false));

            // A missing element gives an empty element not attached to the parent, which therefore
            // still has just one child element.
            var dummy = parent.ElementOrDummy("missing", true);
            Assert.Equal(string.Empty, dummy.Value);
            Assert.Null(dummy.Parent);
            Assert.Equal(string.Empty, parent.AttributeOrDummy("missing").Value);
            Assert.Equal(1, parent.ElementCount());
        }

        [Fact]
        public void LowerCaseTagsLeavesTextBetweenTagsAlone()
        {
            // Everything inside the angle brackets is lowered, including the attribute value A,
            // while the text between the tags keeps its case.
            Assert.Equal("<doc name='a'>Mixed Case</doc>", XElementExtensions.LowerCaseTags("<Doc Name='A'>Mixed Case</Doc>"));
        }
    }
}
