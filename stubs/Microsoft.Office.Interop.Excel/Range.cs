// Stand-in for Excel's Range (Microsoft.Office.Interop.Excel) and the enums 003 uses. Done for real:
// cell values (a list's totals row reads its totals), selection, offsets, addresses, clearing and
// AutoFilter (rows failing "<>value" or "value" criteria are hidden). Styles, fonts, fills, borders
// and format conditions are only kept on the object.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlListObjectSourceType { xlSrcRange = 1 }
	public enum XlYesNoGuess { xlGuess = 0 }
	public enum XlTotalsCalculation { xlTotalsCalculationNone = 0, xlTotalsCalculationSum = 1, xlTotalsCalculationCount = 3 }
	public enum XlAutoFilterOperator { xlAnd = 1 }
	public enum XlReferenceStyle { xlA1 = 1 }
	public enum XlSheetVisibility { xlSheetHidden = 0, xlSheetVisible = -1 }
	public enum XlHAlign { xlHAlignCenter = -4108 }
	public enum XlBordersIndex { xlEdgeLeft = 7, xlInsideHorizontal = 12 }
	public enum XlBorderWeight { xlThin = 2 }
	public enum XlFormatConditionType { xlCellValue = 1 }
	public enum XlFormatConditionOperator { xlEqual = 3 }

	public class Range
	{
		internal Worksheet Sheet;
		internal int R1, C1, R2, C2;

		internal Range(Worksheet sheet, int r1, int c1, int r2, int c2)
		{
			Sheet = sheet;
			R1 = r1;
			C1 = c1;
			R2 = r2;
			C2 = c2;
		}

		public int Row { get { return R1; } }
		public int Column { get { return C1; } }
		public int Count { get { return (R2 - R1 + 1) * (C2 - C1 + 1); } }
		public Range Rows { get { return new Range(Sheet, R1, C1, R2, C1); } }
		public bool Hidden { get { return Sheet.HiddenRows.Contains(R1); } }
		public object Style { get; set; }
		public object Locked { get; set; }
		public object HorizontalAlignment { get; set; }
		public Font Font { get; } = new Font();
		public Interior Interior { get; } = new Interior();
		public Borders Borders { get; } = new Borders();
		public FormatConditions FormatConditions { get; } = new FormatConditions();
		public XPath XPath { get { return new XPath { Cell = this }; } }
		public Hyperlinks Hyperlinks { get { return new Hyperlinks(Sheet, this); } }

		// The cell at 1-based row and column within this range.
		public Range this[object RowIndex, object ColumnIndex]
		{
			get { return new Range(Sheet, R1 + (int)RowIndex - 1, C1 + (int)ColumnIndex - 1, R1 + (int)RowIndex - 1, C1 + (int)ColumnIndex - 1); }
		}

		/// <summary>
		/// Only the top-left cell's value comes back, whatever the argument; for a range of several
		/// cells Excel returns a two-dimensional array.
		/// </summary>
		public object get_Value(object RangeValueDataType)
		{
			return Sheet.Value(R1, C1);
		}

		public void set_Value(object RangeValueDataType, object value)
		{
			for (int r = R1; r <= R2; r++)
				for (int c = C1; c <= C2; c++)
					if (value == null)
						Sheet.Cells.Remove(Key(r, c));
					else
						Sheet.Cells[Key(r, c)] = value;
		}

		public Range get_Offset(object RowOffset, object ColumnOffset)
		{
			return new Range(Sheet, R1 + (int)RowOffset, C1 + (int)ColumnOffset, R2 + (int)RowOffset, C2 + (int)ColumnOffset);
		}

		public object Select()
		{
			Sheet.Book.Application.Selection = this;
			return true;
		}

		public object Activate()
		{
			return Select();
		}

		/// <summary>
		/// Only values and hyperlinks go; Style, Font, Interior, Borders and format conditions
		/// stay, whereas Excel's Clear also removes formatting.
		/// </summary>
		public object Clear()
		{
			set_Value(Missing.Value, null);
			Hyperlinks.Delete();
			return true;
		}

		// Field is the 1-based column; the header row stays, and a data row shows when its value
		// meets Criteria1 and, if given, Criteria2.
		public object AutoFilter(object Field, object Criteria1, XlAutoFilterOperator Operator, object Criteria2, object VisibleDropDown)
		{
			for (int r = R1 + 1; r <= R2; r++)
			{
				string value = Convert.ToString(Sheet.Value(r, C1 + (int)Field - 1));
				if (Meets(value, Criteria1) && (!(Criteria2 is string) || Meets(value, Criteria2)))
					Sheet.HiddenRows.Remove(r);
				else
					Sheet.HiddenRows.Add(r);
			}
			return true;
		}

		static bool Meets(string value, object criteria)
		{
			string c = (string)criteria;
			return c.StartsWith("<>") ? value != c.Substring(2) : value == c.TrimStart('=');
		}

		// Absolute A1 address, as "$B$8:$I$12".
		public string get_Address(object RowAbsolute, object ColumnAbsolute, XlReferenceStyle ReferenceStyle, object External, object RelativeTo)
		{
			string first = "$" + Letters(C1) + "$" + R1;
			return R1 == R2 && C1 == C2 ? first : first + ":$" + Letters(C2) + "$" + R2;
		}

		internal bool Contains(int row, int column)
		{
			return row >= R1 && row <= R2 && column >= C1 && column <= C2;
		}

		internal static long Key(int row, int column)
		{
			return ((long)row << 16) + column;
		}

		static string Letters(int column)
		{
			return column > 26 ? Letters((column - 1) / 26) + (char)('A' + (column - 1) % 26) : ((char)('A' + column - 1)).ToString();
		}

		// "B8" or "B8:I8" (a "$" is ignored).
		internal static Range Parse(Worksheet sheet, string address)
		{
			List<int> parts = new List<int>();
			foreach (string cell in address.Replace("$", "").Split(':'))
			{
				int i = 0, column = 0;
				for (; char.IsLetter(cell[i]); i++)
					column = column * 26 + char.ToUpperInvariant(cell[i]) - 'A' + 1;
				parts.Add(int.Parse(cell.Substring(i)));
				parts.Add(column);
			}
			return new Range(sheet, parts[0], parts[1], parts[parts.Count - 2], parts[parts.Count - 1]);
		}
	}

	public class Font
	{
		public object Bold { get; set; }
		public object ColorIndex { get; set; }
	}

	public class Interior
	{
		public object ColorIndex { get; set; }
	}

	public class Border
	{
		public object Weight { get; set; }
		public object ColorIndex { get; set; }
	}

	public class Borders
	{
		Dictionary<XlBordersIndex, Border> borders = new Dictionary<XlBordersIndex, Border>();

		public Border this[XlBordersIndex Index]
		{
			get
			{
				if (!borders.ContainsKey(Index))
					borders[Index] = new Border();
				return borders[Index];
			}
		}
	}

	public class FormatCondition
	{
		public Font Font { get; } = new Font();
		public Interior Interior { get; } = new Interior();
	}

	public class FormatConditions
	{
		List<FormatCondition> conditions = new List<FormatCondition>();

		public FormatCondition Add(XlFormatConditionType Type, object Operator, object Formula1, object Formula2)
		{
			conditions.Add(new FormatCondition());
			return conditions[conditions.Count - 1];
		}

		public FormatCondition this[object Index]
		{
			get { return conditions[(int)Index - 1]; }
		}
	}
}
