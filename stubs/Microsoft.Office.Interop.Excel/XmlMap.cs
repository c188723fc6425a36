// Stand-in for Excel's lists and XML maps (Microsoft.Office.Interop.Excel), done for real: a list is
// made from the selection, its totals row sums (or counts) its visible data rows; an XML map reads
// its schema and binds the target namespace to the prefix ns1; ImportXml raises BeforeXmlImport,
// then fills the mapped single cells and the mapped lists: one row per element that repeats (the
// columns' deepest common element below a repeating schema element), each column from its XPath
// relative to that element; a column mapped above it gets its one value in every row.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;

namespace Microsoft.Office.Interop.Excel
{
	public class ListObjects
	{
		Worksheet sheet;
		internal List<ListObject> List = new List<ListObject>();

		internal ListObjects(Worksheet sheet)
		{
			this.sheet = sheet;
		}

		public int Count { get { return List.Count; } }

		public ListObject this[object Index]
		{
			get { return Index is string ? List.First(l => l.Name == (string)Index) : List[(int)Index - 1]; }
		}

		// Without a source, the list is the selection: its first row the header (blank headers
		// become Column1, Column2, ...), no data rows yet.
		public ListObject Add(XlListObjectSourceType SourceType, object Source, object LinkSource, XlYesNoGuess XlListObjectHasHeaders, object Destination)
		{
			// Source, SourceType, LinkSource, the header guess and Destination are all ignored, so
			// the list always covers the current selection; in Excel, a Source range given with
			// xlSrcRange sets the list's range.
			Range selection = (Range)sheet.Book.Application.Selection;
			ListObject list = new ListObject { Sheet = sheet, Top = selection.R1, Left = selection.C1, Name = "List" + (List.Count + 1) };
			for (int c = selection.C1; c <= selection.C2; c++)
			{
				list.ListColumns.List.Add(new ListColumn { List = list, Index = c - selection.C1 + 1 });
				if (sheet.Value(list.Top, c) == null)
					list.ListColumns.List.Last().Name = "Column" + (c - selection.C1 + 1);
			}
			List.Add(list);
			return list;
		}
	}

	public class ListObject
	{
		internal Worksheet Sheet;
		internal int Top, Left, Rows;

		public string Name { get; set; }
		public bool ShowTotals { get; set; }
		public ListColumns ListColumns { get; } = new ListColumns();
		public Range Range { get { return Rect(Top, TotalsRow - (ShowTotals ? 0 : 1)); } }
		public Range HeaderRowRange { get { return Rect(Top, Top); } }
		public Range DataBodyRange { get { return Rect(Top + 1, Top + Rows); } }
		public Range TotalsRowRange { get { return ShowTotals ? Rect(TotalsRow, TotalsRow) : null; } }
		public Range ListRows { get { return DataBodyRange.Rows; } }

		internal int TotalsRow { get { return Top + Rows + 1; } }

		Range Rect(int first, int last)
		{
			return new Range(Sheet, first, Left, last, Left + ListColumns.List.Count - 1);
		}

		internal object Total(int column)
		{
			XlTotalsCalculation calculation = ListColumns.List[column - Left].TotalsCalculation;
			if (calculation == XlTotalsCalculation.xlTotalsCalculationNone)
				return null;
			double sum = 0, count = 0;
			for (int r = Top + 1; r <= Top + Rows; r++)
			{
				object value = Sheet.Value(r, column);
				if (Sheet.HiddenRows.Contains(r) || value == null || value as string == "")
					continue;
				count++;
				if (!(value is string))
					sum += Convert.ToDouble(value);
			}
			// Only Count gives a count here, and every other calculation gives the sum, whereas
			// Excel works out averages, minimums, maximums and the rest.
			return calculation == XlTotalsCalculation.xlTotalsCalculationCount ? count : sum;
		}

