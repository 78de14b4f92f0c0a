/*
 * Edits one operation type record on top of the shared common input form, using server object
 * codes set in InitializeComponent for insert, single-record query and update. The caller sets
 * OperationState, Copy, QueryCondition, QueryData and the myBillCode/myBillName fields before
 * ShowDialog. On load, update, browse and copy modes fetch the record through QueryOperation and
 * fill the inputs, while a plain add prefills the bill code and name. Saving validates the inputs,
 * sends an insert or update request chosen by OperationState, and after an add merges the
 * re-queried row into the caller's QueryData table.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Gy
{
    /// <summary>
    /// 普通输入、编辑
    /// </summary> 
    public class Gy_OperationTypeEdit:FrmCommonlyInput
    {
        #region 新增代码
        /// <summary>
        /// Supplied by the list form from the selected tree node; written into the BillCode and
        /// BillName inputs on a plain add load and again after each successful add save.
        /// </summary>
        public string myBillCode;
        public string myBillName;
        #endregion
        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
         private System.ComponentModel.Container components = null;
          /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);

        }
        #endregion

        #region Constructor-Destructor

        //OperationState:(0 新增数据,1 修改数据,2 查看数据)
        public Gy_OperationTypeEdit()
        {

            // Windows 窗体设计器支持所必需的
            InitializeComponent();   
         
        }
        #endregion


        #region Design Event
        /// <summary>
        /// The insert, update and query object codes set here are the ones SaveOperation,
        /// BrowseOperation and QueryOperation send to the web service.
        /// </summary>
        private void InitializeComponent()
        {
            this.CancelOperationButton.Name="CancelOperationButton";
            this.CancelOperationButton.Click += new System.EventHandler(this.CancelOperationButton_Click);

            this.SaveButton.Name="SaveButton";
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);

            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(392, 81);
            this.InputControlsStylesCode="Gy_OperationTypeEdit";
            this.Name = "Gy_OperationTypeEdit";
            this.QueryConditionObjectCode="OperationTypeCode";
            this.ServerInsertOperationObjectCode="Gy_OperationType_Insert";
            this.ServerQueryOperationObjectCode="Gy_OperationType_QueryOne";
            this.ServerUpdateOperationObjectCode="Gy_OperationType_Update";
            this.Text = "FrmCommonlyInput---新增";
            this.OperationStateChange += new System.EventHandler(this.Gy_OperationTypeEdit_OperationStateChange);
            this.Load += new System.EventHandler(this.Gy_OperationTypeEdit_Load);

        }
        #endregion
    
     
        #region 自有函数

        /// <summary>
        /// Returns true only when input validation passes and the web service call succeeds; on
        /// failure it shows the message from row 0 of the returned Exception table.
        /// </summary>
        private bool SaveOperation()
        {
            if (!CommonlyInputDataValidity()) return false;
            bool SuccessFlag=false;
           
            System.Data.DataSet DsExecute=null;
            // OperationState picks the insert or update request, and CommonlyInputGetData copies
            // the input values into it.
            if (OperationState==StaticVariable.OnAddOperation)
            {
                DsExecute=new AccessDataSet().CreatInDataSet(this.ServerInsertOperationObjectCode);
                CommonlyInputGetData(DsExecute);
            }
            if (OperationState==StaticVariable.OnUpdateOperation)
            {
                DsExecute=new AccessDataSet().CreatInDataSet(this.ServerUpdateOperationObjectCode);
                CommonlyInputGetData(DsExecute);
            }
            System.Data.DataSet DsReturn = new System.Data.DataSet();
            if(StaticVariable.sVelveDexWebService.Execute(DsExecute,out DsReturn))
            {
                if (OperationState==StaticVariable.OnAddOperation)
                {
                    // After an add, the saved record is re-queried with the refreshed condition
                    // and its main table merged into the shared QueryData, so the list behind this
                    // dialog shows the new row.
                    if (this.QueryData!=null)
                    {
                        this.UpdateQueryCondition();
                        System.Data.DataSet QueryDataSet;
                        if (this.QueryOperation(ServerQueryOperationObjectCode,out QueryDataSet))
                        {
                            UpdateQueryData(QueryDataSet.Tables[this.MainTableName]);
                        }
                    }
                }             
                SuccessFlag=true;
                MessageWindow.Show("保存完毕！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Information);
            }
            else
            {
                MessageWindow.Show(DsReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
            }
            return SuccessFlag;
        }
        /// <summary>
        /// Returns false when the query fails, where QueryOperation has already shown the error, or
        /// when no row comes back because the record was deleted; otherwise the inputs are filled
        /// from the result.
        /// </summary>
        private bool BrowseOperation()
        {           
            System.Data.DataSet DsReturn;
            if (this.QueryOperation(ServerQueryOperationObjectCode,out DsReturn))
            {
                if (DsReturn.Tables[MainTableName].Rows.Count == 0)
                {
                    MessageWindow.Show("当前记录已被删除！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                else
                {
                    CommonlyInputBrowseData(DsReturn);                  
                }
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Puts the form's QueryCondition table into a fresh request dataset for the given object
        /// code and takes it out again before disposing. A DataTable can belong to only one
        /// DataSet, so without the removal the next call could not add it.
        /// </summary>
        private bool QueryOperation(string ObjectCode,out System.Data.DataSet OutDataSet)
        {
            OutDataSet = null;
            System.Data.DataSet DsExecute = new AccessDataSet().CreatInDataSet(ObjectCode);
            DsExecute.Tables.Add(QueryCondition);
            if(StaticVariable.sVelveDexWebService.Execute(DsExecute,out OutDataSet))
            {
                // Removal is by the name QueryCondition, so this relies on the condition table
                // having that TableName.
                DsExecute.Tables.Remove("QueryCondition");
                DsExecute.Dispose();
                return true;
            }
            else
            {
                DsExecute.Tables.Remove("QueryCondition");
                DsExecute.Dispose();
                MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
                return false;
            }

        }
        #endregion
        #region Event Handling 界面载入事件处理函数
        /// <summary>
        /// Update, browse and copy all need the stored record first; when it cannot be loaded,
        /// IsAllowOperation is cleared so the form does not open for editing.
        /// </summary>
        private void Gy_OperationTypeEdit_Load(object sender, System.EventArgs e)
        {
            //普通输入界面载入事件处理	
            if(OperationState==StaticVariable.OnUpdateOperation ||OperationState==StaticVariable.OnBrowseOperation  || Copy)
            {
                if (!BrowseOperation())
                {
                    //浏览不成功禁止打开界面
                    IsAllowOperation=false;
                }
            }
            #region Gy_OperationTypeEdit_Gy_OperationTypeEdit_Load 新增代码
            //带出代码和名称
          
            if (OperationState == StaticVariable.OnAddOperation && !Copy)
            {
                ((MyInputText)FindControl("BillCode")).TextBoxText = myBillCode;
                ((MyInputText)FindControl("BillName")).TextBoxText = myBillName;
            }
            #endregion
        }
        #endregion
        #region Event Handling
        /// <summary>
        /// After a successful add the dialog stays open in add mode with code and name restored for
        /// the next entry; any other mode closes it.
        /// </summary>
        private void SaveButton_Click(object sender, System.EventArgs e)
        {
            if(SaveOperation())
            {
                if (OperationState == StaticVariable.OnAddOperation)
                {
                    OperationState = StaticVariable.OnAddOperation;
                    ((MyInputText)FindControl("BillCode")).TextBoxText = myBillCode;
                    ((MyInputText)FindControl("BillName")).TextBoxText = myBillName;
                    }
                else
                {
                    this.Close();
                }
            }
        }
        private void CancelOperationButton_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Browse mode is read-only, so saving is disabled.
        /// </summary>
        private void Gy_OperationTypeEdit_OperationStateChange(object sender, System.EventArgs e)
        {
            //OperationState状态改变处理
            if (OperationState == StaticVariable.OnBrowseOperation)
                this.SaveButton.Enabled = false;
        }
        #endregion
    }
}
