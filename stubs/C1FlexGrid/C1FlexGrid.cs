// Stand-in for ComponentOne FlexGrid: a cell grid painted on a plain Control. It keeps fixed
// header rows and columns, named columns, a cursor cell, a text box cell editor, check boxes for
// bool cells, header-click sorting, and scroll bars that leave the fixed part in place.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid.Util.BaseControls;

namespace C1.Win.C1FlexGrid
{
	public class C1FlexGrid : Control, ISupportInitialize
	{
		readonly RowCollection rows;
		readonly ColumnCollection cols;
		readonly VScrollBar vs = new VScrollBar();
		readonly HScrollBar hs = new HScrollBar();
		readonly CellEditor editor = new CellEditor();
		Rectangle area;
		int row = -1, col = -1, sortCol = -1, initializing;
		bool sortDescending, editing, allowEditing = true, extendLastCol;
		string columnInfo = "";
		BorderStyleEnum borderStyle;

		public C1FlexGrid()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			rows = new RowCollection(this);
			cols = new ColumnCollection(this);
			rows.Fixed = 1;
			cols.Fixed = 1;
			Styles = new CellStyleCollection();
			BackColor = SystemColors.Window;
			vs.ValueChanged += delegate { EndEdit(true); Invalidate(); };
			hs.ValueChanged += delegate { EndEdit(true); Invalidate(); };
			editor.Visible = false;
			editor.BorderStyle = System.Windows.Forms.BorderStyle.None;
			editor.KeyDown += EditorKeyDown;
			editor.Leave += delegate { EndEdit(true); };
			Controls.AddRange(new Control[] { vs, hs, editor });
			Changed();
		}

		public event RangeEventHandler AfterRowColChange;
		public event EventHandler EnterCell;
		public event RowColEventHandler AfterEdit;

		public RowCollection Rows { get { return rows; } }
		public ColumnCollection Cols { get { return cols; } }
		public CellStyleCollection Styles { get; private set; }

		public object this[int row, string col]
		{
			get { return rows[row].Get(ColumnByName(col)); }
			set { rows[row].Set(ColumnByName(col), value); }
		}

		// The cursor cell; -1 when there are no data rows.
		public int Row { get { return row; } set { SetCursor(value, col); } }
		public int Col { get { return col; } set { SetCursor(row, value); } }

		public void Select(int row, int col) { SetCursor(row, col); }

		public bool AllowEditing { get { return allowEditing; } set { allowEditing = value; } }
		public AllowSortingEnum AllowSorting { get; set; } = AllowSortingEnum.SingleColumn;
		/// <summary>
		/// This stub only stores the value, unlike the real grid, which lets the user freeze rows
		/// or columns.
		/// </summary>
		public AllowFreezingEnum AllowFreezing { get; set; }
		/// <summary>
		/// This stub never merges cells; the real grid merges neighbouring cells with equal content
		/// according to this setting.
		/// </summary>
		public AllowMergingEnum AllowMerging { get; set; }
		public SelectionModeEnum SelectionMode { get; set; }
		public bool ShowCursor { get; set; }
		/// <summary>
		/// Only stored here, unlike the real grid, which shows error information on cells.
		/// </summary>
		public ShowErrorsEnum ShowErrors { get; set; }
		/// <summary>
		/// This stub keeps the string only. The real grid reads it to define its Styles.
		/// </summary>
		public string StyleInfo { get; set; }
		public bool ExtendLastCol { get { return extendLastCol; } set { extendLastCol = value; Invalidate(); } }
		public BorderStyleEnum BorderStyle { get { return borderStyle; } set { borderStyle = value; Changed(); } }

		// "count,fixed,_,_,_,defaultWidth,Columns:i{Width:w;}\t…": the column count, fixed columns,
		// default width and per-column widths.
		public string ColumnInfo
		{
			get { return columnInfo; }
			set
			{
				columnInfo = value ?? "";
				string[] parts = columnInfo.Split(new[] { "Columns:" }, StringSplitOptions.None);
				string[] f = parts[0].Split(',');
				if (f.Length > 5)
				{
					cols.Count = int.Parse(f[0]);
					cols.Fixed = int.Parse(f[1]);
					cols.DefaultSize = int.Parse(f[5]);
				}
				if (parts.Length < 2) return;
				foreach (string s in parts[1].Split('\t'))
				{
					int b = s.IndexOf('{'), i;
					if (b < 0 || !int.TryParse(s.Substring(0, b), out i) || i >= cols.Count) continue;
					foreach (string p in s.Substring(b + 1).TrimEnd('}').Split(';'))
						if (p.StartsWith("Width:")) cols[i].Width = int.Parse(p.Substring(6));
				}
			}
		}