		// Replaces the data rows.
		internal void Fill(List<object[]> rows)
		{
			DataBodyRange.set_Value(Missing.Value, null);
			Rows = rows.Count;
			for (int r = 0; r < rows.Count; r++)
				for (int c = 0; c < rows[r].Length; c++)
					DataBodyRange[r + 1, c + 1].set_Value(Missing.Value, rows[r][c]);
		}
	}

	public class ListColumns
	{
		internal List<ListColumn> List = new List<ListColumn>();

		public ListColumn this[object Index]
		{
			// Only a number works here; Excel also accepts a column name, which in this stub fails
			// the int cast.
			get { return List[(int)Index - 1]; }
		}
	}

	public class ListColumn
	{
		internal ListObject List;
		internal int Index;
		internal XmlMap Map;
		internal string Path;

		public string Name
		{
			get { return Convert.ToString(Header.get_Value(Missing.Value)); }
			set { Header.set_Value(Missing.Value, value); }
		}

		public XlTotalsCalculation TotalsCalculation { get; set; }
		public Range Range { get { return List.Range.get_Offset(0, Index - 1).Rows; } }
		public XPath XPath { get { return new XPath { Column = this }; } }

		Range Header { get { return List.HeaderRowRange[1, Index]; } }
	}

	public class XPath
	{
		internal Range Cell;
		internal ListColumn Column;

		// Binds the cell or the list column to the map's element; the prefixes in the XPath are the
		// map's (ns1) or those SelectionNamespace declares ("xmlns:p='uri'").
		public void SetValue(XmlMap Map, string XPath, object SelectionNamespace, object Repeating)
		{
			foreach (Match declaration in Regex.Matches(SelectionNamespace as string ?? "", "xmlns:(\\w+)=['\"]([^'\"]*)['\"]"))
				Map.Namespaces.AddNamespace(declaration.Groups[1].Value, declaration.Groups[2].Value);
			// Repeating is ignored here: a list column is always bound as repeating and a cell as
			// single, whereas Excel takes that choice from the argument.
			if (Column != null)
			{
				Column.Map = Map;
				Column.Path = XPath;
			}
			else
				Map.Cells.Add(new KeyValuePair<Range, string>(Cell, XPath));
		}
	}

	public class XmlMaps
	{
		Workbook book;
		List<XmlMap> maps = new List<XmlMap>();

		internal XmlMaps(Workbook book)
		{
			this.book = book;
		}

		// A map of the schema's element root, named "<root>_Map" (then "<root>_Map1", ...).
		public XmlMap Add(string Schema, object RootElementName)
		{
			XmlMap map = new XmlMap(book, Schema, (string)RootElementName);
			for (int n = 1; maps.Any(m => m.Name == map.Name); n++)
				map.Name = RootElementName + "_Map" + n;
			maps.Add(map);
			return map;
		}

		public XmlMap this[object Index]
		{
			get { return Index is string ? maps.First(m => m.Name == (string)Index) : maps[(int)Index - 1]; }
		}
	}

	public class XmlMap
	{
		Workbook book;
		HashSet<string> repeating = new HashSet<string>(), numeric = new HashSet<string>();
		internal XmlNamespaceManager Namespaces = new XmlNamespaceManager(new NameTable());
		internal List<KeyValuePair<Range, string>> Cells = new List<KeyValuePair<Range, string>>();

		public string Name { get; set; }
		public Application Application { get { return book.Application; } }
		/// <summary>
		/// These flags are only stored, so import neither widens columns nor checks the data
		/// against the schema, as Excel does when they are true.
		/// </summary>
		public bool AdjustColumnWidth { get; set; } = true;
		public bool ShowImportExportValidationErrors { get; set; } = true;

