// Stand-in for Excel (Microsoft.Office.Interop.Excel): the application, workbook, sheets and the
// objects on them that 003's code behind calls, and what the host does: load a workbook from its
// plain XML description and raise the workbook's events. Done for real: the active sheet and the
// selection, sheet names, sheet copies with their cells, names, hyperlinks and shapes. Protection,
// screen updating and the pivot's source are only kept.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Vbe.Interop.Forms;

namespace Microsoft.Office.Interop.Excel
{
	public delegate void WorkbookEvents_OpenEventHandler();
	public delegate void WorkbookEvents_SheetFollowHyperlinkEventHandler(object Sh, Hyperlink Target);
	public delegate void WorkbookEvents_BeforeXmlImportEventHandler(XmlMap Map, string Url, bool IsRefresh, ref bool Cancel);
	public delegate void WorkbookEvents_BeforeCloseEventHandler(ref bool Cancel);

	public class Application
	{
		public bool ScreenUpdating { get; set; } = true;
		public Workbook ActiveWorkbook { get; internal set; }
		public object ActiveSheet { get { return ActiveWorkbook.ActiveSheet; } }
		public object Selection { get; internal set; }
	}

	public class Workbook
	{
		public event WorkbookEvents_OpenEventHandler Open;
		public event WorkbookEvents_SheetFollowHyperlinkEventHandler SheetFollowHyperlink;
		public event WorkbookEvents_BeforeXmlImportEventHandler BeforeXmlImport;
		public event WorkbookEvents_BeforeCloseEventHandler BeforeClose;

		public Application Application { get; private set; }
		public string Path { get; private set; }
		public Sheets Sheets { get; } = new Sheets();
		public Sheets Worksheets { get { return Sheets; } }
		public XmlMaps XmlMaps { get; private set; }
		public object ActiveSheet { get; internal set; }

		// The host loads the workbook file: its maps, then each sheet's cells (a sheet-scoped name,
		// a hyperlink), shapes, buttons, pivot tables and lists mapped to a map.
		public Workbook(Application application, string file)
		{
			Application = application;
			application.ActiveWorkbook = this;
			Path = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(file));
			XmlMaps = new XmlMaps(this);
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			foreach (XmlElement map in doc.SelectNodes("/workbook/map"))
				XmlMaps.Add(System.IO.Path.Combine(Path, map.GetAttribute("schema")), map.GetAttribute("root")).Name = map.GetAttribute("name");
			foreach (XmlElement s in doc.SelectNodes("/workbook/sheet"))
			{
				Worksheet sheet = new Worksheet(this) { Name = s.GetAttribute("name") };
				Sheets.List.Add(sheet);
				foreach (XmlElement e in s.SelectNodes("*"))
				{
					string name = e.GetAttribute("name"), at = e.GetAttribute("ref");
					if (e.Name == "cell")
					{
						Range cell = sheet.get_Range(at, Missing.Value);
						if (e.InnerText != "")
							cell.set_Value(Missing.Value, e.InnerText);
						if (name != "")
							sheet.Names[name] = at;
						if (e.HasAttribute("link"))
							sheet.Hyperlinks.Add(cell, "", e.GetAttribute("link"), Missing.Value, Missing.Value);
					}
					else if (e.Name == "shape")
						sheet.ShapeNames.Add(name);
					else if (e.Name == "button")
						sheet.Controls[name] = new OLEObject { Object = new CommandButton { Caption = e.InnerText } };
					else if (e.Name == "pivot")
						sheet.Pivots.Add(new PivotTable());
					else if (e.Name == "list")
					{
						sheet.get_Range(at, Missing.Value).Select();
						ListObject list = sheet.ListObjects.Add(XlListObjectSourceType.xlSrcRange, Missing.Value, Missing.Value, XlYesNoGuess.xlGuess, Missing.Value);
						XmlNodeList columns = e.SelectNodes("column");
						for (int i = 1; i <= columns.Count; i++)
						{
							XmlElement column = (XmlElement)columns[i - 1];
							list.ListColumns[i].Name = column.GetAttribute("name");
							list.ListColumns[i].XPath.SetValue(XmlMaps[e.GetAttribute("map")], column.GetAttribute("xpath"), Missing.Value, true);
						}
					}
				}
				sheet.Visible = s.GetAttribute("visible") == "false" ? XlSheetVisibility.xlSheetHidden : XlSheetVisibility.xlSheetVisible;
			}
			ActiveSheet = Sheets[1];
		}

