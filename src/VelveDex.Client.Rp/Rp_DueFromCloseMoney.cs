/*
 * A query dialog that holds one bank-info input. On load it asks the web service for a bank info
 * table, gives a copy to that input, and restores the default of any "BillDate" input it finds. OK
 * closes the dialog only when CreateQueryConditionString returns true, and Default restores the
 * inputs. Callers read the loaded table back through BankInfo.
 */
namespace VelveDex.Client.Rp
{
	public  class Rp_DueFromCloseMoney : VelveDex.Win.Frm.FrmQueryConditionInput
	{
		private VelveDex.Win.UserControl.XtraBankInfoControl CloseMoney;
		private System.ComponentModel.Container components = null;

		public Rp_DueFromCloseMoney()
		{
			InitializeComponent();
		}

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

		private void InitializeComponent()
		{
			this.CloseMoney = new VelveDex.Win.UserControl.XtraBankInfoControl();
			this.SuspendLayout();
			//
			// DefaultButton
			//
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			//
			// OkButton
			//
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			//
			// CloseMoney
			//
			this.CloseMoney.DtBankInfo = null;
			this.CloseMoney.EditValue = new decimal(new int[] {
			0,
			0,
			0,
			0});
			this.CloseMoney.IsReadOnly = false;
			this.CloseMoney.Location = new System.Drawing.Point(121, 103);
			this.CloseMoney.Name = "CloseMoney";
			this.CloseMoney.Size = new System.Drawing.Size(104, 23);
			this.CloseMoney.TabIndex = 14;
			//
			// Rp_DueFromCloseMoney
			//
			this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Appearance.Options.UseFont = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.Add(this.CloseMoney);
			this.InputControlsStylesCode = "Rp_DueFromCloseMoney";
			this.LookAndFeel.SkinName = "DevExpress Style";
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
			this.LookAndFeel.UseDefaultLookAndFeel = true;
			this.LookAndFeel.UseWindowsXPTheme = false;
			this.Name = "Rp_DueFromCloseMoney";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.Rp_DueFromCloseMoney_Load);
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.Controls.SetChildIndex(this.CloseMoney, 0);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Default按钮事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			this.InputControlResume();
		}

		/// <summary>
		/// OK按钮事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// When the condition string cannot be built, the dialog stays open so the user can
			// correct the inputs.
			if(CreateQueryConditionString()) this.Close();
		}

		public System.Data.DataTable BankInfo
		{
			// This returns whatever table the input holds; the designer sets it to null, and the
			// load sets it only when the reply has a BankInfo table.
			get{return this.CloseMoney.DtBankInfo;}
		}

		#region -查账号信息
		/// <summary>
		/// 查账号信息
		/// </summary>
		private void QueryEmptyBankInfo()
		{
            System.Data.DataSet dsResult = null;
            System.Data.DataSet dsRequest = new VelveDex.Win.Common.AccessDataSet().CreatInDataSet("Gy_Bank_QueryEmptyBankInfo");

            if (VelveDex.Win.Common.StaticVariable.sVelveDexWebService.Execute(dsRequest, out dsResult))
            {
                if (dsResult.Tables.Contains("BankInfo"))
                {
                    // The copy gives the input its own table, apart from dsResult, which is
                    // disposed below.
                    System.Data.DataTable dt = dsResult.Tables["BankInfo"].Copy();
                    this.CloseMoney.DtBankInfo = dt;
                }
            }
            else
            {
                //设置失败提示
                VelveDex.Win.Common.MessageWindow.Show(dsResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), VelveDex.Win.Common.StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            if (dsResult != null) dsResult.Dispose();
            if (dsRequest != null) dsRequest.Dispose();
		} 
		#endregion

		private void Rp_DueFromCloseMoney_Load(object sender, System.EventArgs e)
		{
			this.CloseMoney.IsReadOnly = false;
			this.QueryEmptyBankInfo();

			VelveDex.Win.UserControl.MyInputText txtBillDate = this.FindControl("BillDate")  as VelveDex.Win.UserControl.MyInputText;
			// The as-cast gives null when there is no such control or it is another type, so the
			// reset is then skipped.
			if(txtBillDate != null)
			{
				txtBillDate.ResumeDefaultValue();
			}
		}

	}
}
