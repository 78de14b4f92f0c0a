/*
 * Column styles are parsed from a style table into typed grid columns, multi-row headers and a
 * style map keyed by column name. Both grids use that map for field mapping, editing, required
 * checks and sums. The read-only query grid fills its rows from a data table and builds columns
 * from the table itself when no named columns exist. It can also append a marked total row, which
 * a later call replaces.
 */
using System;
using System.Collections.Generic;
using System.Data;
using C1.Win.C1FlexGrid;

namespace VelveDex.Win.UserControl
{
    /// <summary>
    /// 表格列样式 (System_GridList 的行): ColumnId 列名, FieldsName 数据字段, HeaderText1-3 多行表头,
    /// DataType (0 字符, 1 数值, 2 日期, 3 逻辑, 4 整数, 5 行号), ColumnWidth, ColumnHidden, IsSubTotal 合计列,
    /// AllowEdit 可录入, AllowNull 可为空
    /// </summary>
    public class GridColumnStyle
    {
        public string Name, FieldName, Caption;
        public int DataType;
        public bool IsSubTotal, AllowEdit = true, AllowNull = true;

        /// <summary>
        /// Unknown codes, including 0, give string; 4 and 5 both give int.
        /// </summary>
        public static Type ToType(int DataType)
        {
            switch (DataType)
            {
                case 1: return typeof(decimal);
                case 2: return typeof(DateTime);
                case 3: return typeof(bool);
                case 4:
                case 5: return typeof(int);
            }
            return typeof(string);
        }

        private static string Text(DataRow row, string column)
        {
            // A missing column reads as empty, and so does DBNull, since its ToString is empty.
            return row.Table.Columns.Contains(column) ? row[column].ToString().Trim() : "";
        }

        private static bool Flag(DataRow row, string column, bool defaultValue)
        {
            string text = Text(row, column);
            // Empty falls back to the default; only exactly "1" or "True" are true, so "0",
            // "False" and "true" are false.
            return text == "" ? defaultValue : text == "1" || text == "True";
        }

        /// <summary>
        /// 按样式建立表格的列与表头, 返回各列的样式 (按列名)
        /// </summary>
        public static Dictionary<string, GridColumnStyle> Apply(C1FlexGrid Grid, DataTable Styles)
        {
            Dictionary<string, GridColumnStyle> result = new Dictionary<string, GridColumnStyle>(StringComparer.OrdinalIgnoreCase);
            // Rows are taken in ColumnOrder. The header depth is the deepest non-empty header text
            // in any row, so a row with only HeaderText3 set still counts as 3.
            DataRow[] rows = Styles.Select("", "ColumnOrder");
            int levels = 1;
            foreach (DataRow row in rows)
                levels = Math.Max(levels, Text(row, "HeaderText3") != "" ? 3 : Text(row, "HeaderText2") != "" ? 2 : 1);
            Grid.BeginInit();
            Grid.Rows.Count = 0;
            Grid.Rows.Fixed = levels;
            // Dropping to one column before growing discards the earlier columns, so each one gets
            // fresh settings; column 0 becomes 16 pixels wide and style i lands in column i + 1.
            Grid.Cols.Count = 1;
            Grid.Cols.Count = rows.Length + 1;
            Grid.Cols[0].Width = 16;
            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = rows[i];
                GridColumnStyle style = new GridColumnStyle();
                style.Name = Text(row, "ColumnId");
                // An empty FieldsName maps the column to its own name; an unparsable DataType
                // stays 0, which means string.
                style.FieldName = Text(row, "FieldsName") == "" ? style.Name : Text(row, "FieldsName");
                style.Caption = Text(row, "HeaderText1");
                int.TryParse(Text(row, "DataType"), out style.DataType);
                style.IsSubTotal = Flag(row, "IsSubTotal", false);
                style.AllowEdit = Flag(row, "AllowEdit", true);
                style.AllowNull = Flag(row, "AllowNull", true);
                // A duplicate ColumnId overwrites the earlier map entry, while both columns are
                // still created.
                result[style.Name] = style;
                Column column = Grid.Cols[i + 1];
                int width;
                column.Name = style.Name;
                column.Caption = style.Caption;
                column.DataType = ToType(style.DataType);
                column.Visible = !Flag(row, "ColumnHidden", false);
                column.AllowEditing = style.AllowEdit;
                // Zero, negative or unparsable widths keep the grid's default.
                if (int.TryParse(Text(row, "ColumnWidth"), out width) && width > 0) column.Width = width;
                // Each fixed row gets its level's text, left empty where that level is not set.
                // Example: with two levels, a column with only HeaderText1 shows it in row 0 and
                // nothing in row 1.
                if (levels > 1)
                    for (int level = 0; level < levels; level++)
                        Grid.Rows[level][style.Name] = level == 0 ? style.Caption : Text(row, "HeaderText" + (level + 1));
            }
            Grid.EndInit();
            return result;
        }

