/*
 * Single-record edit form whose input controls come from a style code and whose server calls are
 * given as operation codes. On load it reads the record for edit, browse or copy, and sets
 * IsAllowOperation false when it cannot. Saving validates the input, then sends it through the
 * insert or update operation. When a caller list is attached, the saved record is read back into
 * it. After that the form stays open for the next entry or closes. Gy_CustomerEdit is one fixed
 * configuration.
 */
using System;
using System.Data;
using System.Windows.Forms;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Gy
{
	/// <summary>
	/// 基础资料录入窗体: 录入控件来自样式, 以给定的操作代码新增、读取和修改一条记录。
	/// 新增保存后窗体留下录入下一条, 修改保存后关闭
	/// </summary>
	public class Gy_BaseDataEdit : FrmCommonlyInput
	{
		public Gy_BaseDataEdit()
		{
			this.ClientSize = new System.Drawing.Size(392, 81);
			this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// Cancel only closes; nothing is saved.
			this.CancelOperationButton.Click += delegate { Close(); };
			this.Load += new System.EventHandler(this.Gy_BaseDataEdit_Load);
		}

		/// <param name="StylesCode">录入控件的样式代码, 如 Gy_ColorEdit</param>
		/// <param name="InsertObjectCode">新增的操作代码, 如 Gy_Color_Insert</param>
		public Gy_BaseDataEdit(string StylesCode, string InsertObjectCode) : this()
		{
			this.InputControlsStylesCode = StylesCode;
			this.Name = StylesCode;
			// This constructor sets only the insert code; the update and query codes are left as
			// they are.
			this.ServerInsertOperationObjectCode = InsertObjectCode;
		}

		/// <summary>
		/// 执行保存操作: 保存后按条件读回记录并入调用方列表的数据
		/// </summary>
		private bool SaveOperation()
		{
			if(!this.CommonlyInputDataValidity())
				return false;
			// The operation code follows OperationState: insert when adding, update otherwise.
			DataSet CommonlyDataSet = new AccessDataSet().CreatInDataSet(OperationState == StaticVariable.OnAddOperation ? ServerInsertOperationObjectCode : ServerUpdateOperationObjectCode);
			this.CommonlyInputGetData(CommonlyDataSet);
			DataSet OutDataSet;
			if(!Execute(CommonlyDataSet,out OutDataSet))
				return false;
			DataSet QueryDataSet;
			// Runs only when QueryData and a query code exist. A failed re-read does not undo the
			// save, and the completion message still shows.
			if(this.QueryData != null && !string.IsNullOrEmpty(ServerQueryOperationObjectCode))
			{
				this.UpdateQueryCondition();
				if(Execute(CreatInDataSet(ServerQueryOperationObjectCode,QueryCondition),out QueryDataSet))
					UpdateQueryData(QueryDataSet.Tables[MainTableName]);
			}
			MessageWindow.Show("保存完毕！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);
			return true;
		}

		/// <summary>
		/// 修改、浏览、复制时先读出当前记录; 读取失败或记录已被删除时不能保存
		/// </summary>
		private void Gy_BaseDataEdit_Load(object sender, System.EventArgs e)
		{
			// A plain add needs no read; copy reads the source record to prefill the form.
			if(OperationState == StaticVariable.OnAddOperation && !Copy)
				return;
			DataSet QueryReturnDataSet;
			// A failed query or an empty MainTableName result sets IsAllowOperation false; only
			// the empty case shows a message here.
			if(!Execute(CreatInDataSet(ServerQueryOperationObjectCode,QueryCondition),out QueryReturnDataSet))
				IsAllowOperation = false;
			else if(QueryReturnDataSet.Tables[MainTableName].Rows.Count == 0)
			{
				MessageWindow.Show("当前记录已被删除！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				IsAllowOperation = false;
			}
			else
				this.CommonlyInputBrowseData(QueryReturnDataSet);
		}

		private void SaveButton_Click(object sender, System.EventArgs e)
		{
			// A failed save leaves the form open in its current state.
			if(!SaveOperation())
				return;
			// 新增后再设一次新增状态, 清空录入控件以录入下一条
			if(OperationState == StaticVariable.OnAddOperation)
				OperationState = StaticVariable.OnAddOperation;
			else
				this.Close();
		}
	}

	/// <summary>
	/// 客户资料录入 (Gy_Bacc 中 BaccType 为 'C' 的记录)
	/// </summary>
	public class Gy_CustomerEdit : Gy_BaseDataEdit
	{
		/// <summary>
		/// The parameterless base constructor runs first, so the save, cancel and load handlers are
		/// already attached.
		/// </summary>
		public Gy_CustomerEdit()
		{
			this.InputControlsStylesCode = "Gy_CustomerEdit";
			this.Name = "Gy_CustomerEdit";
			this.Text = "客户资料";
			this.ClientSize = new System.Drawing.Size(460, 240);
			this.QueryConditionObjectCode = "BaccCode";
			this.ServerInsertOperationObjectCode = "Gy_Customer_Insert";
			this.ServerQueryOperationObjectCode = "Gy_Customer_QueryOne";
			this.ServerUpdateOperationObjectCode = "Gy_Customer_Update";
		}
	}
}
