/*
 * Builds the MDI main window. Its menu comes from the Gy_FunctionMenuSetting_GetFunctionMenuInfo
 * web-service call. Rows are read in order: type 1 rows become top-level menus, other rows attach
 * to a parent already met, and only type 3 rows open a form, which is created by reflection from
 * its FormName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Common;

namespace VelveDex
{
    /// <summary>
    /// 主窗口: MDI, 菜单来自 Gy_FunctionMenuSetting_GetFunctionMenuInfo (类别, 模块, 入口)
    /// </summary>
    public class FrmMain : Form
    {
        public FrmMain()
        {
            this.Text = "VelveDex";
            this.IsMdiContainer = true;
            this.Bounds = Screen.PrimaryScreen.WorkingArea;
            // Bounds are set to the work area first, and the window is then maximized.
            this.WindowState = FormWindowState.Maximized;
            this.Font = new Font("WenQuanYi Zen Hei", 9F);
            this.MainMenuStrip = new MenuStrip();
            this.Controls.Add(this.MainMenuStrip);
            LoadMenu();
        }

        private void LoadMenu()
        {
            DataSet inDataSet = new AccessDataSet().CreatInDataSet("Gy_FunctionMenuSetting_GetFunctionMenuInfo");
            DataSet outDataSet;
            if (!StaticVariable.sVelveDexWebService.Execute(inDataSet, out outDataSet))
            {
                // On failure the first row of the Exception table gives the message, and the
                // window opens with an empty menu.
                MessageBox.Show(outDataSet.Tables["Exception"].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Keyed by FunctionCode. A parent must appear in an earlier row than its children;
            // otherwise the child is skipped. Children of hidden rows are also skipped, because
            // hidden rows are never added. A repeated code replaces the earlier entry.
            Dictionary<string, ToolStripMenuItem> items = new Dictionary<string, ToolStripMenuItem>();
            foreach (DataRow row in outDataSet.Tables["FunctionMenuTable"].Rows)
            {
                if (row["IsHiddenFunction"].ToString() == "1") continue;
                ToolStripMenuItem item = new ToolStripMenuItem(row["FunctionName"].ToString());
                item.Name = row["FunctionCode"].ToString();
                item.Tag = row["FormName"].ToString();
                items[item.Name] = item;
                if (row["FunctionType"].ToString() == "1")
                {
                    this.MainMenuStrip.Items.Add(item);
                    continue;
                }
                ToolStripMenuItem parent;
                if (!items.TryGetValue(row["ParentCode"].ToString(), out parent)) continue;
                parent.DropDownItems.Add(item);
                // Type 3 items get a click handler. Other non-top-level items act only as
                // containers for their own children.
                if (row["FunctionType"].ToString() == "3") item.Click += new EventHandler(Entrance_Click);
            }
        }

        private void Entrance_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            string formName = item.Tag.ToString();
            // The assembly name is the type name up to its last dot, so "A.B.FrmX" loads from
            // assembly "A.B". A name with no dot makes Substring throw.
            Type formType = Type.GetType(formName + ", " + formName.Substring(0, formName.LastIndexOf('.')), false);
            if (formType == null)
            {
                MessageBox.Show("“" + item.Text + "”的窗体还没有加入程序: " + formName, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Each click creates a new form instance; an already open one is not reused.
            Form form = (Form)Activator.CreateInstance(formType);
            form.MdiParent = this;
            form.Show();
        }
    }
}