		internal XmlMap(Workbook book, string schemaFile, string root)
		{
			this.book = book;
			Name = root + "_Map";
			XmlSchemaSet schemas = new XmlSchemaSet();
			XmlSchema schema = schemas.Add(null, schemaFile);
			schemas.Compile();
			Namespaces.AddNamespace("ns1", schema.TargetNamespace);
			XmlSchemaElement rootElement = (XmlSchemaElement)schemas.GlobalElements[new XmlQualifiedName(root, schema.TargetNamespace)];
			if (rootElement == null)
				throw new ArgumentException("The schema has no element " + root);
			Read(schemas, rootElement, "", false);
		}

		// Notes which element paths repeat and which hold numbers.
		void Read(XmlSchemaSet schemas, XmlSchemaElement element, string path, bool repeats)
		{
			if (!element.RefName.IsEmpty)
				element = (XmlSchemaElement)schemas.GlobalElements[element.RefName];
			path += "/" + element.QualifiedName.Name;
			if (repeats)
				repeating.Add(path);
			XmlSchemaComplexType type = element.ElementSchemaType as XmlSchemaComplexType;
			// Only xs:int and xs:decimal leaves become numbers here, and other numeric schema
			// types stay text, unlike in Excel.
			if (type == null && (element.ElementSchemaType.TypeCode == XmlTypeCode.Int || element.ElementSchemaType.TypeCode == XmlTypeCode.Decimal))
				numeric.Add(path);
			XmlSchemaGroupBase group = type == null ? null : type.ContentTypeParticle as XmlSchemaGroupBase;
			if (group != null)
				foreach (XmlSchemaParticle child in group.Items)
					if (child is XmlSchemaElement)
						Read(schemas, (XmlSchemaElement)child, path, group.MaxOccurs > 1 || child.MaxOccurs > 1);
		}

		public void ImportXml(string XmlData, object Overwrite)
		{
			// Overwrite is ignored and the lists' rows are always replaced, whereas Excel with
			// Overwrite false appends them; Excel also returns an import result, and this stub
			// returns nothing.
			if (!book.ImportAllowed(this))
				return;
			XmlDocument data = new XmlDocument();
			data.LoadXml(XmlData);
			foreach (KeyValuePair<Range, string> cell in Cells)
				cell.Key.set_Value(Missing.Value, Value(data, cell.Value));
			foreach (Worksheet sheet in book.Sheets)
				foreach (ListObject list in sheet.ListObjects.List.Where(l => l.ListColumns.List.Any(c => c.Map == this)))
				{
					List<ListColumn> columns = list.ListColumns.List;
					string[] rowPath = null;
					foreach (ListColumn column in columns.Where(c => c.Map == this && Repeats(c.Path)))
					{
						string[] parent = Steps(column.Path).Reverse().Skip(1).Reverse().ToArray();
						rowPath = rowPath == null ? parent : rowPath.TakeWhile((step, i) => i < parent.Length && parent[i] == step).ToArray();
					}
					string rowXPath = "/" + string.Join("/", rowPath ?? new string[0]);
					List<object[]> rows = new List<object[]>();
					foreach (XmlNode row in data.SelectNodes(rowXPath, Namespaces))
						rows.Add(columns.Select(c => c.Map != this ? null : c.Path.StartsWith(rowXPath + "/")
							? Value(row, c.Path.Substring(rowXPath.Length + 1), c.Path) : Value(data, c.Path)).ToArray());
					list.Fill(rows);
				}
		}

		static string[] Steps(string xpath)
		{
			return xpath.Trim('/').Split('/');
		}

		static string Local(string xpath)
		{
			return Regex.Replace(xpath, "\\w+:", "");
		}

		bool Repeats(string xpath)
		{
			string path = "";
			return Steps(Local(xpath)).Any(step => repeating.Contains(path += "/" + step));
		}

		object Value(XmlNode context, string xpath, string fullPath = null)
		{
			XmlNode node = context.SelectSingleNode(xpath, Namespaces);
			if (node == null)
				return null;
			return numeric.Contains(Local(fullPath ?? xpath)) ? (object)double.Parse(node.InnerText, CultureInfo.InvariantCulture) : node.InnerText;
		}
	}
}
