using System;
using System.Xml;
using pririvo.Resources;
using pririvo.CustomExceptions;
using pririvo.CoreFunctions;
using System.IO;

namespace pririvo.MainFunctions
{
    /// <summary>
    /// Provides static functions which operate on XML documents
    /// </summary>
    public static class XmlFunctions
    {
        #region Public functions

        /// <summary>
        /// Returns the absolute node path of the XML node passed to this function<br />
        /// (E.g.: structureXML/sub/subsub) starting at the document element.
        /// </summary>
        /// <param name="oNode">Node object the path is wanted of.</param>
        /// <returns>Absolute pass of the XML node</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        public static string GetNodePath(XmlNode oNode)
        {
            if (oNode == null)
            {
                throw new ArgumentNullException("oNode");
            }

            string sNodePath = string.Empty;
            XmlNode oCurrNode = oNode;
            do  // Beginning from the deepest node in the tree up to the root node
            {
                // The root (the document node) has no parent and adds no name of its own, so only
                // the trailing slash is trimmed. For root/sub/leaf the loop builds "leaf/", then
                // "sub/leaf/", then "root/sub/leaf/", and the trim gives "root/sub/leaf".
                if (oCurrNode.ParentNode == null)
                {
                    // Remove the last "/" from the root node
                    sNodePath = sNodePath.TrimEnd('/');
                }
                else
                {
                    sNodePath = oCurrNode.Name + "/" + sNodePath;
                }
                oCurrNode = oCurrNode.ParentNode;
            } while (oCurrNode != null);

            return sNodePath;
        }

        /// <summary>
        /// Returns the XML document file name a node object is contained in.
        /// </summary>
        /// <param name="oNode">XML node.</param>
        /// <returns>XML document directory + file name the node comes from.</returns>
        public static string GetDocumentLocationFromNode(XmlNode oNode)
        {
            if (oNode == null)
            {
                throw new ArgumentNullException("oNode");
            }

            string sSearch = oNode.BaseURI;

            if (sSearch.StartsWith("file:///") == true)
            {
                // Replace removes every occurrence of the prefix, not only the leading one.
                // Percent-encoding in the URI is left as it is.
                sSearch = sSearch.Replace("file:///", string.Empty);
            }

            return sSearch;
        }

        /// <summary>
        /// Creates an XML node.
        /// </summary>
        /// <param name="oXMLDocument">XML document in which the node shall be created.</param>
        /// <param name="sNodeName">Tag name of the node to create.</param>
        /// <returns>The created XML node</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        public static XmlNode CreateNode(XmlDocument oXMLDocument, string sNodeName)
        {
            if (oXMLDocument == null)
            {
                throw new ArgumentNullException("oXMLDocument");
            }
            // An empty name is rejected with ArgumentNullException as well, because CreateElement
            // cannot create an element with an empty name.
            if (string.IsNullOrEmpty(sNodeName) == true)
            {
                throw new ArgumentNullException("sNodeName");
            }

            XmlNode oNewNode = oXMLDocument.CreateElement(sNodeName);
            return oNewNode;
        }

        /// <summary>
        /// Returns the text of a subnode of a node passed to this function.
        /// </summary>
        /// <param name="oParentNode">Parent node of the child node.</param>
        /// <param name="sChildNodeName">Node name of the child node.</param>
        /// <param name="bIsOptional">Set to true if the child node is optional. Otherwise set to false.</param>
        /// <param name="bMayBeEmpty">Set to true if the child node may have no text. Otherwise set to false.</param>
        /// <returns>The text of the XML child node - if the child is optional and not found the function returns string.empty</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        /// <exception cref="ObjectNotFoundException">Thrown when a parameter is passed to this function which could not be found.</exception>
        /// <exception cref="System.IO.InvalidDataException">Thrown when the node text is empty.</exception>
        public static string GetChildNodeText(XmlNode oParentNode, string sChildNodeName, bool bIsOptional, bool bMayBeEmpty)
        {
            if (oParentNode == null)
            {
                throw new ArgumentNullException("oParentNode");
            }
            if (string.IsNullOrEmpty(sChildNodeName) == true)
            {
                throw new ArgumentNullException("sChildNodeName");
            }

            string sRes = string.Empty;
            // The child name is an XPath expression evaluated relative to the parent, so a name
            // with a slash or a predicate selects deeper or filtered nodes, and only the first
            // match is used.
            XmlNode oNode = oParentNode.SelectSingleNode(sChildNodeName);
            if (oNode == null)
            {
                if (bIsOptional == false)
                {
                    throw new ObjectNotFoundException(HelperFunctions.FormatHelper(Errors.ObjNotFoundInContainer, sChildNodeName, XmlFunctions.GetNodePath(oParentNode)));
                }
                return string.Empty;
            }
            else
            {
                // InnerText joins the text of all descendants, so a child holding only elements
                // and no text counts as non-empty when those elements contain text.
                sRes = oNode.InnerText;
                // A missing optional child and an empty optional child both give string.Empty, so
                // the caller cannot tell the two cases apart.
                if ((string.IsNullOrEmpty(sRes) == true) && (bMayBeEmpty == false))
                {
                    throw new System.IO.InvalidDataException(HelperFunctions.FormatHelper(Errors.XmlValueEmpty, sChildNodeName, XmlFunctions.GetNodePath(oParentNode), XmlFunctions.GetDocumentLocationFromNode(oParentNode)));
                }
                return (sRes);
            }
        }

