/*
 * A list screen: a toolbar, an optional title bar of style-built controls, and a query grid whose
 * columns can come from the styles or from the query reply. A query sends the condition tables to
 * ServerQueryOperationObjectCode, keeps the returned table as QueryReturnTable, and redraws the
 * grid whenever that table changes. Deleting takes the current row's key into
 * BrowseRowQueryCondition, asks the service, then removes matching rows locally. FrmTreeList adds
 * a code tree that filters the grid by prefix. FrmTreeQueryList builds its tree from a separate
 * category query and sends a single Sort condition.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;

namespace VelveDex.Win.Frm
{
    /// <summary>
    /// 列表窗体: 工具条, 标题栏 (样式的录入控件), 查询表格。QueryOperation 以 QueryCondition 向服务查询,
    /// 返回的表 (QueryReturnTableName) 显示在表格; 返回 GridList 时先按它重建列
    /// </summary>
    public class FrmList : FrmBase
    {
        public ToolBar toolBarBase;
        public ImageListBase imageListBase;
        public GridQuery gridQuery1;
        public PanelControl TitleBar;
        /// <summary>
        /// A Name/Value table holding the current row's key. DeleteOperation sends it to the
        /// service, and it is refreshed by UpdateBrowseRowQueryCondition.
        /// </summary>
        public DataTable BrowseRowQueryCondition;

        public FrmList()
        {
            imageListBase = new ImageListBase();
            toolBarBase = new ToolBar { ImageList = imageListBase.ImageList, Appearance = ToolBarAppearance.Flat, TextAlign = ToolBarTextAlign.Right, ButtonSize = new Size(60, 26) };
            gridQuery1 = new GridQuery { Dock = DockStyle.Fill };
            TitleBar = new PanelControl { Dock = DockStyle.Top, Height = 54, Visible = false };
            BrowseRowQueryCondition = new QueryParameter("QueryCondition");
            // The grid is added in front, so the toolbar docks first at the top, the title bar
            // below it, and the grid fills what is left.
            Controls.AddRange(new Control[] { gridQuery1, TitleBar, toolBarBase });
        }

        public string InputControlsStylesCode { get; set; }
        /// <summary>
        /// Name of the reply table that is shown. When the reply lacks it, an empty table of that
        /// name is shown instead.
        /// </summary>
        public string QueryReturnTableName { get; set; } = "BaseSetDataTable";
        public string ServerQueryOperationObjectCode { get; set; }
        public string ServerDelOperationObjectCode { get; set; }
        public string BrowseQueryConditionColmnsCode { get; set; }
        public string ToolBarButtonStyleCode { get; set; }

        /// <summary>
        /// 查询条件 (QueryCondition 等表); null 为还没有查询
        /// </summary>
        public DataSet QueryCondition { get; set; }

        /// <summary>
        /// 表格当前显示的数据
        /// </summary>
        public DataTable QueryReturnTable { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            DataTable gridStyles = LoadStyles(InputControlsStylesCode, TitleBar);
            // The grid columns are rebuilt only when the style returns column rows; otherwise the
            // grid keeps its current columns.
            if (gridStyles != null && gridStyles.Rows.Count > 0)
            {
                gridQuery1.StylesDataColmns = gridStyles;
                gridQuery1.StylesInitialize();
            }
            base.OnLoad(e);
        }

        protected virtual DataTable[] ConditionTables()
        {
            // With no query yet, no condition tables are sent. FrmTreeQueryList overrides this to
            // send its single condition table.
            return QueryCondition == null ? new DataTable[0] : QueryCondition.Tables.Cast<DataTable>().ToArray();
        }

        /// <summary>
        /// 向服务查询并显示返回的表
        /// </summary>
        public void QueryOperation()
        {
            DataSet result;
            // On failure the grid keeps its previous rows.
            if (!Execute(CreatInDataSet(ServerQueryOperationObjectCode, ConditionTables()), out result)) return;
            ShowQueryResult(result);
        }

        protected void ShowQueryResult(DataSet Result)
        {
            // A non-empty GridList in the reply redefines the columns before the data is bound.
            if (Result.Tables.Contains("GridList") && Result.Tables["GridList"].Rows.Count > 0)
            {
                gridQuery1.StylesDataColmns = Result.Tables["GridList"];
                gridQuery1.StylesInitialize();
            }
            // The DataSet indexer returns null for a missing name, so the ?? keeps
            // QueryReturnTable non-null for the code that follows.
            QueryReturnTable = Result.Tables[QueryReturnTableName] ?? new DataTable(QueryReturnTableName);
            // The handler is attached to each new reply table. Every added or changed row redraws
            // through the virtual QueryDataChanged, so FrmTreeList also rebuilds its tree.
            QueryReturnTable.RowChanged += delegate { QueryDataChanged(); };
            gridQuery1.DataInitialize(QueryReturnTable);
        }

        /// <summary>
        /// 编辑窗体把保存的记录并入 QueryReturnTable (QueryData) 后重新显示
        /// </summary>
        protected virtual void QueryDataChanged()
        {
            gridQuery1.DataInitialize(QueryReturnTable);
        }

        /// <summary>
        /// 当前行有数据时返回其行号, 否则 -1
        /// </summary>
        protected int CurrentDataRow()
        {
            int row = gridQuery1.Row;
            // Fixed header rows, rows past the end, and node rows such as group rows do not count
            // as data.
            return row < gridQuery1.Rows.Fixed || row >= gridQuery1.Rows.Count || gridQuery1.Rows[row].IsNode ? -1 : row;
        }

        /// <summary>
        /// 以当前行的 BrowseQueryConditionColmnsCode 列值更新 BrowseRowQueryCondition (Name, Value)
        /// </summary>
        public void UpdateBrowseRowQueryCondition()
        {
            // Cleared first, so when no usable row or column exists the condition stays empty.
            BrowseRowQueryCondition.Rows.Clear();
            int row = CurrentDataRow();
            string code = BrowseQueryConditionColmnsCode;
            if (row < 0 || string.IsNullOrEmpty(code) || !gridQuery1.Cols.Contains(code)) return;
            object value = gridQuery1[row, code];
            // A null cell is sent as "".
            BrowseRowQueryCondition.Rows.Add(code, value == null ? "" : value.ToString());
        }

        /// <summary>
        /// 确认后以 ServerDelOperationObjectCode 删除当前行的记录; 记录同时移出列表的数据 (QueryReturnTable), 表格与树随之重建
        /// </summary>
        public bool DeleteOperation()
        {
            int row = CurrentDataRow();
            if (row < 0) return false;
            // Nothing is sent unless the user confirms with Yes.
            if (MessageWindow.Show("是否删除当前记录？", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return false;
            UpdateBrowseRowQueryCondition();
            DataSet result;
            if (!Execute(CreatInDataSet(ServerDelOperationObjectCode, BrowseRowQueryCondition), out result)) return false;
            string code = BrowseQueryConditionColmnsCode;
            // Without a backing table, a key or the key column, only the grid row is removed and
            // the tree is not rebuilt.
            if (QueryReturnTable == null || BrowseRowQueryCondition.Rows.Count == 0 || !QueryReturnTable.Columns.Contains(code))
            {
                gridQuery1.Rows.Remove(row);
                return true;
            }
            string value = BrowseRowQueryCondition.Rows[0]["Value"].ToString();
            // Every row whose key text equals the deleted value is removed; ToList takes a
            // snapshot first because the loop changes the rows.
            foreach (DataRow deleted in QueryReturnTable.Rows.Cast<DataRow>().Where(r => r[code].ToString() == value).ToList()) QueryReturnTable.Rows.Remove(deleted);
            // Called explicitly so the grid, and in FrmTreeList the tree, are rebuilt after the
            // removal.
            QueryDataChanged();
            return true;
        }
    }

    /// <summary>
    /// 树形列表: 查询结果按 Tree*FieldCode 建成树 (根为 TreeRootName), 选择节点时表格只显示该分类及其下级
    /// </summary>
    public class FrmTreeList : FrmList
    {
        public TreeView treeView1;

        public FrmTreeList()
        {
            treeView1 = new TreeView { Dock = DockStyle.Left, Width = 220, HideSelection = false };
            treeView1.AfterSelect += delegate(object sender, TreeViewEventArgs e) { TreeSelect(e.Node); };
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(treeView1);
            // The fill grid is brought to the front so it docks last and takes the space left by
            // the toolbar, title bar, tree and splitter.
            gridQuery1.BringToFront();
            // 工具条跨过树, 按钮在窗体的整个宽度上排开
            toolBarBase.SendToBack();
        }

        public bool StateExplain { get; set; }
        public string TreeCodeFieldCode { get; set; }
        public string TreeEndFlagFieldCode { get; set; }
        public string TreeGridConnectCode { get; set; }
        public string TreeNameFieldCode { get; set; }
        public string TreeParentFieldCode { get; set; }
        public string TreeRootName { get; set; }

        /// <summary>
        /// 以条件 (可为 null) 查询, 重建树和表格
        /// </summary>
        public void QueryOperation(DataTable Condition)
        {
            DataSet result;
            if (!Execute(CreatInDataSet(ServerQueryOperationObjectCode, Condition), out result)) return;
            ShowQueryResult(result);
            BuildTree(QueryReturnTable);
        }

        /// <summary>
        /// 节点: Tag 为编码, 文字为 "名称(编码)"; 根节点的 Tag 为 null
        /// </summary>
        protected void BuildTree(DataTable Rows)
        {
            treeView1.BeginUpdate();
            treeView1.Nodes.Clear();
            // Rebuilt from scratch each time, so any previous selection and expansion are lost.
            TreeNode root = treeView1.Nodes.Add(TreeRootName);
            foreach (DataRow row in Rows.Rows)
            {
                string code = row[TreeCodeFieldCode].ToString().Trim();
                string parentCode = string.IsNullOrEmpty(TreeParentFieldCode) ? "" : row[TreeParentFieldCode].ToString().Trim();
                // Parents are found by node key anywhere below the root. A row whose parent has
                // not been added yet, or has no parent code, goes under the root.
                TreeNode[] parents = parentCode == "" ? new TreeNode[0] : root.Nodes.Find(parentCode, true);
                // For example, code 0101 with parent 01 and name Desk becomes "Desk(0101)" under
                // node 01, provided the 01 row came earlier in the table.
                TreeNode node = (parents.Length > 0 ? parents[0] : root).Nodes.Add(code, row[TreeNameFieldCode].ToString().Trim() + "(" + code + ")");
                node.Tag = code;
            }
            root.Expand();
            treeView1.EndUpdate();
        }

        protected override void QueryDataChanged()
        {
            // The tree is rebuilt before the grid, so it reflects rows merged or removed by edit
            // forms and deletes.
            BuildTree(QueryReturnTable);
            base.QueryDataChanged();
        }

        protected virtual void TreeSelect(TreeNode Node)
        {
            // Without a connect column the grid stays unfiltered.
            if (QueryReturnTable == null || string.IsNullOrEmpty(TreeGridConnectCode) || !QueryReturnTable.Columns.Contains(TreeGridConnectCode)) return;
            DataTable rows = QueryReturnTable.Clone();
            foreach (DataRow row in QueryReturnTable.Rows)
                if (Node.Tag == null || row[TreeGridConnectCode].ToString().StartsWith(Node.Tag.ToString())) rows.ImportRow(row);
            gridQuery1.DataInitialize(rows);
        }
    }

    /// <summary>
    /// 分类树加查询列表: QuerySortOperation 以 ServerQuerySortOperationObjectCode 取分类建树, 再查询全部;
    /// 表格以 QueryCondition (Name "Sort", Value 节点编码) 查询
    /// </summary>
    public class FrmTreeQueryList : FrmTreeList
    {
        public FrmTreeQueryList()
        {
            // Created here so the Sort row can be added before any query.
            QueryCondition = new QueryParameter("QueryCondition");
        }

        public string ServerQuerySortOperationObjectCode { get; set; }

        /// <summary>
        /// Hides the inherited DataSet property. ConditionTables sends this table, so the base
        /// QueryOperation uses it.
        /// </summary>
        public new DataTable QueryCondition { get; set; }

        protected override DataTable[] ConditionTables()
        {
            return new DataTable[] { QueryCondition };
        }

        public void QuerySortOperation()
        {
            DataSet result;
            if (!Execute(CreatInDataSet(ServerQuerySortOperationObjectCode), out result)) return;
            // The tree is built from the first table of the category reply, so the code field
            // properties must name its columns.
            BuildTree(result.Tables[0]);
            QueryCondition.Rows.Clear();
            // An empty Sort value is sent for the first query.
            QueryCondition.Rows.Add("Sort", "");
            QueryOperation();
        }

        /// <summary>
        /// Empty, so selecting a node does not filter the grid here.
        /// </summary>
        protected override void TreeSelect(TreeNode Node)
        {
        }

        protected override void QueryDataChanged()
        {
            // Redraws only the grid. The base override would rebuild the tree from the query rows
            // and replace the category tree.
            gridQuery1.DataInitialize(QueryReturnTable);
        }
    }
}
