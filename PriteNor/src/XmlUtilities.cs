/*
 * Loads XML files and finds elements in them, and converts between child elements and
 * OrderedDictionary entries. Each reader opens the file read-only while letting others keep it
 * open for writing, and loads it with the resolver cleared. It then matches names at one depth.
 * FindXmlNodeWithNameContainingTag and FindXmlTagNode search root children,
 * NodeWithNameContainingTag searches grandchildren, and FindXmlTagInnerText searches any depth by
 * exact name. The substring searches keep the last match, and each reader returns null when
 * anything fails.
 */
using System;

using System.IO;
using System.Linq;
using System.Xml;
using System.Collections.Specialized;
using System.Collections.Generic;


namespace PriteNor
{
    public class XmlUtilities
    {
        /// <summary>
        /// RemoveAll strips a matching node's children and attributes but leaves the node in place,
        /// so the list being walked is not changed. The recursion reaches every depth, and the
        /// match is by substring, so "Clip" also hits "ClipMeta".
        /// </summary>
        public static void DeleteChildNode(string nodeToDelete, XmlNode rootNode)
        {
            foreach (XmlNode childNode in rootNode.ChildNodes)
            {
                if (childNode.Name.Contains(nodeToDelete))
                {
                    childNode.RemoveAll();
                }
                DeleteChildNode(nodeToDelete, childNode);
            }
        }


        public static XmlElement CreateElement(ref XmlDocument parentDocument, OrderedDictionary children, string elementTitle)
        {
            // The element is created by the document but not attached, so the caller must append
            // it. Keys become child names and values their text, in insertion order. {Name: "A",
            // Rate: 30} gives children <Name>A</Name><Rate>30</Rate>. A key that is not a valid
            // XML name makes CreateElement throw.
            XmlElement thisNode = parentDocument.CreateElement(elementTitle);

            object[] keys = new object[children.Keys.Count];
            children.Keys.CopyTo(keys, 0);

            object[] values = new object[children.Values.Count];
            children.Values.CopyTo(values, 0);

            if (values.Count() != keys.Count())
                return thisNode;

            for (int i = 0; i < keys.Count(); i++)
            {
                XmlNode child = parentDocument.CreateElement(keys[i].ToString());
                child.InnerText = values[i].ToString();
                thisNode.AppendChild(child);
            }
            return thisNode;
        }


        public static OrderedDictionary DictionaryFromXmlNode(XmlNode node)
        {
            OrderedDictionary returnDictionary = new OrderedDictionary();

            foreach (XmlNode child in node.ChildNodes)
            {
                // Keys are node names, so text nodes appear as "#text". Two children with the same
                // name make Add throw.
                returnDictionary.Add(child.Name, child.InnerText);
            }
            return returnDictionary;
        }


        public static XmlNode FindXmlNodeWithNameContainingTag(FileInfo xmlFile, string tag)
        {
            try
            {
                // FileShare.ReadWrite lets the file be read while another process holds it open.
                // The stream is closed once the document is loaded.
                FileStream sourceXmlFile = new FileStream(xmlFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                XmlDocument thisDocument = new XmlDocument();
                // Clearing the resolver keeps Load from fetching external DTDs or entities.
                thisDocument.XmlResolver = null;
                using (sourceXmlFile)
                {
                    thisDocument.Load(sourceXmlFile);
                }
                XmlNode returnNode = null;

                XmlElement root = thisDocument.DocumentElement;

                // assumes that we are only interested in the subtags of root
                foreach (XmlNode tagNode in root.ChildNodes)
                {
                    // The match is by substring and the last match wins, so a search for "Rate"
                    // returns the last root child whose name contains it, such as "FrameRate".
                    if (tagNode.Name.Contains(tag))
                    {
                        returnNode = tagNode;
                    }
                }
                return returnNode;
            }
            catch
            {
            }

            return null;
        }


        public static List<XmlNode> AllChildrenForNode(XmlNode node)         
        {
            // Copies the children into a List, so the result does not track later changes to the
            // node. A node without children gives an empty list.
            List<XmlNode> returnList = new List<XmlNode>();

            if (node.ChildNodes.Count > 0)
            {
                foreach (XmlNode child in node.ChildNodes)
                {
                  returnList.Add(child);
                }
            }

            return returnList;
        }


        public static XmlNode NodeWithNameContainingTag(FileInfo xmlFile, string xmlTag)
        {
            try
            {
                FileStream sourceXmlFile = new FileStream(xmlFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                XmlDocument thisDocument = new XmlDocument();
                thisDocument.XmlResolver = null;
                using (sourceXmlFile)
                {
                    thisDocument.Load(sourceXmlFile);
                }
                XmlNode returnNode = null;

                XmlElement root = thisDocument.DocumentElement;

                // looks at the children of the subtags of root
                List<XmlNode> allXMLTags = new List<XmlNode>();

                // Only grandchildren of the root are compared, never the root's own children. A
                // failure is written to the console before null is returned.
                XmlNodeList rootSubTags = root.ChildNodes;
                foreach (XmlNode subTag in rootSubTags)
                {
                    List<XmlNode> secondaryTags = AllChildrenForNode(subTag);
                    allXMLTags.AddRange(secondaryTags);
                }

                foreach (XmlNode allTagsNode in allXMLTags)
                {
                    if (allTagsNode.Name.Contains(xmlTag))
                    {
                        returnNode = allTagsNode;
                    }
                }
                return returnNode;
            }
            catch (Exception e)
            {
                Console.Write(e.ToString());
            }

            return null;
        }


        public static XmlNode FindXmlTagNode(FileInfo xmlFile, string xmlTag)
        {
            try
            {
                FileStream sourceXmlFile = new FileStream(xmlFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                XmlDocument thisDocument = new XmlDocument();
                thisDocument.XmlResolver = null;
                using (sourceXmlFile)
                {
                    thisDocument.Load(sourceXmlFile);
                }
                XmlNode returnNode = null;

                XmlElement root = thisDocument.DocumentElement;
                XmlNodeList rootSubTags = root.ChildNodes;

                // Same search as FindXmlNodeWithNameContainingTag; the Sony frame-rate readers
                // call this one with LtcChangeTable and VideoFormat.
                foreach (XmlNode node in rootSubTags)
                {
                    if (node.Name.Contains(xmlTag))
                        returnNode = node;
                }

                return returnNode;
            }
            catch
            {

            }

            return null;
        }


        public static string FindXmlTagInnerText(FileInfo xmlFile, string xmlTag)
		{
            return FindXmlTagInnerText(xmlFile.FullName, xmlTag);
		}


        public static string FindXmlTagInnerText(string xmlFile, string xmlTag)
		{
			try
			{
				FileStream sourceXmlFile = new FileStream(xmlFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

				XmlDocument thisDocument = new XmlDocument();
				thisDocument.XmlResolver = null;
				using (sourceXmlFile)
				{
					thisDocument.Load(sourceXmlFile);
				}
				// Matches the exact name at any depth and takes the first in document order. With
				// no match, the index gives null, so InnerText throws into the catch and null is
				// returned.
				XmlNodeList allNodes = thisDocument.GetElementsByTagName(xmlTag);
				XmlNode theNode = allNodes[0];

				return theNode.InnerText;
			}
			catch
			{

			}

			return null;
		}
    }
}