		// The host's part once the code behind has started: the workbook has opened.
		public void RaiseOpen()
		{
			if (Open != null)
				Open();
		}

		// The user closes the workbook; false when BeforeClose cancels it.
		public bool Close()
		{
			bool cancel = false;
			if (BeforeClose != null)
				BeforeClose(ref cancel);
			return !cancel;
		}

		internal void FollowedHyperlink(Worksheet sheet, Hyperlink link)
		{
			if (SheetFollowHyperlink != null)
				SheetFollowHyperlink(sheet, link);
		}

		internal bool ImportAllowed(XmlMap map)
		{
			bool cancel = false;
			if (BeforeXmlImport != null)
				BeforeXmlImport(map, null, false, ref cancel);
			return !cancel;
		}
	}

	public class Sheets : IEnumerable
	{
		internal List<Worksheet> List = new List<Worksheet>();

		public int Count { get { return List.Count; } }

		// By 1-based position or by name.
		public object this[object index]
		{
			// An unknown name throws InvalidOperationException here rather than Excel's
			// COMException, and names compare case-sensitively, whereas Excel ignores case.
			get { return index is string ? List.First(s => s.Name == (string)index) : List[(int)index - 1]; }
		}

		public IEnumerator GetEnumerator()
		{
			return List.GetEnumerator();
		}
	}

	public class Worksheet
	{
		internal Workbook Book;
		internal Dictionary<long, object> Cells = new Dictionary<long, object>();
		internal Dictionary<string, string> Names = new Dictionary<string, string>();
		internal List<Hyperlink> Links = new List<Hyperlink>();
		internal HashSet<int> HiddenRows = new HashSet<int>();
		internal List<string> ShapeNames = new List<string>();
		internal Dictionary<string, OLEObject> Controls = new Dictionary<string, OLEObject>();
		internal List<PivotTable> Pivots = new List<PivotTable>();
		string name;

		internal Worksheet(Workbook book)
		{
			Book = book;
			ListObjects = new ListObjects(this);
		}

		public string Name
		{
			get { return name; }
			set
			{
				// The duplicate check is case-sensitive and length and characters are not checked,
				// while Excel also refuses a name differing only in case, longer than 31
				// characters or holding characters such as : or /.
				if (Book.Sheets.List.Any(s => s != this && s.Name == value))
					throw new COMException("Cannot rename a sheet to the same name as another sheet.");
				name = value;
			}
		}

		public XlSheetVisibility Visible { get; set; }
		public bool ProtectContents { get; private set; }
		public ListObjects ListObjects { get; private set; }
		public Hyperlinks Hyperlinks { get { return new Hyperlinks(this, null); } }
		public Shapes Shapes { get { return new Shapes(this); } }

		public void Activate()
		{
			Book.ActiveSheet = this;
		}

		public void Protect(params object[] options)
		{
			ProtectContents = true;
		}

		/// <summary>
		/// Any password unprotects here; Excel fails on a wrong one.
		/// </summary>
		public void Unprotect(object Password)
		{
			ProtectContents = false;
		}

		// An address (B8, B8:I8) or a name, the sheet's own first.
		public Range get_Range(object Cell1, object Cell2)
		{
			string address;
			return Range.Parse(this, Names.TryGetValue((string)Cell1, out address) ? address : (string)Cell1);
		}

		public object OLEObjects(object Index)
		{
			return Controls[(string)Index];
		}

		public object PivotTables(object Index)
		{
			// Only a 1-based number works; Excel also takes a pivot table's name.
			return Pivots[(int)Index - 1];
		}

		// The copy, named "<name> (2)" and so on, goes before Before (or after After) and becomes active.
		public void Copy(object Before, object After)
		{
			Worksheet copy = new Worksheet(Book) { Visible = Visible };
			int n = 2;
			while (Book.Sheets.List.Any(s => s.Name == name + " (" + n + ")"))
				n++;
			copy.Name = name + " (" + n + ")";
			foreach (KeyValuePair<long, object> cell in Cells)
				copy.Cells.Add(cell.Key, cell.Value);
			foreach (KeyValuePair<string, string> cellName in Names)
				copy.Names.Add(cellName.Key, cellName.Value);
			foreach (Hyperlink link in Links)
				copy.Links.Add(new Hyperlink { Sheet = copy, Range = new Range(copy, link.Range.Row, link.Range.Column, link.Range.Row, link.Range.Column), Address = link.Address, SubAddress = link.SubAddress, TextToDisplay = link.TextToDisplay });
			copy.ShapeNames.AddRange(ShapeNames);
			Book.Sheets.List.Insert(Before is Worksheet ? Book.Sheets.List.IndexOf((Worksheet)Before) : Book.Sheets.List.IndexOf((Worksheet)After) + 1, copy);
			copy.Activate();
		}

		internal object Value(int row, int column)
		{
			foreach (ListObject list in ListObjects.List)
				if (list.ShowTotals && row == list.TotalsRow && column >= list.Left && column < list.Left + list.ListColumns.List.Count)
					return list.Total(column);
			object value;
			return Cells.TryGetValue(Range.Key(row, column), out value) ? value : null;
		}
	}

	public class Hyperlink
	{
		internal Worksheet Sheet;
		public Range Range { get; internal set; }
		public string Address { get; internal set; }
		public string SubAddress { get; internal set; }
		public string TextToDisplay { get; set; }

		// The user follows the link: its target sheet ('Sheet'!A1) becomes active, then the workbook
		// raises SheetFollowHyperlink.
		public void Follow()
		{
			string[] target = (SubAddress ?? "").Split('!');
			if (target.Length == 2)
				((Worksheet)Sheet.Book.Sheets[target[0].Trim('\'')]).Activate();
			Sheet.Book.FollowedHyperlink(Sheet, this);
		}
	}

	// A sheet's hyperlinks, or those within a range.
	public class Hyperlinks : IEnumerable
	{
		Worksheet sheet;
		Range within;

		internal Hyperlinks(Worksheet sheet, Range within)
		{
			this.sheet = sheet;
			this.within = within;
		}

		/// <summary>
		/// ScreenTip is ignored; Excel shows it when the pointer rests on the link.
		/// </summary>
		public object Add(object Anchor, string Address, object SubAddress, object ScreenTip, object TextToDisplay)
		{
			Range anchor = (Range)Anchor;
			Hyperlink link = new Hyperlink { Sheet = sheet, Range = anchor, Address = Address, SubAddress = SubAddress as string,
				TextToDisplay = TextToDisplay as string ?? System.Convert.ToString(anchor.get_Value(Missing.Value)) };
			sheet.Links.Add(link);
			return link;
		}

		public void Delete()
		{
			sheet.Links.RemoveAll(link => within.Contains(link.Range.Row, link.Range.Column));
		}

		public IEnumerator GetEnumerator()
		{
			return sheet.Links.Where(link => within == null || within.Contains(link.Range.Row, link.Range.Column)).ToList().GetEnumerator();
		}
	}

	public class Shapes
	{
		Worksheet sheet;

		internal Shapes(Worksheet sheet)
		{
			this.sheet = sheet;
		}

		public Shape Item(object Index)
		{
			if (!sheet.ShapeNames.Contains((string)Index))
				throw new COMException("The item with the specified name wasn't found.");
			return new Shape { Sheet = sheet, Name = (string)Index };
		}
	}

	public class Shape
	{
		internal Worksheet Sheet;
		public string Name { get; internal set; }

		public void Delete()
		{
			Sheet.ShapeNames.Remove(Name);
		}
	}

	public class OLEObject
	{
		public object Object { get; internal set; }
	}

	public class PivotTable
	{
		PivotCache cache = new PivotCache();

		public PivotCache PivotCache()
		{
			return cache;
		}
	}

	public class PivotCache
	{
		public object SourceData { get; set; }
		public System.DateTime RefreshDate { get; private set; }

		/// <summary>
		/// Only stamps RefreshDate; the pivot's source data is not read again.
		/// </summary>
		public void Refresh()
		{
			RefreshDate = System.DateTime.Now;
		}
	}
}