		public void BeginInit() { initializing++; }
		public void EndInit() { if (--initializing <= 0) { initializing = 0; Changed(); } }

		internal Column ColumnByName(string name)
		{
			Column c = cols[name];
			if (c == null) throw new ArgumentException("The grid " + Name + " has no column " + name + ".");
			return c;
		}

		internal void CountChanged()
		{
			int r = Math.Min(row, rows.Count - 1), c = Math.Min(col, cols.Count - 1);
			if (r < rows.Fixed) r = rows.Count > rows.Fixed ? rows.Fixed : -1;
			if (c < cols.Fixed) c = NextVisible(cols.Fixed - 1, 1);
			SetCursor(r, c);
			Changed();
		}

		internal void Changed()
		{
			if (initializing > 0) return;
			Relayout();
			Invalidate();
		}

		int RowHeight { get { return rows.DefaultSize > 0 ? rows.DefaultSize : Font.Height + 4; } }
		int FixedRows { get { return Math.Min(rows.Fixed, rows.Count); } }
		int FixedCols { get { return Math.Min(cols.Fixed, cols.Count); } }
		int ColWidth(int c) { return !cols[c].Visible ? 0 : cols[c].Width >= 0 ? cols[c].Width : cols.DefaultSize; }

		int NextVisible(int c, int step)
		{
			for (int i = c + step; i >= FixedCols && i < cols.Count; i += step)
				if (ColWidth(i) > 0) return i;
			return c >= FixedCols ? c : -1;
		}

		void SetCursor(int r, int c)
		{
			if (r == row && c == col) return;
			EndEdit(true);
			row = r;
			col = c;
			ScrollIntoView();
			Invalidate();
			if (initializing > 0) return;
			if (AfterRowColChange != null) AfterRowColChange(this, new RangeEventArgs());
			if (EnterCell != null) EnterCell(this, EventArgs.Empty);
		}

		// Places the scroll bars and sets their ranges; the cells go in what is left of the border.
		void Relayout()
		{
			int b = borderStyle == BorderStyleEnum.FixedSingle ? 1 : 2, sw = SystemInformation.VerticalScrollBarWidth, sh = SystemInformation.HorizontalScrollBarHeight;
			Rectangle a = Rectangle.Inflate(ClientRectangle, -b, -b);
			int totalH = rows.Count * RowHeight, fixedH = FixedRows * RowHeight, totalW = 0, fixedW = 0;
			for (int c = 0; c < cols.Count; c++) { totalW += ColWidth(c); if (c < FixedCols) fixedW += ColWidth(c); }
			bool needV = totalH > a.Height, needH = totalW > a.Width - (needV ? sw : 0);
			needV = needV || (needH && totalH > a.Height - sh);
			area = new Rectangle(a.X, a.Y, Math.Max(0, a.Width - (needV ? sw : 0)), Math.Max(0, a.Height - (needH ? sh : 0)));
			vs.SetBounds(area.Right, area.Top, sw, area.Height);
			hs.SetBounds(area.Left, area.Bottom, area.Width, sh);
			SetRange(vs, needV, totalH - fixedH, area.Height - fixedH, RowHeight);
			SetRange(hs, needH, totalW - fixedW, area.Width - fixedW, 20);
		}

		static void SetRange(ScrollBar s, bool visible, int content, int page, int step)
		{
			s.Visible = visible;
			s.Maximum = Math.Max(0, content - 1);
			s.LargeChange = Math.Max(1, page);
			s.SmallChange = step;
			s.Value = visible ? Math.Min(s.Value, Math.Max(0, s.Maximum - s.LargeChange + 1)) : 0;
		}

		// Left edges and widths of all columns in client coordinates.
		void ColumnLayout(out int[] x, out int[] w)
		{
			int n = cols.Count, last = -1, total = 0, pos = area.Left;
			x = new int[n];
			w = new int[n];
			for (int c = 0; c < n; c++) { w[c] = ColWidth(c); total += w[c]; if (w[c] > 0) last = c; }
			if (extendLastCol && last >= 0 && total < area.Width) w[last] += area.Width - total;
			for (int c = 0; c < n; c++)
			{
				if (c == FixedCols) pos -= hs.Value;
				x[c] = pos;
				pos += w[c];
			}
		}