        /// <summary>
        /// Checks whether a particular child node of another node object exists.
        /// </summary>
        /// <param name="oParentNode">Parent node of the child node.</param>
        /// <param name="sChildNodeName">Node name of the child node.</param>
        /// <returns>True if the child node exists, otherwise false</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        public static bool ChildNodeExists(XmlNode oParentNode, string sChildNodeName)
        {
            if (oParentNode == null)
            {
                throw new ArgumentNullException("oParentNode");
            }
            if (string.IsNullOrEmpty(sChildNodeName) == true)
            {
                throw new ArgumentNullException("sChildNodeName");
            }

            XmlNode oChild = oParentNode.SelectSingleNode(sChildNodeName);
            if (oChild == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the distinct value of the named attribute in an attribute sub node of a XmlNode.
        /// </summary>
        /// <param name="oNode">Node path identifier, in XPath syntax, of an XML node element which contains the attribute with the wanted name.</param>
        /// <param name="sAttributeName">Name of the attribute of which the value is returned by this function.</param>
        /// <param name="bIsOptional">Set to true if the attribute is optional. Otherwise set to false.</param>
        /// <param name="bMayBeEmpty">Set to true if the attribute may have no value. Otherwise set to false.</param>
        /// <returns>Value of the named attribute, string.Empty if the attribute is optional and not found</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        /// <exception cref="ObjectNotFoundException">Thrown when an object could not be found.</exception>
        /// <exception cref="System.IO.InvalidDataException">Thrown when content is invalid, e.g. attribute value is empty."</exception>
        public static string GetAttributeValue(XmlNode oNode, string sAttributeName, bool bIsOptional, bool bMayBeEmpty)
        {
            if (oNode == null)
            {
                throw new ArgumentNullException("oNode");
            }

            if (string.IsNullOrEmpty(sAttributeName) == true)
            {
                throw new ArgumentNullException("sAttributeName");
            }

            string sRes = string.Empty;

            // Attribute names are matched case-insensitively with the current culture's lowercase
            // rules. If several attributes differ only in case, the first one in document order
            // wins.
            foreach (XmlAttribute oAttrib in oNode.Attributes)
            {
                if (oAttrib.Name.ToLower() == sAttributeName.ToLower())
                {
                    sRes = oAttrib.Value;
                    if ((string.IsNullOrEmpty(sRes) == true) && (bMayBeEmpty == false))
                    {
                        throw new System.IO.InvalidDataException(HelperFunctions.FormatHelper(Errors.XmlValueEmpty, sAttributeName, XmlFunctions.GetNodePath(oNode), XmlFunctions.GetDocumentLocationFromNode(oNode)));
                    }
                    return (sRes);
                }
            }

            // An optional attribute that is absent returns string.Empty, the same value as an
            // attribute that is present but empty when empty values are allowed.
            if (bIsOptional == false)
            {
                throw new ObjectNotFoundException(HelperFunctions.FormatHelper(Errors.ObjNotFoundInContainer, sAttributeName, XmlFunctions.GetNodePath(oNode)));
            }
            else
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Returns the text of a node object.
        /// </summary>
        /// <param name="oNode">Reference to the requested node object.</param>
        /// <param name="bMayBeEmpty">Set to true if the node may have no text. Otherwise set to false.</param>
        /// <returns>The text of the node</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        /// <exception cref="System.IO.InvalidDataException">Thrown when an argument passed to the function contains invalid data."</exception>
        public static string GetNodeText(XmlNode oNode, bool bMayBeEmpty)
        {
            if (oNode == null)
            {
                throw new ArgumentNullException("oNode");
            }

            // ReSharper disable once AssignNullToNotNullAttribute
            string sNodeText = oNode.InnerText;

            if ((string.IsNullOrEmpty(sNodeText) == true) && (bMayBeEmpty == false))
            {
                throw new System.IO.InvalidDataException(HelperFunctions.FormatHelper(Errors.XmlNodeTextEmpty, XmlFunctions.GetNodePath(oNode), XmlFunctions.GetDocumentLocationFromNode(oNode)));
            }

            return (sNodeText);
        }

        /// <summary>
        /// Returns a reference to a subnode of an XML node object
        /// </summary>
        /// <param name="oParentNode">Parent node of the child node.</param>
        /// <param name="sChildNodeName">Node name of the child node.</param>
        /// <param name="bIsOptional">Set to true if the object shall be considered to be optional. Otherwise set to false</param>
        /// <returns>Reference to XML child node</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        /// <exception cref="ObjectNotFoundException">Thrown when an object could not be found and the usage of the object is not optional - see bIsOptional.</exception>
        public static XmlNode GetChildNode(XmlNode oParentNode, string sChildNodeName, bool bIsOptional)
        {
            if (oParentNode == null)
            {
                throw new ArgumentNullException("oParentNode");
            }
            if (string.IsNullOrEmpty(sChildNodeName) == true)
            {
                throw new ArgumentNullException("sChildNodeName");
            }

            XmlNode oChild = oParentNode.SelectSingleNode(sChildNodeName);
            // For an optional child that is not found, null is returned rather than an exception,
            // so callers must check the result for null.
            if ((oChild == null) &&
                (bIsOptional == false))
            {
                throw new ObjectNotFoundException(HelperFunctions.FormatHelper(Errors.XmlChildNodeNotFound, sChildNodeName, XmlFunctions.GetNodePath(oParentNode), XmlFunctions.GetDocumentLocationFromNode(oParentNode)));
            }
            return (oChild);
        }

        /// <summary>
        /// Returns references to subnodes of a parent node within an XML structure.
        /// </summary>
        /// <param name="oParentNode">Parent node within an XML structure of the child nodes.</param>
        /// <param name="sChildNodeName">Node name of the child nodes.</param>
        /// <param name="bIsOptional">Set to true if the particular child nodes shall be considered to be optional. Otherwise set to false</param>
        /// <returns>Reference to XML child nodes</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        /// <exception cref="ObjectNotFoundException">Thrown when an object could not be found and the usage of the object is not optional - see bIsOptional.</exception>
        public static XmlNodeList GetChildNodes(XmlNode oParentNode, string sChildNodeName, bool bIsOptional)
        {
            if (oParentNode == null)
            {
                throw new ArgumentNullException("oParentNode");
            }
            if (string.IsNullOrEmpty(sChildNodeName) == true)
            {
                throw new ArgumentNullException("sChildNodeName");
            }

            XmlNodeList oChildren = oParentNode.SelectNodes(sChildNodeName);
            // SelectNodes returns an empty list rather than null when nothing matches, so an
            // optional lookup with no matches yields a list with Count 0.
            if ((oChildren.Count == 0) &&
                (bIsOptional == false))
            {
                throw new ObjectNotFoundException(HelperFunctions.FormatHelper(Errors.XmlChildNodeNotFound, sChildNodeName, XmlFunctions.GetNodePath(oParentNode), XmlFunctions.GetDocumentLocationFromNode(oParentNode)));
            }
            return (oChildren);
        }

        /// <summary>
        /// Creates an XML node and adds it to a parent node.
        /// </summary>
        /// <param name="oXMLDocument">XML document in which the node shall be created.</param>
        /// <param name="oParentNode">Parent node to which the new node shall be added.</param>
        /// <param name="sNodeName">Tag name of the node to create.</param>
        /// <param name="bAddAtFirstPos">Set to true if the node shall be added in front of all other child nodes. Otherwise set to false and the new node is appended to the end of all other child nodes.</param>
        /// <returns>The created and added XML node</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        public static XmlNode CreateAndAddNode(XmlDocument oXMLDocument, XmlNode oParentNode, string sNodeName, bool bAddAtFirstPos)
        {
            if (oXMLDocument == null)
            {
                throw new ArgumentNullException("oXMLDocument");
            }
            if (oParentNode == null)
            {
                throw new ArgumentNullException("oParentNode");
            }
            if (string.IsNullOrEmpty(sNodeName) == true)
            {
                throw new ArgumentNullException("sNodeName");
            }

            XmlNode oNewNode = CreateNode(oXMLDocument, sNodeName);
            if (bAddAtFirstPos == true)
            {
                // When the parent has no children, FirstChild is null and InsertBefore then
                // appends, so an insert at the first position also works on an empty parent.
                oParentNode.InsertBefore(oNewNode, oParentNode.FirstChild);
            }
            else
            {
                oParentNode.AppendChild(oNewNode);
            }
            return oNewNode;
        }

        /// <summary>
        /// Creates an XML node, adds it to a parent node and fills it with node text.
        /// </summary>
        /// <param name="oXMLDocument">XML document in which the node shall be created.</param>
        /// <param name="oParentNode">Parent node to which the new node shall be added.</param>
        /// <param name="sNodeName">Name of the node to create.</param>
        /// <param name="bAddAtFirstPos">Set to true if the node shall be added in front of all other child nodes. Otherwise set to false and the new node is appended to the end of all other child nodes.</param>
        /// <param name="sNodeText">Text of the new node.</param>
        /// <returns>The created and added XML node</returns>
        public static XmlNode CreateAndAddNode(XmlDocument oXMLDocument, XmlNode oParentNode, string sNodeName, bool bAddAtFirstPos, string sNodeText)
        {
            if (oXMLDocument == null)
            {
                throw new ArgumentNullException("oXMLDocument");
            }
            if (oParentNode == null)
            {
                throw new ArgumentNullException("oParentNode");
            }
            if (string.IsNullOrEmpty(sNodeName) == true)
            {
                throw new ArgumentNullException("sNodeName");
            }
            if (sNodeText == null)
            {
                throw new ArgumentNullException("sNodeText");
            }

            XmlNode oNode = CreateNode(oXMLDocument, sNodeName);
            // The text is set before the node is attached, so the parent never holds the node
            // without its text. Setting InnerText escapes markup characters rather than parsing
            // them.
            oNode.InnerText = sNodeText;

            if (bAddAtFirstPos == true)
            {
                oParentNode.InsertBefore(oNode, oParentNode.FirstChild);
            }
            else
            {
                oParentNode.AppendChild(oNode);
            }
            return oNode;
        }

        /// <summary>
        /// Adds an attribute to an XML node.
        /// </summary>
        /// <param name="oXMLDocument">XML document in which the attribute shall be created.</param>
        /// <param name="oParentNode">Node to which the new attribute shall be added.</param>
        /// <param name="sAttributeName">Name of the attribute.</param>
        /// <param name="sAttributeValue">Value of the attribute.</param>
        /// <returns>The added attribute</returns>
        /// <exception cref="ArgumentNullException">Thrown when a parameter is passed to this function which must not have value null.</exception>
        public static XmlAttribute AddAttribute(XmlDocument oXMLDocument, XmlNode oParentNode, string sAttributeName, string sAttributeValue)
        {
            if (oXMLDocument == null)
            {
                throw new ArgumentNullException("oXMLDocument");
            }
            if (oParentNode == null)
            {
                throw new ArgumentNullException("oParentNode");
            }
            if (string.IsNullOrEmpty(sAttributeName) == true)
            {
                throw new ArgumentNullException("sAttributeName");
            }
            if (sAttributeValue == null)
            {
                throw new ArgumentNullException("sAttributeValue");
            }

            // The attribute is created by the owning document so that it can be appended to a node
            // of that document. Appending an attribute whose name already exists on the node
            // replaces the existing attribute.
            XmlAttribute oAttr = oXMLDocument.CreateAttribute(sAttributeName);
            oAttr.Value = sAttributeValue;
            oParentNode.Attributes.Append(oAttr);

            return oAttr;
        }
        #endregion
    }
}
