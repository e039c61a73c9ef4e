using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace BelneDor
{
	/// <summary>
	/// Reads a module configuration file (root element SdkModuleConf, validated against
	/// SdkModuleConf_schema.xsd) into a parameter list, a label list and a list of areas.
	/// Usage: new CXMLReader(schemaPath); Open(xmlPath); Read(); then GetParList(),
	/// GetLabelList() and GetObmeniaListNext() until it returns null.
	/// A file that is missing, malformed or breaks the schema is refused: Open and Read return
	/// false, LastError tells why, and the getters give empty results (an empty parameter list,
	/// an empty label list, no areas), so callers that ignore the result build empty views.
	/// </summary>
	public class CXMLReader
	{
		private const string ROOT_ELEMENT = "SdkModuleConf";

		private string m_schemaPath;
		private string m_xmlPath;
		private XmlDocument m_doc;
		private string m_lastError;

		private SdkActXParList m_parList;
		private ArrayList m_labelList;
		private ArrayList m_areaList;
		private int m_areaIndex;

		public CXMLReader(string schemaPath)
		{
			m_schemaPath = schemaPath;
			m_xmlPath = null;
			m_doc = null;
			m_lastError = String.Empty;
			ClearResults();
		}

		/// <summary>
		/// Why the last Open or Read failed; empty after a success.
		/// </summary>
		public string LastError
		{
			get { return m_lastError; }
		}

		/// <summary>
		/// Loads the file and validates it against the schema given to the constructor.
		/// Returns false (and keeps nothing of the file) when the schema or the file cannot be
		/// loaded, or when the file breaks the schema; validation warnings such as an undeclared
		/// element count as errors.
		/// </summary>
		public bool Open(string xmlPath)
		{
			m_doc = null;
			m_xmlPath = xmlPath;
			m_lastError = String.Empty;
			ClearResults();

			try
			{
				if (m_schemaPath == null || m_schemaPath.Length == 0)
				{
					return Fail("no schema path given");
				}
				if (xmlPath == null || xmlPath.Length == 0)
				{
					return Fail("no configuration path given");
				}

				string schemaFile = ResolvePath(m_schemaPath);
				string xmlFile = ResolvePath(xmlPath);

				if (!File.Exists(schemaFile))
				{
					return Fail("schema not found: " + m_schemaPath);
				}
				if (!File.Exists(xmlFile))
				{
					return Fail("configuration not found: " + xmlPath);
				}

				XmlReaderSettings settings = new XmlReaderSettings();
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.XmlResolver = null;
				settings.IgnoreComments = true;
				settings.IgnoreProcessingInstructions = true;
				settings.ValidationType = ValidationType.Schema;
				settings.ValidationFlags = XmlSchemaValidationFlags.ProcessIdentityConstraints |
					XmlSchemaValidationFlags.ReportValidationWarnings;

				using (FileStream fsSchema = new FileStream(schemaFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (XmlReader schemaReader = XmlReader.Create(fsSchema))
					{
						settings.Schemas.Add(null, schemaReader);
					}
				}
				settings.Schemas.Compile();

				ArrayList errors = new ArrayList();
				settings.ValidationEventHandler += delegate(object sender, ValidationEventArgs e)
				{
					string where = "";
					if (e.Exception != null && e.Exception.LineNumber > 0)
					{
						where = " (line " + e.Exception.LineNumber + ", position " + e.Exception.LinePosition + ")";
					}
					errors.Add(e.Severity.ToString() + ": " + e.Message + where);
				};

				XmlDocument doc = new XmlDocument();
				using (FileStream fsXml = new FileStream(xmlFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					using (XmlReader xmlReader = XmlReader.Create(fsXml, settings))
					{
						doc.Load(xmlReader);
					}
				}

				if (errors.Count > 0)
				{
					// the first few messages are enough to find the fault
					int nShown = Math.Min(errors.Count, 3);
					string reason = String.Join("; ", (string[])errors.GetRange(0, nShown).ToArray(typeof(string)));
					if (errors.Count > nShown)
					{
						reason += "; ... (" + (errors.Count - nShown) + " more)";
					}
					return Fail("schema validation failed: " + reason);
				}

				if (doc.DocumentElement == null || doc.DocumentElement.Name != ROOT_ELEMENT)
				{
					return Fail("root element must be " + ROOT_ELEMENT);
				}

				m_doc = doc;
			}
			catch (Exception ex)
			{
				m_doc = null;
				return Fail(ex.GetType().Name + ": " + ex.Message);
			}

			return true;
		}

		/// <summary>
		/// Builds the parameter list, the labels and the areas from the opened file and restarts
		/// GetObmeniaListNext. Returns false, with empty results, when no valid file is open or an
		/// entry cannot be converted (e.g. a min/max that does not fit the value type).
		/// </summary>
		public bool Read()
		{
			ClearResults();

			if (m_doc == null)
			{
				if (m_lastError.Length == 0)
				{
					m_lastError = "no valid configuration open";
				}
				return false;
			}

			try
			{
				m_parList = new SdkActXParList();

				XmlElement root = m_doc.DocumentElement;

				foreach (XmlElement parSection in ChildElements(root, "Parameters"))
				{
					foreach (XmlElement parElem in ChildElements(parSection, "Parameter"))
					{
						m_parList.AddParameter(ReadParameter(parElem));
					}
				}

				foreach (XmlElement lblSection in ChildElements(root, "Labels"))
				{
					foreach (XmlElement lblElem in ChildElements(lblSection, "Label"))
					{
						m_labelList.Add(new LabelInfo(lblElem.GetAttribute("id").Trim(), lblElem.GetAttribute("text")));
					}
				}

				foreach (XmlElement areaSection in ChildElements(root, "Areas"))
				{
					foreach (XmlElement areaElem in ChildElements(areaSection, "Area"))
					{
						m_areaList.Add(ReadArea(areaElem));
					}
				}
			}
			catch (Exception ex)
			{
				ClearResults();
				return Fail(ex.GetType().Name + ": " + ex.Message);
			}

			m_lastError = String.Empty;
			return true;
		}

		/// <summary>
		/// The parameters of the file; an empty list when nothing was read.
		/// </summary>
		public SdkActXParList GetParList()
		{
			if (m_parList == null)
			{
				m_parList = new SdkActXParList();
			}
			return m_parList;
		}

		/// <summary>
		/// The labels of the file (ArrayList of LabelInfo, in file order); never null.
		/// </summary>
		public ArrayList GetLabelList()
		{
			return m_labelList;
		}

		/// <summary>
		/// The areas in file order, one per call; null after the last. The call after that null
		/// starts again with the first area.
		/// </summary>
		public ObmeniaArea GetObmeniaListNext()
		{
			if (m_areaIndex >= m_areaList.Count)
			{
				m_areaIndex = 0;
				return null;
			}
			return (ObmeniaArea)m_areaList[m_areaIndex++];
		}

		// ----------------------------------------------------------------------------------

		private void ClearResults()
		{
			m_parList = null;
			m_labelList = new ArrayList();
			m_areaList = new ArrayList();
			m_areaIndex = 0;
		}

		private bool Fail(string reason)
		{
			m_lastError = reason;
			Trace.WriteLine("CXMLReader: " + (m_xmlPath != null ? m_xmlPath + ": " : "") + reason);
			return false;
		}

		private ParInfo ReadParameter(XmlElement e)
		{
			string nameID = e.GetAttribute("id").Trim();
			TValueType valType = (TValueType)Enum.Parse(typeof(TValueType), e.GetAttribute("valueType").Trim());
			TVariableType varType = (TVariableType)Enum.Parse(typeof(TVariableType),
				GetAttr(e, "variableType", "VARIABLETYPE_DEFAULT").Trim());
			TStatusType status = ParseStatus(e.GetAttribute("status"));

			ParInfo pInfo = new ParInfo(nameID, status, varType, valType);
			pInfo.DisplayFormat = GetAttr(e, "format", "");
			pInfo.Label = GetAttr(e, "label", "");
			pInfo.Unit = GetAttr(e, "unit", "");

			if (e.HasAttribute("byteLength"))
			{
				pInfo.ByteLength = Int32.Parse(e.GetAttribute("byteLength").Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
			}

			// the type is fixed by the constructor, so the limits convert to it
			if (e.HasAttribute("min"))
			{
				pInfo.Min = ToLimit(valType, e.GetAttribute("min"));
			}
			if (e.HasAttribute("max"))
			{
				pInfo.Max = ToLimit(valType, e.GetAttribute("max"));
			}

			ArrayList entries = ChildElements(e, "Enum");
			if (entries.Count > 0 || varType != TVariableType.VARIABLETYPE_DEFAULT)
			{
				EnumRange range = new EnumRange();
				foreach (XmlElement en in entries)
				{
					long nValue = ParseNumber(en.GetAttribute("value"));
					string caption = en.GetAttribute("caption");
					if (en.HasAttribute("alarm") || en.HasAttribute("help"))
					{
						range.AddValueCapPair(nValue, new EnumAlmCapHlpTuple(en.GetAttribute("alarm"), caption, en.GetAttribute("help")));
					}
					else
					{
						range.AddValueCapPair(nValue, caption);
					}
				}
				pInfo.EnumRange = range;
			}

			return pInfo;
		}

		private ObmeniaArea ReadArea(XmlElement e)
		{
			ObmeniaArea area = new ObmeniaArea();
			area.Name = e.GetAttribute("name");
			area.WriteMenu = GetAttr(e, "writeMenu", "");

			foreach (XmlNode n in e.ChildNodes)
			{
				XmlElement c = n as XmlElement;
				if (c == null) continue;

				if (c.Name == "Group")
				{
					ObmeniaGroup group = new ObmeniaGroup();
					group.Name = c.GetAttribute("name");
					group.WriteMenu = GetAttr(c, "writeMenu", "");
					foreach (XmlElement item in ChildElements(c, "Item"))
					{
						group.Add(ReadItemID(item, TStatusCategory.PARAM));
					}
					area.Add(group);
				}
				else if (c.Name == "Item")
				{
					area.Add(ReadItemID(c, TStatusCategory.PARAM));
				}
				else if (c.Name == "Tree")
				{
					ObmeniaTreeView tree = new ObmeniaTreeView();
					foreach (XmlElement node in ChildElements(c, "Node"))
					{
						AddTreeNode(tree, node);
					}
					tree.SelectedNode = null;
					area.Add(tree);
				}
			}

			return area;
		}

		/// <summary>
		/// Adds the node under the tree's current node and then its children beneath it; the
		/// current node is the same before and after.
		/// </summary>
		private void AddTreeNode(ObmeniaTreeView tree, XmlElement e)
		{
			tree.AddChild(ReadItemID(e, TStatusCategory.LABEL));

			ArrayList children = ChildElements(e, "Node");
			if (children.Count == 0) return;

			tree.MoveToCurrent();
			foreach (XmlElement child in children)
			{
				AddTreeNode(tree, child);
			}
			tree.MoveToParent();
		}

		private static ActXItemID ReadItemID(XmlElement e, TStatusCategory defCategory)
		{
			string nameID = e.GetAttribute("id").Trim();
			long bitIndex = e.HasAttribute("bit") ? ParseNumber(e.GetAttribute("bit")) : 0;
			TStatusCategory category = defCategory;
			if (e.HasAttribute("category"))
			{
				category = (TStatusCategory)Enum.Parse(typeof(TStatusCategory), e.GetAttribute("category").Trim());
			}
			return new ActXItemID(nameID, bitIndex, category);
		}

		/// <summary>
		/// "PS_READABLE PS_WRITEABLE" or "PS_READABLE|PS_WRITEABLE" -> combined flags.
		/// </summary>
		private static TStatusType ParseStatus(string text)
		{
			string[] names = text.Split(new char[] { '|', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			if (names.Length == 0)
			{
				throw new FormatException("empty status");
			}

			TStatusType status = 0;
			foreach (string name in names)
			{
				if (!Enum.IsDefined(typeof(TStatusType), name))
				{
					throw new FormatException("unknown status flag '" + name + "'");
				}
				status |= (TStatusType)Enum.Parse(typeof(TStatusType), name);
			}
			return status;
		}

		/// <summary>
		/// Decimal or 0x hex.
		/// </summary>
		private static long ParseNumber(string text)
		{
			string s = text.Trim();
			if (s.StartsWith("0x") || s.StartsWith("0X"))
			{
				return Convert.ToInt64(s.Substring(2), 16);
			}
			return Int64.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Min/max text in the form ParInfo converts without regard to the current culture:
		/// floating types as double, string types as a length (long), the rest as text.
		/// </summary>
		private static object ToLimit(TValueType valType, string text)
		{
			string s = text.Trim();
			switch (valType)
			{
				case TValueType.VALTYPE_SINGLE:
				case TValueType.VALTYPE_DOUBLE:
					return Double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
				case TValueType.VALTYPE_STRING:
				case TValueType.VALTYPE_PACKEDASCII:
					return ParseNumber(s);
				default:
					return s;
			}
		}

		private static string GetAttr(XmlElement e, string name, string defValue)
		{
			return e.HasAttribute(name) ? e.GetAttribute(name) : defValue;
		}

		private static ArrayList ChildElements(XmlNode parent, string name)
		{
			ArrayList list = new ArrayList();
			foreach (XmlNode n in parent.ChildNodes)
			{
				if (n.NodeType == XmlNodeType.Element && n.Name == name)
				{
					list.Add(n);
				}
			}
			return list;
		}

		/// <summary>
		/// Callers build paths with '\'; where that is not the separator, the file is also
		/// looked for with the separators turned.
		/// </summary>
		private static string ResolvePath(string path)
		{
			if (File.Exists(path) || Path.DirectorySeparatorChar == '\\')
			{
				return path;
			}
			string turned = path.Replace('\\', Path.DirectorySeparatorChar);
			return File.Exists(turned) ? turned : path;
		}
	}
}
