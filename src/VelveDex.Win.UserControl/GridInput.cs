/*
 * An editable grid builds its columns from a style table and keeps a one-row sum grid under it in
 * the same parent. OperationState and the select column decide which cells can be edited and
 * whether a blank row stays at the end. KeepBlankRow and SumOperation run again after edits, loads
 * and deletes. Data leaves through GridDataSource, which converts cells to typed columns, and
 * enters through its setter, which maps columns to source fields. AvailabilityDataRows, which
 * counts up to the last filled row, bounds reading, validation and sums.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using VelveDex.Win.Common;

namespace VelveDex.Win.UserControl
{
    /// <summary>
    /// 录入表格: 列来自样式, 录入状态下末尾留一空行; 下方的合计表格 (Sum_FlexGrid, 选择表格没有) 合计 IsSubTotal 列。
    /// 有选择列 (ShowSelectColumn) 时, GridDataSource 只返回选中的行
    /// </summary>
    public class GridInput : C1FlexGrid
    {
        public delegate void RowChangeEventHandler(object sender, RowChangeEventArgs e);

        public class RowChangeEventArgs : EventArgs
        {
            public RowChangeEventArgs(int row, string columnName)
            {
                Row = row;
                ColumnName = columnName;
            }

            public int Row;
            public string ColumnName;
        }

        /// <summary>
        /// Styles keyed by column name, case-insensitively; a column without an entry counts as
        /// editable, optional and not summed.
        /// </summary>
        private Dictionary<string, GridColumnStyle> columnStyles = new Dictionary<string, GridColumnStyle>(StringComparer.OrdinalIgnoreCase);
        private int operationState = StaticVariable.OperationState.Browse;
        private string selectColumnName = "Select";

        public GridInput()
        {
            Sum_FlexGrid = new C1FlexGrid();
            Sum_FlexGrid.AllowEditing = false;
            Sum_FlexGrid.AllowSorting = AllowSortingEnum.None;
            Sum_FlexGrid.Rows.Fixed = 0;
            Sum_FlexGrid.Rows.Count = 1;
            AllowSorting = AllowSortingEnum.None;
            AfterEdit += new RowColEventHandler(GridInput_AfterEdit);
            EnterCell += new EventHandler(GridInput_EnterCell);
        }

        /// <summary>
        /// 单元格录入改变后发生 (行, 列名)
        /// </summary>
        public event RowChangeEventHandler CellEditChange;

        public C1FlexGrid Sum_FlexGrid { get; private set; }

        /// <summary>
        /// 为真时 GridDataSource 的赋值追加在已有数据之后 (参照数据), 否则替换
        /// </summary>
        public bool ReferenceDataOperation { get; set; }

        /// <summary>
        /// 新增行时复制上一行的数据
        /// </summary>
        public bool RowDataCopy { get; set; }

        public string SelectColumnName
        {
            get { return selectColumnName; }
            set { selectColumnName = string.IsNullOrEmpty(value) ? "Select" : value; }
        }

        public bool ShowSelectColumn { get; set; }

        /// <summary>
        /// 0 新增, 1 修改: 可录入, 末尾留空行; 2 浏览: 只读 (选择列除外)
        /// </summary>
        public int OperationState
        {
            get { return operationState; }
            set
            {
                operationState = value;
                // With a select column the grid stays editable even in Browse, but the loop below
                // leaves only that column open there; outside Browse a column is open unless its
                // style turns AllowEdit off.
                AllowEditing = value != StaticVariable.OperationState.Browse || ShowSelectColumn;
                for (int c = Cols.Fixed; c < Cols.Count; c++)
                {
                    GridColumnStyle style;
                    Cols[c].AllowEditing = Cols[c].Name == SelectColumnName
                        || (value != StaticVariable.OperationState.Browse && (!columnStyles.TryGetValue(Cols[c].Name, out style) || style.AllowEdit));
                }
                KeepBlankRow();
            }
        }

        private bool Editing
        {
            // A grid with a select column never counts as editing, so it gets no blank row, no row
            // copy and no Ctrl+Delete.
            get { return operationState != StaticVariable.OperationState.Browse && !ShowSelectColumn; }
        }

        /// <summary>
        /// 按样式 (System_GridList 格式) 建立列; 有选择列时它在第一列
        /// </summary>
        public void StylesInitialize(DataTable Styles)
        {
            columnStyles = GridColumnStyle.Apply(this, Styles);
            // The select column is appended and then moved to the first non-fixed position; it has
            // no style entry, so it is never summed or required.
            if (ShowSelectColumn && Cols[SelectColumnName] == null)
            {
                Cols.Count = Cols.Count + 1;
                Column select = Cols[Cols.Count - 1];
                select.Name = SelectColumnName;
                select.Caption = "选择";
                select.DataType = typeof(bool);
                select.Width = 40;
                Cols.Move(select.Index, Cols.Fixed);
            }
            // The sum grid mirrors the column count, names and visibility, because SumOperation
            // writes its cells by column name.
            Sum_FlexGrid.Cols.Count = Cols.Count;
            Sum_FlexGrid.Cols.Fixed = Cols.Fixed;
            for (int c = 0; c < Cols.Count; c++)
            {
                Sum_FlexGrid.Cols[c].Name = Cols[c].Name;
                Sum_FlexGrid.Cols[c].Visible = Cols[c].Visible;
            }
            RefreshSumGridAppearance();
            // Re-assigning the state reapplies per-column editing to the rebuilt columns and
            // restores the blank row.
            OperationState = operationState;
        }

        /// <summary>
        /// 有数据的行数 (从第一数据行到最后一个有数据的行)
        /// </summary>
        public int AvailabilityDataRows
        {
            get
            {
                // Scans upward from the last row; the first row with any non-blank, non-bool cell
                // fixes the count, so blank rows in between are counted. Bool cells are ignored
                // because new rows start with false. Example: Rows.Fixed 1 and last filled row 3
                // give 3; an empty grid gives 0.
                for (int r = Rows.Count - 1; r >= Rows.Fixed; r--)
                    for (int c = Cols.Fixed; c < Cols.Count; c++)
                    {
                        object value = Rows[r][Cols[c].Name];
                        if (value != null && !(value is bool) && value.ToString().Trim() != "") return r - Rows.Fixed + 1;
                    }
                return 0;
            }
        }

        /// <summary>
        /// 取: 有数据的行 (有选择列时只取选中的行) 组成的新表, 行号列填行号; 设: 按列名填入表格
        /// </summary>
        public DataTable GridDataSource
        {
            get
            {
                DataTable table = new DataTable(Name);
                for (int c = Cols.Fixed; c < Cols.Count; c++)
                    if (Cols[c].Name != "" && Cols[c].Name != SelectColumnName) table.Columns.Add(Cols[c].Name, Cols[c].DataType ?? typeof(string));
                int end = Rows.Fixed + AvailabilityDataRows;
                for (int r = Rows.Fixed; r < end; r++)
                {
                    if (ShowSelectColumn && !true.Equals(Rows[r][SelectColumnName])) continue;
                    DataRow row = table.NewRow();
                    foreach (DataColumn column in table.Columns)
                    {
                        GridColumnStyle style;
                        object value = Rows[r][column.ColumnName];
                        // An empty row-number column (style type 5) gets the 1-based grid
                        // position, counting unchecked rows too: with Rows.Fixed 2, row 4 becomes
                        // 3. Empty text in a non-string column becomes DBNull; other values go
                        // through Convert.ChangeType, which throws on text it cannot convert.
                        if (value == null && columnStyles.TryGetValue(column.ColumnName, out style) && style.DataType == 5) value = r - Rows.Fixed + 1;
                        row[column] = value == null || (value is string && (string)value == "" && column.DataType != typeof(string)) ? DBNull.Value : Convert.ChangeType(value, column.DataType);
                    }
                    table.Rows.Add(row);
                }
                return table;
            }
            set
            {
                // Appending starts after the last filled row; otherwise all data rows are
                // replaced. Setting Rows.Count to start first drops any rows past it, such as the
                // blank row. Example: Rows.Fixed 1, three filled rows and two incoming rows give
                // start 4 and new rows 4–5.
                int start = ReferenceDataOperation ? Rows.Fixed + AvailabilityDataRows : Rows.Fixed;
                BeginInit();
                Rows.Count = start;
                Rows.Count = start + (value == null ? 0 : value.Rows.Count);
                for (int r = start; r < Rows.Count; r++)
                {
                    NewRowDefaults(r);
                    for (int c = Cols.Fixed; c < Cols.Count; c++)
                    {
                        GridColumnStyle style;
                        string field = columnStyles.TryGetValue(Cols[c].Name, out style) ? style.FieldName : Cols[c].Name;
                        // Reads the style's FieldName, or the column name when there is no style;
                        // missing fields and DBNull keep the default from NewRowDefaults.
                        if (value.Columns.Contains(field) && value.Rows[r - start][field] != DBNull.Value) Rows[r][Cols[c].Name] = value.Rows[r - start][field];
                    }
                }
                EndInit();
                KeepBlankRow();
                SumOperation();
            }
        }

        /// <summary>
        /// 检查必录列 (AllowNull 为 0) 是否已录入; 不合格时提示并定位, 返回 false
        /// </summary>
        public bool DataValidity()
        {
            int end = Rows.Fixed + AvailabilityDataRows;
            for (int r = Rows.Fixed; r < end; r++)
            {
                if (ShowSelectColumn && !true.Equals(Rows[r][SelectColumnName])) continue;
                foreach (GridColumnStyle style in columnStyles.Values)
                {
                    // Only columns whose style turns AllowNull off are required, and styles
                    // without a grid column are skipped. The first empty cell stops the check, and
                    // its message gives the 1-based row number.
                    if (style.AllowNull || Cols[style.Name] == null) continue;
                    object value = Rows[r][style.Name];
                    if (value != null && value.ToString().Trim() != "") continue;
                    MessageWindow.Show("第(" + (r - Rows.Fixed + 1) + ")行“" + style.Caption + "”不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Focus();
                    Select(r, Cols[style.Name].Index);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 清空数据行
        /// </summary>
        public void GridResume()
        {
            Rows.Count = Rows.Fixed;
            KeepBlankRow();
            SumOperation();
        }

        /// <summary>
        /// 合计 IsSubTotal 列到合计表格
        /// </summary>
        public void SumOperation()
        {
            int end = Rows.Fixed + AvailabilityDataRows;
            bool captionSet = false;
            // Loops only over columns that both grids have. The first visible non-summed column
            // gets the caption. Summed columns add every cell that parses as decimal, checked or
            // not, up to the last filled row, so values 2, empty and 3.5 give 5.5.
            for (int c = Cols.Fixed; c < Cols.Count && c < Sum_FlexGrid.Cols.Count; c++)
            {
                GridColumnStyle style;
                if (!columnStyles.TryGetValue(Cols[c].Name, out style) || !style.IsSubTotal)
                {
                    if (!captionSet && Cols[c].Visible) Sum_FlexGrid[0, Cols[c].Name] = "合计";
                    captionSet = captionSet || Cols[c].Visible;
                    continue;
                }
                decimal sum = 0, value;
                for (int r = Rows.Fixed; r < end; r++)
                    if (Rows[r][Cols[c].Name] != null && decimal.TryParse(Rows[r][Cols[c].Name].ToString(), out value)) sum += value;
                Sum_FlexGrid[0, Cols[c].Name] = sum;
            }
        }

        /// <summary>
        /// 合计表格的列宽随表格
        /// </summary>
        public void RefreshSumGridAppearance()
        {
            // Widths are copied by index, which relies on StylesInitialize giving both grids the
            // same column order.
            for (int c = 0; c < Cols.Count && c < Sum_FlexGrid.Cols.Count; c++) Sum_FlexGrid.Cols[c].Width = Cols[c].Width;
            PlaceSumGrid();
        }

        private void NewRowDefaults(int Row)
        {
            // Bool columns start at false, which AvailabilityDataRows ignores, so a new row still
            // counts as blank.
            for (int c = Cols.Fixed; c < Cols.Count; c++)
                if (Cols[c].DataType == typeof(bool)) Rows[Row][Cols[c].Name] = false;
        }

        // 录入状态下末尾保持一个空行
        private void KeepBlankRow()
        {
            // Before columns exist there is nothing to do. Otherwise the row count becomes the
            // filled rows plus one blank row when editing, or the filled rows alone, so extra
            // trailing blank rows are removed too. Example: Rows.Fixed 1 and two filled rows give
            // 4 rows when editing, 3 otherwise.
            if (Cols.Count <= Cols.Fixed) return;
            int filled = Rows.Fixed + AvailabilityDataRows;
            int wanted = Editing ? filled + 1 : filled;
            if (Rows.Count == wanted) return;
            int old = Rows.Count;
            Rows.Count = wanted;
            for (int r = old; r < wanted; r++) NewRowDefaults(r);
        }

        // 复制行数据时, 进入末尾空行即带入上一行的数据
        private void GridInput_EnterCell(object sender, EventArgs e)
        {
            // Copies only on entering the last row while it is blank and has a row above it inside
            // the data area; the copy fills it, so KeepBlankRow then adds a new blank row.
            if (!RowDataCopy || !Editing || Row <= Rows.Fixed || Row != Rows.Count - 1 || Row < Rows.Fixed + AvailabilityDataRows) return;
            for (int c = Cols.Fixed; c < Cols.Count; c++) Rows[Row][Cols[c].Name] = Rows[Row - 1][Cols[c].Name];
            KeepBlankRow();
        }

        private void GridInput_AfterEdit(object sender, RowColEventArgs e)
        {
            if (CellEditChange != null) CellEditChange(this, new RowChangeEventArgs(e.Row, Cols[e.Col].Name));
            // Filling the blank last row turns it into data, so a new blank row is added.
            if (Editing && e.Row == Rows.Count - 1) KeepBlankRow();
            SumOperation();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+Delete 删除当前行
            if (e.KeyCode == Keys.Delete && e.Control && Editing && Row >= Rows.Fixed && Row < Rows.Count - 1)
            {
                // The Row < Rows.Count − 1 test keeps the trailing blank row. Sums are redone
                // after removal, and Handled stops the base grid from also acting on the key.
                Rows.Remove(Row);
                SumOperation();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The sum grid becomes a sibling in the same parent, except for a grid with a select
            // column.
            if (Parent != null && !ShowSelectColumn && Sum_FlexGrid.Parent != Parent) Parent.Controls.Add(Sum_FlexGrid);
            PlaceSumGrid();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            PlaceSumGrid();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            PlaceSumGrid();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            Sum_FlexGrid.Visible = Visible;
        }

        private void PlaceSumGrid()
        {
            if (Sum_FlexGrid == null) return;
            // Skips placement while Sum_FlexGrid is unset. Otherwise puts it right under the grid,
            // equally wide, one row plus a scrollbar and 6 pixels high, with the grid's side
            // anchors and Bottom in place of Top.
            Sum_FlexGrid.SetBounds(Left, Bottom, Width, Sum_FlexGrid.Rows.DefaultSize + SystemInformation.HorizontalScrollBarHeight + 6);
            Sum_FlexGrid.Anchor = (Anchor & ~AnchorStyles.Top) | AnchorStyles.Bottom;
        }
    }
}
