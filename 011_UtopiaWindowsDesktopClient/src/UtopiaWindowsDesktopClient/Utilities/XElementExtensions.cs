/*
 * LINQ to XML helpers for lookups by local name, optionally case-insensitive, for fallback values
 * when a child or attribute is missing, and for building a folder path from an element's
 * ancestors. The OrDummy variants return new, detached nodes with empty values, so callers can
 * read Value without null checks. These dummies are not added to the parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public static class XElementExtensions
    {
        public static string LowerCaseTags(string xml)
        {
            // Each run from < to the next > with no angle bracket inside is lowercased whole,
            // attributes included, while text between tags is untouched: <Item
            // Name="A">Text</Item> becomes <item name="a">Text</item>.
            return Regex.Replace(xml, @"<[^<>]+>", m => { return m.Value.ToLower(); }, RegexOptions.Multiline | RegexOptions.Singleline);
        }

        public static string GetElementValueByName(this XElement parentElement, string elementName)
        {
            var element = parentElement.GetElementByName(elementName);
            return element.Value;
        }

        public static XElement GetElementByName(this XElement parentElement, string elementName)
        {
            // Matches direct children by local name, ignoring namespace; First throws
            // InvalidOperationException when none matches.
            return parentElement.Elements().Where(e => e.Name.LocalName == elementName).First();
        }

        public static XmlNode GetXmlNode(this XElement element)
        {
            using (var xmlReader = element.CreateReader())
            {
                // The element is copied into a new XmlDocument, and the document itself is
                // returned as the node.
                var doc = new XmlDocument();
                doc.Load(xmlReader);
                return doc;
            }
        }

        public static string GetElementFolderPath(this XElement el)
        {
            // Recursion ends at the root, which adds nothing. For <root><a
            // name="x"><b/></a></root>, b gives Combine(Combine("", "x"), "b") = "x\b": an element
            // with any attribute contributes its name attribute, otherwise its tag.
            if (el.Parent != null)
            {
                if (el.HasAttributes)
                {
                    // An element with attributes but no name attribute contributes an empty
                    // string, and Path.Combine then returns the parent's path unchanged.
                    return Path.Combine(el.Parent.GetElementFolderPath(), el.GetFolderName());
                }
                else
                {
                    return Path.Combine(el.Parent.GetElementFolderPath(), el.Name.LocalName);
                }
            }
            else
            {
                return String.Empty;
            }
        }

        public static string GetFolderName(this XElement el)
        {
            XAttribute nameAtt = el.Attribute("name");
            if (nameAtt != null)
            {
                return nameAtt.Value;
            }
            else
            {
                return String.Empty;
            }
        }

        public static XElement ElementExt(this XElement parentElement, XName name, bool ignoreCase)
        {
            if (ignoreCase)
            {
                // Case-insensitive matching compares local names only, so children in any
                // namespace can match; the exact branch below compares the full XName, namespace
                // included.
                string nameLower = name.LocalName.ToLower();

                foreach (var el in parentElement.Elements())
                {
                    if (el.Name.LocalName.ToLower() == nameLower)
                    {
                        return el;
                    }
                }

                return null;
            }
            else
            {
                return parentElement.Element(name);
            }
        }

        public static XElement ElementOrDummy(this XElement parentElement, XName name, bool ignoreCase)
        {
            XElement elMatch = null;

            if (ignoreCase)
            {
                string nameLower = name.LocalName.ToLower();

                foreach (var el in parentElement.Elements())
                {
                    if (el.Name.LocalName.ToLower() == nameLower)
                    {
                        elMatch = el;
                        break;
                    }
                }
            }
            else
            {
                elMatch = parentElement.Element(name);
            }

            if (elMatch == null)
            {
                elMatch = new XElement(name, String.Empty);
            }

            return elMatch;
        }

        public static XElement ElementOrDummy(this XElement parentElement, XName name)
        {
            return parentElement.ElementOrDummy(name, false);
        }

        public static XAttribute AttributeEx(this XElement parentElement, XName name, bool ignoreCase)
        {
            if (ignoreCase)
            {
                string nameLower = name.LocalName.ToLower();

                foreach (var attribute in parentElement.Attributes())
                {
                    if (attribute.Name.LocalName.ToLower() == nameLower)
                    {
                        return attribute;
                    }
                }

                return null;
            }
            else
            {
                return parentElement.Attribute(name);
            }
        }

        public static XAttribute AttributeOrDummy(this XElement parentElement, XName name, bool ignoreCase)
        {
            var attribute = parentElement.AttributeEx(name, ignoreCase);
            if (attribute == null)
            {
                return new XAttribute(name, String.Empty);
            }
            else
            {
                return attribute;
            }
        }

        public static XAttribute AttributeOrDummy(this XElement parentElement, XName name)
        {
            return parentElement.AttributeOrDummy(name, false);
        }

        public static int ElementCount(this XElement parentElement)
        {
            // Counts direct children only, not deeper descendants.
            List<XElement> children = new List<XElement>(parentElement.Elements());
            return children.Count;
        }

    }
}
