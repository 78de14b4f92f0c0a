/*
 * Edits one material record in a dialog that adds, updates, browses or copies, depending on the
 * OperationState the caller sets before showing it. On load, the update, browse and copy modes
 * fetch the record using the query object code and the shared QueryCondition table. Save validates
 * the inputs and the color grid, then sends an insert or update data set to the web service. On
 * success it re-queries the record to refresh the caller's QueryData table. The color grid handler
 * locks quantity cells until a row has a color code, and locks color names marked as fixed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using DevExpress.XtraTab;
using VelveDex.Win.UserControl;

namespace VelveDex.Client.Gy
{
	/// <summary>
	/// 物料编辑页面
	/// </summary>
	public class Gy_MaterialEdit : VelveDex.Win.Frm.FrmCommonlyInput
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Gy_MaterialEdit()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CancelOperationButton
			// 
			this.CancelOperationButton.Location = new System.Drawing.Point(303, 14);
			this.CancelOperationButton.Name = "CancelOperationButton";
			this.CancelOperationButton.Click += new System.EventHandler(this.CancelOperationButton_Click);
			// 
			// SaveButton
			// 
			this.SaveButton.Location = new System.Drawing.Point(221, 14);
			this.SaveButton.Name = "SaveButton";
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// Gy_MaterialEdit
			// 
			this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Appearance.Options.UseFont = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(410, 271);
			this.InputControlsStylesCode = "Gy_MaterialEdit";
			this.LookAndFeel.SkinName = "DevExpress Style";
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
			this.LookAndFeel.UseDefaultLookAndFeel = true;
			this.LookAndFeel.UseWindowsXPTheme = false;
			this.Name = "Gy_MaterialEdit";
			this.QueryConditionObjectCode = "MaterialCode";
			this.ServerInsertOperationObjectCode = "Gy_Material_Insert";
			this.ServerQueryOperationObjectCode = "Gy_Material_QueryOne";
			this.ServerUpdateOperationObjectCode = "Gy_Material_Update";
			this.Text = "FrmCommonlyInput---新增";
			this.ButtonClick += new System.EventHandler(this.Gy_MaterialEdit_ButtonClick);
			this.OperationStateChange += new System.EventHandler(this.Gy_MaterialEdit_OperationStateChange);
			this.Load += new System.EventHandler(this.Gy_MaterialEdit_Load);
			this.InputGridAfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.Gy_MaterialEdit_InputGridAfterRowColChange);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns true only when validation passes and the web service accepts the insert or
		/// update. The success or failure message is shown here, so callers only decide what to do
		/// with the form afterwards. After a successful save, the record is read back with the
		/// query object and merged into QueryData when the caller supplied it.
		/// </summary>
		private bool SaveOperation()
		{
			// Base input checks run before the grid duplicate check, so a field error is reported
			// first and the grid is not examined.
			if(!CommonlyInputDataValidity())return false;
            if (!JudgeGridDataValid()) return false;
			//保存操作
			bool SaveResult = false;
			DataSet InDataSet = null;
			DataSet OutDataSet;
			// Add and update build their input data set from different server object codes.
			// CommonlyInputGetData fills it from the form's input controls.
			if(this.OperationState == VelveDex.Win.Common.StaticVariable.OnAddOperation)
			{
				InDataSet = new VelveDex.Win.Common.AccessDataSet().CreatInDataSet(this.ServerInsertOperationObjectCode);
				CommonlyInputGetData(InDataSet);
			}
			if(this.OperationState == VelveDex.Win.Common.StaticVariable.OnUpdateOperation)
			{
				InDataSet = new VelveDex.Win.Common.AccessDataSet().CreatInDataSet(this.ServerUpdateOperationObjectCode);
				CommonlyInputGetData(InDataSet);
			}
			if(VelveDex.Win.Common.StaticVariable.sVelveDexWebService.Execute(InDataSet,out OutDataSet) == true)
			{
				if(this.QueryData != null)
				{
					// UpdateQueryCondition runs before QueryOperation, which sends whatever
					// QueryCondition holds at that moment.
					UpdateQueryCondition();
					DataSet QueryDataSet;
					if(QueryOperation(this.ServerQueryOperationObjectCode,out QueryDataSet) == true)
					{
						UpdateQueryData(QueryDataSet.Tables[MainTableName]);
					}
				}
				SaveResult = true;
				VelveDex.Win.Common.MessageWindow.Show("保存完毕！",VelveDex.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
			}
			else
			{
				// On failure, the service output carries the error text in the first row of its
				// Exception table. That text is trimmed and shown as is.
				VelveDex.Win.Common.MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),VelveDex.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}
			return SaveResult;
		}

		/// <summary>
		/// Loads the record named by QueryCondition into the input controls. An empty result means
		/// the row no longer exists, so false is returned and the caller blocks further operation.
		/// </summary>
		private bool BrowseOperation()
		{
			//浏览操作
			DataSet OutDataSet;
			if(QueryOperation(this.ServerQueryOperationObjectCode,out OutDataSet) == true)
			{
				if(OutDataSet.Tables[MainTableName].Rows.Count == 0)
				{
					VelveDex.Win.Common.MessageWindow.Show("当前记录已被删除！",VelveDex.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					return false;
				}
				CommonlyInputBrowseData(OutDataSet);
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Sends the shared QueryCondition table with the given object code. The table is removed
		/// from the temporary data set on both paths before disposal, because a DataTable can
		/// belong to only one DataSet and this one is added again on every later query.
		/// </summary>
		private bool QueryOperation(string ObjectCode,out DataSet OutDataSet)
		{
			DataSet InDataSet = new VelveDex.Win.Common.AccessDataSet().CreatInDataSet(ObjectCode);
			InDataSet.Tables.Add(QueryCondition);
			if(VelveDex.Win.Common.StaticVariable.sVelveDexWebService.Execute(InDataSet,out OutDataSet) == true)
			{									
				InDataSet.Tables.Remove("QueryCondition");
				InDataSet.Dispose();
				return true;
			}
			else
			{
				InDataSet.Tables.Remove("QueryCondition");
				InDataSet.Dispose();
				VelveDex.Win.Common.MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),VelveDex.Win.Common.StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				return false;
			}
		}

		/// <summary>
		/// Update, browse and copy all need an existing record loaded first. Copy opens in add
		/// state, so Copy is tested separately. A failed load sets IsAllowOperation to false.
		/// </summary>
		private void Gy_MaterialEdit_Load(object sender, System.EventArgs e)
		{
			//窗口激活时数据处理
			if(this.OperationState == VelveDex.Win.Common.StaticVariable.OnUpdateOperation ||  this.OperationState == VelveDex.Win.Common.StaticVariable.OnBrowseOperation || this.Copy == true)
			{
				if(BrowseOperation() == false)
				{
					this.IsAllowOperation = false;
				}
			}
		}

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			//保存
			if(SaveOperation() == true)
			{
				// In add state the dialog stays open after a successful save so another material
				// can be entered. Any other state closes it.
				if(this.OperationState  == VelveDex.Win.Common.StaticVariable.OnAddOperation)
				{
					this.OperationState = VelveDex.Win.Common.StaticVariable.OnAddOperation;
				}
				else
				{
					this.Close();
				}
			}
		}

		private void CancelOperationButton_Click(object sender, System.EventArgs e)
		{
			//取消
			this.Close();
		}

		private void Gy_MaterialEdit_OperationStateChange(object sender, System.EventArgs e)
		{
			// Only browse state disables saving. Nothing here enables the button again if the
			// state changes back.
			if(this.OperationState  == VelveDex.Win.Common.StaticVariable.OnBrowseOperation) SaveButton.Enabled = false;
		}

		private void Gy_MaterialEdit_ButtonClick(object sender, System.EventArgs e)
		{
			// One handler serves the form's added buttons. Only the button named AddColorButton
			// acts, opening a color base data editor in add state as a modal dialog.
			XPButton ClickButton = (XPButton)sender;// 新增色号
			if(ClickButton != null)
			{
				if( ClickButton.Name == "AddColorButton" )
				{
					Gy_BaseDataEdit AddFrm = new Gy_BaseDataEdit("Gy_ColorEdit","Gy_Color_Insert");
					AddFrm.OperationState = VelveDex.Win.Common.StaticVariable.OnAddOperation;
					AddFrm.ShowDialog();
				}
			}
		}

        // GRID校验

        private bool JudgeGridDataValid()
        {
            // Returns true when the MaterialColor grid is absent. Otherwise it checks every pair
            // of data rows, first for repeated color codes and then for repeated color names, and
            // stops at the first repeat.
            GridInput InputGrid = this.FindControl("MaterialColor") as GridInput;
            if( InputGrid != null )
            {
                string ErrorInfo;
                string ErrorInfo1;
                string CompareString;
                string SourceString;
                // Data rows start after the fixed header rows, so the loop bound adds Rows.Fixed
                // to the count of filled rows. With one fixed row and three data rows, i runs from
                // 1 to 3.
                int IntRows = InputGrid.AvailabilityDataRows + InputGrid.Rows.Fixed;
                for (int i = InputGrid.Rows.Fixed; i < IntRows; i++)
                {
                    // Row labels count data rows only, starting at 1: with Rows.Fixed = 1, grid
                    // row 1 is reported as 第(1)行.
                    ErrorInfo = "第(" + Convert.ToString(i - InputGrid.Rows.Fixed + 1).Trim() + ")行";
                    CompareString = string.Empty;

                    if (InputGrid.Cols.Contains("ColorCode") &&
                        InputGrid[i,"ColorCode"] != null)
                    {
                        CompareString = InputGrid[i,"ColorCode"].ToString().Trim();
                        // Only later rows are compared, so each pair is checked once and the
                        // message names the earlier row first.
                        for (int j = i + 1; j < IntRows; j++)
                        {
                            ErrorInfo1 = "第(" + Convert.ToString(j - InputGrid.Rows.Fixed + 1).Trim() + ")行";

                            SourceString = string.Empty;
                            if (InputGrid[j, "ColorCode"] != null)
                            {
                                SourceString = InputGrid[j, "ColorCode"].ToString().Trim();
                            }
                            // Values are trimmed and compared case-sensitively: " R01" matches
                            // "R01", but "r01" does not. A null later cell counts as empty, so it
                            // matches an earlier cell holding an empty or blank string.
                            if (CompareString.Equals(SourceString))
                            {
                                // On a repeat, the color tab is brought to the front so the grid
                                // is visible behind the message and selection.
                                XtraTabControl XTC =this.FindControl("MaterialInfo") as XtraTabControl;
                                XtraTabPage XTPage = this.FindControl("ColorInfo") as XtraTabPage;
                                if( XTPage != null && XTC != null )
                                {
                                    XTC.SelectedTabPage    = XTPage;// 选中该色号页面
                                }

                                VelveDex.Win.Common.MessageWindow.Show(ErrorInfo + "色号不能与" +ErrorInfo1 + "色号相同！", VelveDex.Win.Common.StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                InputGrid.Focus();
                                // The selection goes to the later row of the pair, in its
                                // ColorName column.
                                if (InputGrid.Cols.Contains("ColorName")) 
                                    InputGrid.Select(j,InputGrid.Cols["ColorName"].Index);

                                // 关闭编辑状态, 查看C1.Win.C1FlexGrid.C1FlexGrid.FinishEditing函数源码
                                SendKeys.Send(" ");//使grid中当前活动的控件失去焦点从而修改保存数据
                                // INPUTGRID获得焦点并不代表已经开始了Edit，只有修改了数据才开始Edit

                                return false;
                            }
                        }
                    }
                }

                //色彩名称校验
                for (int i = InputGrid.Rows.Fixed; i < IntRows; i++)
                {
                    // Same pairwise check over ColorName, with the same trim, empty and case rules
                    // and the same message text.
                    ErrorInfo = "第(" + Convert.ToString(i - InputGrid.Rows.Fixed + 1).Trim() + ")行";
                    CompareString = string.Empty;

                    if (InputGrid.Cols.Contains("ColorName") &&
                        InputGrid[i, "ColorName"] != null )
                    {
                        CompareString = InputGrid[i, "ColorName"].ToString().Trim();
                        for (int j = i + 1; j < IntRows; j++)
                        {
                            ErrorInfo1 = "第(" + Convert.ToString(j - InputGrid.Rows.Fixed + 1).Trim() + ")行";
                            SourceString = string.Empty;
                            if (InputGrid[j, "ColorName"] != null)
                            {
                                SourceString = InputGrid[j, "ColorName"].ToString().Trim();
                            }
                            if (CompareString.Equals(SourceString))
                            {
                                XtraTabControl XTC =this.FindControl("MaterialInfo") as XtraTabControl;
                                XtraTabPage XTPage = this.FindControl("ColorInfo") as XtraTabPage;
                                if( XTPage != null && XTC != null )
                                {
                                    XTC.SelectedTabPage    = XTPage;// 选中该色号页面
                                }

                                VelveDex.Win.Common.MessageWindow.Show(ErrorInfo + "色号不能与" + ErrorInfo1 + "色号相同！", VelveDex.Win.Common.StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                                InputGrid.Focus();
                                if (InputGrid.Cols.Contains("ColorName")) 
                                    InputGrid.Select(j,InputGrid.Cols["ColorName"].Index);

                                // 关闭编辑状态, 查看C1.Win.C1FlexGrid.C1FlexGrid.FinishEditing函数源码
                                SendKeys.Send(" ");//使grid中当前活动的控件失去焦点从而修改保存数据
                                // INPUTGRID获得焦点并不代表已经开始了Edit，只有修改了数据才开始Edit

                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        private void Gy_MaterialEdit_InputGridAfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {
            // This fires on every cell move, and AllowEditing is set per column, so the lock is
            // decided again for the whole column each time the current row changes.
            GridInput InputGrid = (GridInput)sender;

            if (InputGrid.Row            <= 0) return;      // 小于此值的坐标表示固定行
            if (InputGrid.Col            <= 0) return;      // 小于此值的坐标表示固定列
            string strColName            = InputGrid.Cols[InputGrid.Col].Name.Trim();

            if (InputGrid.Name == "MaterialColor")
            {
                if ( strColName == "SafeQuantity" || strColName == "HighStorage" || strColName == "LowStorage" )
                {
                    // SafeQuantity, HighStorage and LowStorage become editable only when the
                    // current row has a non-blank ColorCode. A row whose code is only spaces stays
                    // locked.
                    if ( InputGrid.Cols.Contains("ColorCode") &&
                        InputGrid[InputGrid.Row, "ColorCode"] != null &&
                        InputGrid[InputGrid.Row, "ColorCode"].ToString().Trim() != "")
                    {
                        InputGrid.Cols[strColName].AllowEditing = true;
                    }
                    else
                    {
                        InputGrid.Cols[strColName].AllowEditing = false;
                    }
                }

                if(strColName == "ColorName")
                {
                    // ColorName is locked on rows whose IsFixColor cell is true. A null or missing
                    // IsFixColor leaves it editable.
                    if(InputGrid.Cols.Contains("IsFixColor") &&
                        InputGrid[InputGrid.Row, "IsFixColor"] != null &&
                        (bool)InputGrid[InputGrid.Row, "IsFixColor"])
                    {
                        InputGrid.Cols[strColName].AllowEditing = false;
                    }
                    else
                    {
                        InputGrid.Cols[strColName].AllowEditing = true;
                    }

                }
            }
        }
	}
}
