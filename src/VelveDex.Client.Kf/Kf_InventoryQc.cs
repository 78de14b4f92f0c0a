/*
 * Collects inventory query conditions for the list form, which reads QueryCondition after this
 * dialog closes. OK closes the dialog only when CreateQueryConditionString returns true, and
 * otherwise keeps it open. Default calls InputControlResume.
 */
namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 库存表查询条件
	/// </summary>
	public class Kf_InventoryQc : VelveDex.Win.Frm.FrmQueryConditionInput 
	{
		private System.ComponentModel.Container components = null;
		
		public Kf_InventoryQc()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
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

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// OkButton
			// 
			this.OkButton.Visible=true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// DefaultButton
			// 
			this.DefaultButton.Visible=true;
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// Kf_InventoryQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.OkButton,
																		  this.DefaultButton});
			this.InputControlsStylesCode = "Kf_InventoryQc";
			this.Name = "Kf_InventoryQc";
			this.ResumeLayout(false);

		}
		#endregion
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			InputControlResume();
		}
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			if(CreateQueryConditionString()) this.Close();
		}
	}
}
