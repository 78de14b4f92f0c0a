/*
 * Order-collection bill form built on FrmBill. When the form loads in browse state, or when Copy
 * is set, it fetches the bill and displays it. It then anchors the box button and applies the
 * price-visibility account setting to the grids. The toolbar offers only help and exit, and the
 * base form's button event is routed so that BoxButton toggles the unit-weight and box-quantity
 * columns. The designer block sets the object codes the base form uses for bill ID, bill code,
 * checker and date.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using C1.Win.C1FlexGrid;
using System.Data;

namespace VelveDex.Client.Xs
{
	/// <summary>
	/// Xs_OrderCollectBill 的摘要说明。
	/// </summary>
	public class Xs_OrderCollectBill :VelveDex.Win.Frm.FrmBill	
	{
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Xs_OrderCollectBill()
		{
			InitializeComponent();		
		}
		/// <summary>
		/// Besides building the form, stores the input-style code and the server query operation
		/// code on the base form. BrowseOperation later passes ServerQueryOperationObjectCode to
		/// QueryOperation.
		/// </summary>
		public Xs_OrderCollectBill(string inputTextStylesCode,string serverQueryOperationObjectCode)
		{			
			InitializeComponent();
			this.InputTextStylesCode=inputTextStylesCode;
			this.ServerQueryOperationObjectCode=serverQueryOperationObjectCode;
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
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Xs_OrderCollectBill));
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.SysHelpButton,
																							this.ExitButton});
			this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(678, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 13;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 12;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// Xs_OrderCollectBill
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BillCodeObjectCode = "InOutCode";
			this.BillIdNumberCode = "1030";
			this.BillIDObjectCode = "InOutMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.Name = "Xs_OrderCollectBill";
			this.QueryConditionObjectCode = "InOutMainID";
			this.Text = "FrmBill---新增";
			this.ButtonClick += new System.EventHandler(this.Xs_OrderCollectBill_ButtonClick);
			this.Load += new System.EventHandler(this.Xs_OrderCollectBill_Load);

		}
		#endregion
		
		/// <summary>
		/// Queries the server operation and hands the returned DataSet to BillBrowseData; if the
		/// query fails, nothing is bound.
		/// </summary>
		private void BrowseOperation()
		{
			DataSet returnSet;
			if(!QueryOperation(ServerQueryOperationObjectCode,out returnSet))
			{
				// In browse state, a failed query first restores the input controls through
				// BillInputControlResume before any message is shown.
				if (OperationState==StaticVariable.OperationState.Browse)
				{
					this.BillInputControlResume();
				}
				// A null result set produces no message; otherwise the text shown is the Message
				// field of the first row of the returned Exception table.
				if(returnSet!=null)
					MessageWindow.Show(returnSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return;
			}
			BillBrowseData(returnSet,false);
		}		
		/// <summary>
		/// 工具条操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void toolBarBase_ButtonClick (object sender , System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons without a Tag are ignored, and tags not listed in the switch fall through
			// and do nothing.
			if(e.Button.Tag==null)
				return;
			switch(e.Button.Tag.ToString())
			{
				case "SysHelpButton":
					// Help is raised by sending a simulated F1 keystroke rather than by calling a
					// help routine directly.
					SendKeys.Send("{F1}");	
					break;   
				case "ExitButton":   //退出	
					Close();
					break;
			}		
		}

		private void Xs_OrderCollectBill_Load(object sender, System.EventArgs e)
		{
			// Existing data is loaded only when browsing or copying, and Copy is reset to false
			// once that load has run.
			if(this.OperationState==StaticVariable.OperationState.Browse || this.Copy==true)
			{
				this.BrowseOperation();
				this.Copy=false;
			}
			// Anchoring and column visibility are applied after any data load, so they act on the
			// grid as it stands after BillBrowseData.
			SetAnchor();		
			ParameterSetting();
		}

		private void Xs_OrderCollectBill_ButtonClick(object sender, System.EventArgs e)
		{
			// Only XPButton senders are considered, and of those only the one named BoxButton;
			// other buttons raising the base ButtonClick event are ignored here.
			XPButton button=sender as XPButton;
			if(button!=null)
			{
				if(button.Name=="BoxButton")
				{
					BoxButton_Click();
				}			
			}
		}
		/// <summary>
		/// Each column that is present has its Visible flag inverted independently, so one click
		/// shows the box details and a second click hides them. Absent columns are skipped, and
		/// columns that start in different states stay out of step.
		/// </summary>
		private void BoxButton_Click()
		{
			GridInput gridInput= FindControl(GridInputName) as GridInput;
			if(gridInput!=null)
			{
				if(gridInput.Cols.Contains("UnitWeight"))
				{
					gridInput.Cols["UnitWeight"].Visible=!gridInput.Cols["UnitWeight"].Visible;	
				}
				if(gridInput.Cols.Contains("BoxQuantity"))
				{
					gridInput.Cols["BoxQuantity"].Visible=!gridInput.Cols["BoxQuantity"].Visible;	
				}
				if(gridInput.Cols.Contains("BoxQuantity1"))
				{
					gridInput.Cols["BoxQuantity1"].Visible=!gridInput.Cols["BoxQuantity1"].Visible;	
				}
				if(gridInput.Cols.Contains("BoxQuantity2"))
				{
					gridInput.Cols["BoxQuantity2"].Visible=!gridInput.Cols["BoxQuantity2"].Visible;	
				}
			}
			
		}
		private void SetAnchor()
		{
			XPButton boxButton= FindControl("BoxButton") as XPButton;
			if(boxButton!=null)
			{
				// Anchoring to bottom-left keeps the button at a fixed distance from the form's
				// lower-left corner when the form is resized.
				boxButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			}			
		}
		private void ParameterSetting()
		{
			// Only the exact value "0" hides the amounts; any other value leaves column visibility
			// unchanged. Columns are only ever hidden here, never shown.
			string priceView =StaticVariable.GetAccInformation("Gy_PriceView");
			if(priceView=="0")//禁止显示金额
			{
				GridInput gridInput= FindControl(GridInputName) as GridInput;
				if(gridInput!=null)
				{
					if(gridInput.Cols.Contains("FactPrice1"))
					{
						gridInput.Cols["FactPrice1"].Visible=false;		
					}
					if(gridInput.Cols.Contains("FactMoney1"))
					{
						gridInput.Cols["FactMoney1"].Visible=false;		
					}
					// The summary grid has its own column set, so each column is checked and
					// hidden there separately from the input grid.
					if(gridInput.Sum_FlexGrid.Cols.Contains("FactPrice1"))
					{
						gridInput.Sum_FlexGrid.Cols["FactPrice1"].Visible=false;
					}
					if(gridInput.Sum_FlexGrid.Cols.Contains("FactMoney1"))
					{
						gridInput.Sum_FlexGrid.Cols["FactMoney1"].Visible=false;
					}
					
					if(gridInput.Cols.Contains("FactPrice"))
					{
						gridInput.Cols["FactPrice"].Visible=false;
					}
					if(gridInput.Cols.Contains("FactMoney"))
					{
						gridInput.Cols["FactMoney"].Visible=false;		
					}
					if(gridInput.Sum_FlexGrid.Cols.Contains("FactPrice"))
					{
						gridInput.Sum_FlexGrid.Cols["FactPrice"].Visible=false;
					}
					if(gridInput.Sum_FlexGrid.Cols.Contains("FactMoney"))
					{
						gridInput.Sum_FlexGrid.Cols["FactMoney"].Visible=false;
					}
				
					// Runs once after all eight checks so that the summary grid's appearance
					// reflects the columns just hidden.
					gridInput.RefreshSumGridAppearance();
				}
			}
		}

	}
}