		int RowTop(int r) { return area.Top + r * RowHeight - (r < FixedRows ? 0 : vs.Value); }

		Rectangle CellBounds(int r, int c)
		{
			int[] x, w;
			ColumnLayout(out x, out w);
			return new Rectangle(x[c], RowTop(r), w[c], RowHeight);
		}

		void ScrollIntoView()
		{
			if (row < FixedRows || initializing > 0) return;
			int top = (row - FixedRows) * RowHeight, page = area.Height - FixedRows * RowHeight;
			if (vs.Visible && top < vs.Value) vs.Value = top;
			else if (vs.Visible && top + RowHeight > vs.Value + page) vs.Value = Math.Min(Math.Max(0, vs.Maximum - vs.LargeChange + 1), top + RowHeight - page);
			if (col < FixedCols || !hs.Visible) return;
			int left = 0, fixedW = 0;
			for (int c = 0; c < col; c++) if (c < FixedCols) fixedW += ColWidth(c); else left += ColWidth(c);
			page = area.Width - fixedW;
			if (left < hs.Value) hs.Value = left;
			else if (left + ColWidth(col) > hs.Value + page) hs.Value = Math.Min(Math.Max(0, hs.Maximum - hs.LargeChange + 1), left + ColWidth(col) - page);
		}

