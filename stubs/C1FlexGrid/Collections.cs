// Stand-in for ComponentOne FlexGrid: the row and column collections, cell styles, enums and
// event types that the client forms and the VelveDex grids use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1FlexGrid
{
	public enum AllowSortingEnum { None, SingleColumn, MultiColumn }
	public enum AllowFreezingEnum { None, Both }
	public enum AllowMergingEnum { None, Spill }
	public enum SelectionModeEnum { Default, Row }
	public enum ShowErrorsEnum { None }

	public delegate void RangeEventHandler(object sender, RangeEventArgs e);
	public class RangeEventArgs : EventArgs { }

	// Raised after a cell edit is committed; the VelveDex input grid turns it into its own
	// row-change event.
	public delegate void RowColEventHandler(object sender, RowColEventArgs e);
	public class RowColEventArgs : EventArgs
	{
		public RowColEventArgs(int row, int col) { Row = row; Col = col; }
		public int Row { get; private set; }
		public int Col { get; private set; }
	}

	// What rows and columns share: a count, the leading fixed (header) part and a default size.
	public abstract class RowColCollection : IEnumerable
	{
		internal readonly C1FlexGrid grid;
		internal readonly List<object> items = new List<object>();
		int fixedCount, defaultSize;

		internal RowColCollection(C1FlexGrid grid, int defaultSize) { this.grid = grid; this.defaultSize = defaultSize; }
		internal abstract object NewItem();

		public int Count
		{
			get { return items.Count; }
			set
			{
				while (items.Count < value) items.Add(NewItem());
				if (items.Count > value) items.RemoveRange(Math.Max(0, value), items.Count - Math.Max(0, value));
				grid.CountChanged();
			}
		}

		public int Fixed
		{
			get { return fixedCount; }
			set { fixedCount = value; if (Count < value) Count = value; else grid.CountChanged(); }
		}

		public int DefaultSize
		{
			get { return defaultSize; }
			set { defaultSize = value; grid.Changed(); }
		}

		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
	}

	public class RowCollection : RowColCollection
	{
		internal RowCollection(C1FlexGrid grid) : base(grid, 18) { }
		internal override object NewItem() { return new Row(grid); }
		public Row this[int index] { get { return (Row)items[index]; } }

		// Used by the VelveDex input grid to add and drop bill lines.
		public void Insert(int index) { items.Insert(index, new Row(grid)); grid.CountChanged(); }
		public void Remove(int index) { items.RemoveAt(index); grid.CountChanged(); }
	}

	public class ColumnCollection : RowColCollection
	{
		internal ColumnCollection(C1FlexGrid grid) : base(grid, 75) { }
		internal override object NewItem() { return new Column(grid); }
		public Column this[int index] { get { return (Column)items[index]; } }

		// Columns are found by name without regard to case; null when there is none.
		public Column this[string name]
		{
			get
			{
				foreach (Column c in items)
					if (string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)) return c;
				return null;
			}
		}

		public bool Contains(string name) { return this[name] != null; }

		public void Move(int from, int to)
		{
			object c = items[from];
			items.RemoveAt(from);
			items.Insert(to, c);
			grid.Changed();
		}
	}

	// A row holds its cells by column, so moving columns and sorting rows carry the values along.
	public class Row
	{
		readonly C1FlexGrid grid;
		readonly Dictionary<Column, object> cells = new Dictionary<Column, object>();
		bool allowEditing = true, isNode;

		internal Row(C1FlexGrid grid) { this.grid = grid; }

		internal object Get(Column c) { object v; return c != null && cells.TryGetValue(c, out v) ? v : null; }
		internal void Set(Column c, object v) { cells[c] = Coerce(c, v); grid.Invalidate(); }

		// Like C1, a value is stored as the column's DataType where it converts (1 in a bool column is true).
		static object Coerce(Column c, object v)
		{
			if (c == null || c.DataType == null || v == null || v is DBNull || c.DataType.IsInstanceOfType(v) || !(v is IConvertible)) return v;
			try { return Convert.ChangeType(v, c.DataType, System.Globalization.CultureInfo.InvariantCulture); }
			catch (Exception) { return v; }
		}

		public object this[string col]
		{
			get { return Get(grid.ColumnByName(col)); }
			set { Set(grid.ColumnByName(col), value); }
		}

		public bool AllowEditing { get { return allowEditing; } set { allowEditing = value; } }

		// Group and subtotal rows; they are drawn tinted and never edited.
		public bool IsNode { get { return isNode; } set { isNode = value; grid.Invalidate(); } }
	}

	public class Column
	{
		readonly C1FlexGrid grid;
		string name = "", caption;
		bool visible = true, allowEditing = true;
		int width = -1;

		internal Column(C1FlexGrid grid) { this.grid = grid; }

		public int Index { get { return grid.Cols.items.IndexOf(this); } }
		public string Name { get { return name; } set { name = value ?? ""; } }
		public bool AllowEditing { get { return allowEditing; } set { allowEditing = value; } }

		// Header text, shown in the first fixed row unless that cell holds a value of its own.
		public string Caption { get { return caption; } set { caption = value; grid.Invalidate(); } }
		public bool Visible { get { return visible; } set { visible = value; grid.Changed(); } }

		// Width in pixels; below 0 means the columns' default size.
		public int Width { get { return width; } set { width = value; grid.Changed(); } }

		// Type the cell editor converts typed text into; bool columns show a check box.
		public Type DataType { get; set; }
	}

	public class CellStyleCollection
	{
		internal CellStyleCollection() { }
		public CellStyle EmptyArea { get; } = new CellStyle { BackColor = SystemColors.AppWorkspace };
	}

	public class CellStyle
	{
		internal CellStyle() { }
		public Color BackColor { get; set; }
	}
}

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
	public enum BorderStyleEnum { Fixed3D, FixedSingle, Light3D, Inset }
}

namespace C1.Win.C1FlexGrid.Classic
{
	// Only imported by one form; nothing in it is used.
	public class C1FlexGridClassic : C1FlexGrid { }
}