        /// <summary>
        /// 单元格的值: DBNull 为 null
        /// </summary>
        public static object CellValue(object Value)
        {
            // Grid cells then hold null instead of DBNull, which the null checks in both grids
            // rely on.
            return Value is DBNull ? null : Value;
        }
    }

    /// <summary>
    /// 设计器加入的列序对象
    /// </summary>
    public class GridQueryAddColmnsIndex
    {
    }

    /// <summary>
    /// 查询表格: 只读, 列来自样式 (StylesDataColmns), 数据来自 DataInitialize
    /// </summary>
    public class GridQuery : C1FlexGrid
    {
        private Dictionary<string, GridColumnStyle> columnStyles = new Dictionary<string, GridColumnStyle>(StringComparer.OrdinalIgnoreCase);

        public GridQuery()
        {
            AllowEditing = false;
            SelectionMode = SelectionModeEnum.Row;
        }

        /// <summary>
        /// 列样式表 (System_GridList 格式)
        /// </summary>
        public DataTable StylesDataColmns { get; set; }

        // 设计器设定的属性
        public object StylesData { get; set; }
        public GridQueryAddColmnsIndex Colmns { get; set; }
        public int DataRowHeigth { get; set; }
        public int FixedRowHeigth { get; set; }
        public int GridFixRowHeight { get; set; }
        public string DataTableName { get; set; }
        public string GroupSortString { get; set; }
        public string ShowSheetObjName { get; set; }
        public string SortString { get; set; }
        public string SumLabel { get; set; }
        public bool IFColsChanged { get; set; }
        public bool IsVirtualGridStyle { get; set; }
        public bool ShowSubtotalRow { get; set; }
        public bool ZeroClear { get; set; }

        /// <summary>
        /// 是否显示合计行
        /// </summary>
        public bool ShowSubTotal { get; set; }

        public void StylesInitialize()
        {
            // Without a style table the map keeps its entries, which start empty; DataInitialize
            // then builds columns from the data and SetSubTotal sums decimal columns.
            if (StylesDataColmns != null) columnStyles = GridColumnStyle.Apply(this, StylesDataColmns);
        }

        /// <summary>
        /// 显示数据: 没有样式时 (只有设计器给的无名列时也一样) 按数据表的列建立表格; 填完后光标移到第一行数据
        /// </summary>
        public void DataInitialize(DataTable Table)
        {
            // Columns come from the table's column names only when the grid has no data columns or
            // its first one is unnamed; otherwise the existing columns are kept.
            if (Cols.Count <= Cols.Fixed || string.IsNullOrEmpty(Cols[Cols.Fixed].Name))
            {
                Cols.Count = Table.Columns.Count + 1;
                for (int i = 0; i < Table.Columns.Count; i++)
                {
                    Cols[i + 1].Name = Table.Columns[i].ColumnName;
                    Cols[i + 1].Caption = Table.Columns[i].ColumnName;
                }
            }
            BeginInit();
            // Resizing to the fixed rows first clears old data, including any total row.
            Rows.Count = Rows.Fixed;
            Rows.Count = Rows.Fixed + Table.Rows.Count;
            for (int c = Cols.Fixed; c < Cols.Count; c++)
            {
                GridColumnStyle style;
                string field = columnStyles.TryGetValue(Cols[c].Name, out style) ? style.FieldName : Cols[c].Name;
                // Grid columns with no matching source field stay empty.
                if (!Table.Columns.Contains(field)) continue;
                for (int r = 0; r < Table.Rows.Count; r++)
                    Rows[Rows.Fixed + r][Cols[c].Name] = GridColumnStyle.CellValue(Table.Rows[r][field]);
            }
            // The current row is cleared before the fill ends; afterwards the first data row is
            // selected in the current column when any data exists.
            Row = -1;
            EndInit();
            if (ShowSubTotal) SetSubTotal(1);
            if (Rows.Count > Rows.Fixed) Select(Rows.Fixed, Col);
        }

        /// <summary>
        /// 在表格末尾加合计行 (合计样式中标为 IsSubTotal 的列, 没有样式时合计数值列)
        /// </summary>
        public void SetSubTotal(int ColCount)
        {
            // Earlier total rows, marked IsNode, are removed first, scanning backward so removals
            // do not shift rows still to be checked. With no data rows nothing is appended.
            for (int r = Rows.Count - 1; r >= Rows.Fixed; r--)
                if (Rows[r].IsNode) Rows.Remove(r);
            if (Rows.Count == Rows.Fixed) return;
            int total = Rows.Count;
            Rows.Count = total + 1;
            Rows[total].IsNode = true;
            bool captionSet = false;
            for (int c = Cols.Fixed; c < Cols.Count; c++)
            {
                GridColumnStyle style;
                // With no styles, decimal-typed columns are summed; otherwise those whose style
                // sets IsSubTotal. The first visible non-summed column gets the caption.
                bool sum = columnStyles.Count == 0 ? Cols[c].DataType == typeof(decimal) : columnStyles.TryGetValue(Cols[c].Name, out style) && style.IsSubTotal;
                if (!captionSet && Cols[c].Visible && !sum)
                {
                    Rows[total][Cols[c].Name] = "合计";
                    captionSet = true;
                }
                if (!sum) continue;
                decimal value = 0, cell;
                // Cells that don't parse as decimal are skipped. Example: Rows.Fixed 1 and three
                // data rows give total row 4, summing rows 1–3.
                for (int r = Rows.Fixed; r < total; r++)
                    if (Rows[r][Cols[c].Name] != null && decimal.TryParse(Rows[r][Cols[c].Name].ToString(), out cell)) value += cell;
                Rows[total][Cols[c].Name] = value;
            }
        }
    }
}