		bool HitTest(Point p, out int r, out int c)
		{
			r = c = -1;
			if (!area.Contains(p)) return false;
			int y = p.Y - area.Top, fixedH = FixedRows * RowHeight;
			r = (y < fixedH ? y : y + vs.Value) / RowHeight;
			if (r >= rows.Count) r = -1;
			int[] x, w;
			ColumnLayout(out x, out w);
			int fixedRight = FixedCols > 0 ? x[FixedCols - 1] + w[FixedCols - 1] : area.Left;
			for (int i = 0; i < cols.Count; i++)
				if (w[i] > 0 && p.X >= x[i] && p.X < x[i] + w[i] && (i < FixedCols) == (p.X < fixedRight)) c = i;
			return r >= 0 && c >= 0;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			using (Brush b = new SolidBrush(Styles.EmptyArea.BackColor)) g.FillRectangle(b, area);
			if (vs.Visible && hs.Visible) g.FillRectangle(SystemBrushes.Control, area.Right, area.Bottom, vs.Width, hs.Height);
			int[] x, w;
			ColumnLayout(out x, out w);
			int fr = FixedRows, fc = FixedCols, fixedH = fr * RowHeight, fixedW = 0;
			for (int c = 0; c < fc; c++) fixedW += w[c];
			int first = fr + vs.Value / RowHeight;
			PaintCells(g, new Rectangle(area.Left + fixedW, area.Top + fixedH, area.Width - fixedW, area.Height - fixedH), first, rows.Count, fc, cols.Count, x, w);
			PaintCells(g, new Rectangle(area.Left, area.Top + fixedH, fixedW, area.Height - fixedH), first, rows.Count, 0, fc, x, w);
			PaintCells(g, new Rectangle(area.Left + fixedW, area.Top, area.Width - fixedW, fixedH), 0, fr, fc, cols.Count, x, w);
			PaintCells(g, new Rectangle(area.Left, area.Top, fixedW, fixedH), 0, fr, 0, fc, x, w);
			g.ResetClip();
			Rectangle all = ClientRectangle;
			if (borderStyle == BorderStyleEnum.FixedSingle) ControlPaint.DrawBorder(g, all, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			else ControlPaint.DrawBorder3D(g, all, borderStyle == BorderStyleEnum.Light3D ? Border3DStyle.SunkenOuter : borderStyle == BorderStyleEnum.Inset ? Border3DStyle.SunkenInner : Border3DStyle.Sunken);
		}

		void PaintCells(Graphics g, Rectangle clip, int r0, int r1, int c0, int c1, int[] x, int[] w)
		{
			if (clip.Width <= 0 || clip.Height <= 0) return;
			g.SetClip(clip);
			for (int r = r0; r < r1 && RowTop(r) < clip.Bottom; r++)
				for (int c = c0; c < c1; c++)
					if (w[c] > 0 && x[c] < clip.Right && x[c] + w[c] > clip.Left)
						PaintCell(g, r, c, new Rectangle(x[c], RowTop(r), w[c], RowHeight));
		}

		void PaintCell(Graphics g, int r, int c, Rectangle rc)
		{
			object v = rows[r].Get(cols[c]);
			bool isFixed = r < FixedRows || c < FixedCols;
			bool current = r == row && (c == col || SelectionMode == SelectionModeEnum.Row);
			Color back = isFixed ? SystemColors.Control : current ? SystemColors.Highlight : rows[r].IsNode ? Color.LightSteelBlue : BackColor;
			Color fore = current && !isFixed ? SystemColors.HighlightText : ForeColor;
			using (Brush b = new SolidBrush(back)) g.FillRectangle(b, rc);
			using (Pen p = new Pen(isFixed ? SystemColors.ControlDark : Color.LightGray))
				g.DrawRectangle(p, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
			if (ShowCursor && c == 0 && r == row && FixedCols > 0)
				g.FillPolygon(Brushes.Black, new[] { new Point(rc.X + 4, rc.Y + 4), new Point(rc.X + 4, rc.Bottom - 4), new Point(rc.X + 9, rc.Y + rc.Height / 2) });
			if (!isFixed && (v is bool || cols[c].DataType == typeof(bool)))
			{
				ControlPaint.DrawCheckBox(g, rc.X + (rc.Width - 13) / 2, rc.Y + (rc.Height - 13) / 2, 13, 13, v is bool && (bool)v ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
				return;
			}
			string text = r == 0 && v == null ? cols[c].Caption : Format(v);
			if (string.IsNullOrEmpty(text)) return;
			using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
			using (Brush b = new SolidBrush(fore))
			{
				sf.LineAlignment = StringAlignment.Center;
				sf.Alignment = isFixed ? StringAlignment.Center : v is decimal || v is double || v is float || v is int || v is long || v is short ? StringAlignment.Far : StringAlignment.Near;
				sf.Trimming = StringTrimming.EllipsisCharacter;
				// A number wider than its cell keeps its start: only its end is cut
				if (sf.Alignment == StringAlignment.Far && g.MeasureString(text, Font).Width > rc.Width - 4) sf.Alignment = StringAlignment.Near;
				g.DrawString(text, Font, b, Rectangle.Inflate(rc, -2, 0), sf);
			}
		}

		static string Format(object v)
		{
			if (v == null || v is DBNull) return "";
			if (v is DateTime) { DateTime d = (DateTime)v; return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss"); }
			return v.ToString();
		}

		bool CanEdit(int r, int c)
		{
			return allowEditing && r >= FixedRows && c >= FixedCols && r < rows.Count && c < cols.Count
				&& rows[r].AllowEditing && !rows[r].IsNode && cols[c].AllowEditing && cols[c].Visible;
		}

		bool IsBoolCell(int r, int c) { return cols[c].DataType == typeof(bool) || rows[r].Get(cols[c]) is bool; }

		void Toggle()
		{
			object v = rows[row].Get(cols[col]);
			rows[row].Set(cols[col], !(v is bool && (bool)v));
			if (AfterEdit != null) AfterEdit(this, new RowColEventArgs(row, col));
		}

		// Opens the editor on the cursor cell; typed starts it with that character, null keeps the text.
		void StartEdit(string typed)
		{
			if (editing || row < 0 || col < 0 || !CanEdit(row, col)) return;
			if (IsBoolCell(row, col)) { Toggle(); return; }
			ScrollIntoView();
			editing = true;
			editor.Bounds = Rectangle.Inflate(CellBounds(row, col), -1, -1);
			editor.Font = Font;
			editor.Text = typed ?? Format(rows[row].Get(cols[col]));
			editor.Visible = true;
			editor.Focus();
			if (typed == null) editor.SelectAll(); else editor.SelectionStart = editor.Text.Length;
		}

		void EndEdit(bool commit)
		{
			if (!editing) return;
			editing = false;
			int r = row, c = col;
			bool ok = true;
			if (commit && r >= 0 && c >= 0 && r < rows.Count && c < cols.Count)
			{
				string text = editor.Text;
				Type t = cols[c].DataType;
				object value = text;
				try
				{
					if (text.Trim() == "") value = t == null || t == typeof(string) ? text : null;
					else if (t != null && t != typeof(string)) value = Convert.ChangeType(text.Trim(), t);
				}
				catch (Exception) { ok = false; }
				if (ok)
				{
					rows[r].Set(cols[c], value);
					if (AfterEdit != null) AfterEdit(this, new RowColEventArgs(r, c));
				}
			}
			editor.Visible = false;
			if (ContainsFocus) Focus();
			Invalidate();
		}

		void EditorKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape) EndEdit(false);
			else if (e.KeyCode == Keys.Enter) { EndEdit(true); MoveCursor(0, 1); }
			else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) { EndEdit(true); MoveCursor(e.KeyCode == Keys.Up ? -1 : 1, 0); }
			else return;
			e.Handled = true;
		}

		void MoveCursor(int dr, int dc)
		{
			if (row < 0) return;
			int r = Math.Max(FixedRows, Math.Min(rows.Count - 1, row + dr));
			int c = dc == 0 ? col : NextVisible(col, dc);
			SetCursor(r, c);
		}

		void Sort(int c)
		{
			sortDescending = c == sortCol && !sortDescending;
			sortCol = c;
			int fr = FixedRows;
			Column column = cols[c];
			List<object> data = rows.items.Skip(fr).ToList();
			IEnumerable<object> sorted = sortDescending
				? data.OrderByDescending(o => ((global::C1.Win.C1FlexGrid.Row)o).Get(column), CellComparer.Instance)
				: data.OrderBy(o => ((global::C1.Win.C1FlexGrid.Row)o).Get(column), CellComparer.Instance);
			rows.items.RemoveRange(fr, data.Count);
			rows.items.AddRange(sorted.ToList());
			Invalidate();
		}

		class CellComparer : IComparer<object>
		{
			internal static readonly CellComparer Instance = new CellComparer();
			public int Compare(object a, object b)
			{
				if (a is DBNull) a = null;
				if (b is DBNull) b = null;
				if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
				if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
				return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			EndEdit(true);
			Focus();
			int r, c;
			if (e.Button != MouseButtons.Left || !HitTest(e.Location, out r, out c)) return;
			if (r < FixedRows && c >= FixedCols && AllowSorting != AllowSortingEnum.None) { Sort(c); return; }
			if (r < FixedRows || c < FixedCols) return;
			SetCursor(r, c);
			if (e.Clicks == 1 && CanEdit(r, c) && IsBoolCell(r, c)) Toggle();
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			int r, c;
			if (HitTest(PointToClient(MousePosition), out r, out c) && r == row && c == col && !IsBoolCell(r, c)) StartEdit(null);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
				case Keys.PageUp: case Keys.PageDown: case Keys.Home: case Keys.End: case Keys.Enter:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled) return;
			int page = Math.Max(1, area.Height / RowHeight - FixedRows);
			switch (e.KeyCode)
			{
				case Keys.Up: MoveCursor(-1, 0); break;
				case Keys.Down: MoveCursor(1, 0); break;
				case Keys.Left: MoveCursor(0, -1); break;
				case Keys.Right: MoveCursor(0, 1); break;
				case Keys.PageUp: MoveCursor(-page, 0); break;
				case Keys.PageDown: MoveCursor(page, 0); break;
				case Keys.Home: MoveCursor(-rows.Count, 0); break;
				case Keys.End: MoveCursor(rows.Count, 0); break;
				case Keys.F2: case Keys.Enter: StartEdit(null); break;
				default: return;
			}
			e.Handled = true;
		}

		// A space opens the editor on the current text (or ticks a check box); other characters
		// start a new text.
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || char.IsControl(e.KeyChar)) return;
			StartEdit(e.KeyChar == ' ' ? null : e.KeyChar.ToString());
			e.Handled = true;
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (vs.Visible) vs.Value = Math.Max(0, Math.Min(vs.Maximum - vs.LargeChange + 1, vs.Value - Math.Sign(e.Delta) * 3 * RowHeight));
		}

		protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); Changed(); }
		protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); Changed(); }

		// The editor keeps Enter and Escape for itself rather than letting the form take them.
		class CellEditor : TextBox
		{
			protected override bool IsInputKey(Keys keyData)
			{
				Keys k = keyData & Keys.KeyCode;
				return k == Keys.Enter || k == Keys.Escape || base.IsInputKey(keyData);
			}
		}
	}
}
