/*
 * Edit form for one record and its "GPSortDetail" grid. On load in update, browse or copy state,
 * it queries the record named by the caller's query condition and shows it. If the record is gone
 * or the query fails, further operation is blocked. Saving checks the base inputs, then rejects
 * repeated material codes in the grid. It then sends an insert or update request, chosen by
 * OperationState, to the web service and refreshes the caller's QueryData when one was given. The
 * material button opens Gy_MaterialDsc and replaces the detail grid's data with the rows picked
 * there.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelveDex.Win.Common;
using System.Data;

namespace VelveDex.Client.Gy
{
	/// <summary>
	/// 工时算法编辑。
	/// </summary>
	public class Gy_GPSortEdit : VelveDex.Win.Frm.FrmCommonlyInput
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Gy_GPSortEdit()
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
          // Gy_GPSortEdit
          // 
          this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
          this.ClientSize = new System.Drawing.Size(410, 271);
          this.InputControlsStylesCode = "Gy_GPSortEdit";
          this.Name = "Gy_GPSortEdit";
          this.QueryConditionObjectCode = "GPSortCode";
          this.QueryConditionComObjectCode = "";
          this.ServerInsertOperationObjectCode = "Gy_GPSort_Insert";
          this.ServerQueryOperationObjectCode = "Gy_GPSort_QueryOne";
          this.ServerUpdateOperationObjectCode = "Gy_GPSort_Update";
          this.OperationStateChange += new System.EventHandler(this.Gy_GPSortEdit_OperationStateChange);
          this.Load += new System.EventHandler(this.Gy_GPSortEdit_Load);
          this.ButtonClick += new System.EventHandler(this.Gy_GPSortEdit_ButtonClick);

        }
		#endregion
		#region 私有过程和函数
		/// <summary>
		/// 保存操作
		/// </summary>
		private new bool SaveOperation()
		{
			// Base field validation runs first, so a failed field check returns before any grid
			// duplicate message is shown.
			if(!base.CommonlyInputDataValidity())return false;
			if(!JudgeGridDataValid())return false;

			
			bool SaveOk=false;
			
			DataSet InDataSet=null;
			
			// Only the add and update states build a request here; in browse state the
			// OperationStateChange handler disables the save button.
			if(OperationState==StaticVariable.OnAddOperation)
			{
				InDataSet=new AccessDataSet().CreatInDataSet(ServerInsertOperationObjectCode);//组织执行对象

				base.CommonlyInputGetData(InDataSet);//获取当前一览控件输入数据		
			}
			if(OperationState==StaticVariable.OnUpdateOperation)
			{
				InDataSet=new AccessDataSet().CreatInDataSet(ServerUpdateOperationObjectCode);//组织执行对象

				base.CommonlyInputGetData(InDataSet);//获取当前一览控件输入数据		
			}		

			DataSet OutDataSet=null;

			if(StaticVariable.sVelveDexWebService.Execute(InDataSet,out OutDataSet))
			{
				// QueryData is set by the list form that opened this dialog; the saved record is
				// re-queried with a refreshed condition and passed to UpdateQueryData so that list
				// shows the change.
				if(QueryData!=null)
				{
					base.UpdateQueryCondition();

					DataSet ReturnQueryDataSet;

					// QueryOperation shows its own error message on failure, so this branch needs
					// none.
					if(QueryOperation(ServerQueryOperationObjectCode,out ReturnQueryDataSet))		
					{
						base.UpdateQueryData(ReturnQueryDataSet.Tables[MainTableName]);
					}
				}
				SaveOk=true;
				MessageWindow.Show("保存完毕！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);																		
			}
			else
			{
				// On failure, the text shown is the Message column of the first row of the
				// returned "Exception" table.
				MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			return SaveOk;
		}

		/// <summary>
		/// 浏览操作
		/// </summary>
		private bool BrowseOperation()
		{
			DataSet ReturnDataSet;

			//执行查询
			if(QueryOperation(ServerQueryOperationObjectCode,out ReturnDataSet))		
			{
				// Zero rows means no record matches the condition any more; returning false makes
				// the Load handler set IsAllowOperation to false.
				if(ReturnDataSet.Tables[MainTableName].Rows.Count==0)
				{
					MessageWindow.Show("当前记录已被删除！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					return false;
				}
				else
					base.CommonlyInputBrowseData(ReturnDataSet);//浏览当前记录
			}
			else
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// 浏览时查询
		/// </summary>
		private bool  QueryOperation(string  ObjectCode,out DataSet OutDataSet)
		{
			DataSet InDataSet=new AccessDataSet().CreatInDataSet(ObjectCode);
			
			// A DataTable can belong to only one DataSet, so QueryCondition is detached on both
			// branches before Dispose; otherwise a later query, such as the one after a save,
			// could not add it again.
			InDataSet.Tables.Add(base.QueryCondition);
						
			if(StaticVariable.sVelveDexWebService.Execute(InDataSet,out OutDataSet))		
			{
				InDataSet.Tables.Remove("QueryCondition");
				InDataSet.Dispose();
				return true;
			}
			else
			{
				InDataSet.Tables.Remove("QueryCondition");
				InDataSet.Dispose();
				MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return false;
			}
		}
		#endregion

		private void Gy_GPSortEdit_Load(object sender, System.EventArgs e)
		{
			// Copy runs with add state but still loads the source record, so the form starts
			// filled in and saves as an insert.
			if(OperationState==StaticVariable.OnUpdateOperation||OperationState==StaticVariable.OnBrowseOperation||Copy)
			{
				if(!BrowseOperation())//浏览
				{
					base.IsAllowOperation=false;
				}
			}
		}

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			if(SaveOperation())
			{
				// After a successful add the form stays open in add state for another entry; any
				// other state closes it.
				if(OperationState==StaticVariable.OnAddOperation)//增加
				{
					OperationState=StaticVariable.OnAddOperation;
				}
				else
				{
					Close();
				}
			}
		}

		private void CancelOperationButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void Gy_GPSortEdit_OperationStateChange(object sender, System.EventArgs e)
		{
			if(OperationState==StaticVariable.OnBrowseOperation)SaveButton.Enabled=false;
		}
/// <summary>
/// 参考工时算法物料
/// </summary>
		private void DscButton_Click()
		{
		
			// ShowDialog blocks until the reference form closes; Gy_MaterialDsc assigns SelectData
			// only in its OK handler.
			Gy_MaterialDsc frm=new Gy_MaterialDsc();
			frm.ShowDialog();
			
			if(frm.SelectData!=null)
			{

				VelveDex.Win.UserControl.GridInput Gi=(VelveDex.Win.UserControl.GridInput)FindControl("GPSortDetail");
							
				if(Gi!=null)
				{	
					// ReferenceDataOperation is on only while the new source is assigned; the
					// table is renamed to MainTableName and SumOperation is called on the new
					// rows.
					Gi.ReferenceDataOperation=true;
					Gi.GridDataSource=frm.SelectData.Tables[0];
					frm.SelectData.Tables[0].TableName=MainTableName;
					Gi.ReferenceDataOperation=false;

					Gi.SumOperation();
				}
			}
			
		}

		private void Gy_GPSortEdit_ButtonClick(object sender, System.EventArgs e)
		{
		
			VelveDex.Win.UserControl.XPButton XpButton=sender as VelveDex.Win.UserControl.XPButton;
			
			if(XpButton!=null)
			{
				// Only the button named "MaterialSelectButton" is handled; other senders are
				// ignored.
				if(XpButton.Name=="MaterialSelectButton")
				{
					DscButton_Click();
				}
			}
		
		}

		private bool JudgeGridDataValid()
		{
			VelveDex.Win.UserControl.GridInput Gi=FindControl("GPSortDetail") as VelveDex.Win.UserControl.GridInput;
															
			if(Gi!=null)
			{
				// Data rows run from Rows.Fixed up to Fixed plus AvailabilityDataRows; messages
				// use 1-based numbers, e.g. with one fixed row, grid row 1 is reported as row (1).
				int CurrCount =Gi.AvailabilityDataRows+Gi.Rows.Fixed;
				int CurrCount1=Gi.Rows.Fixed;
				
				string CurrRowMessage;
				string CurrMaterialCode;

				for(;CurrCount1<CurrCount;CurrCount1++)
				{
					CurrRowMessage="第("+Convert.ToString(CurrCount1-Gi.Rows.Fixed+1).Trim()+")行";
					CurrMaterialCode=string.Empty;

					if(Gi.Cols.Contains("MaterialCode"))
						if(Gi[CurrCount1,"MaterialCode"]!=null)
						{
							CurrMaterialCode=Gi[CurrCount1,"MaterialCode"].ToString().Trim();

							// Each row is compared with every later row, and the first pair found
							// stops the check. For example, if rows 2 and 4 match, the message
							// names rows 2 and 4, and row 4's MaterialCode cell is selected. A
							// null later cell counts as an empty string.
							for(int Count=CurrCount1+1;Count<CurrCount;Count++)
							{
								string CurrMessage="第("+Convert.ToString(Count-Gi.Rows.Fixed+1).Trim()+")行";
								string Code=string.Empty;
							
								if(Gi[Count,"MaterialCode"]!=null)
								{
									Code=Gi[Count,"MaterialCode"].ToString().Trim();
								}

								if(CurrMaterialCode.Equals(Code))
								{
									MessageWindow.Show(CurrRowMessage+"物料不能与"+CurrMessage+"物料相同！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
									Gi.Focus();
									if(Gi.Cols.Contains("MaterialCode"))
										Gi.Select(Count,Gi.Cols["MaterialCode"].Index);
									SendKeys.Send(" ");
									return false;
								}
							}
						}
				}
			}  
			return true;
		}
	}
}
