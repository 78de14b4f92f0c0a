/*
 * Modal dialog that collects the statistics query conditions for Rp_GPTypeStatInfoList. OK closes
 * it only after the base class has built the condition, and Default restores the input controls.
 */
namespace VelveDex.Client.Rp
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using VelveDex.Win.Frm;

    public class Rp_GPTypeStatInfoQc : FrmQueryConditionInput
    {
        private Container components = null;

        public Rp_GPTypeStatInfoQc()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void DefaultButton_Click(object sender, EventArgs e)
        {
            base.InputControlResume();
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.DefaultButton.Name = "DefaultButton";
            base.DefaultButton.Click += new EventHandler(this.DefaultButton_Click);
            base.OkButton.Name = "OkButton";
            base.OkButton.Click += new EventHandler(this.OkButton_Click);
            base.AutoScaleBaseSize = new Size(6, 15);
            base.ClientSize = new Size(0x15a, 0xe5);
            base.InputControlsStylesCode = "Rp_GPTypeStatInfoQc";
            base.Name = "Rp_GPTypeStatInfoQc";
            base.StateExplain = false;
            this.Text = "收付类别统计表查询条件";
            base.ResumeLayout(false);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // The dialog stays open when the condition cannot be built. The list form then treats
            // a null QueryCondition as a cancel.
            if (base.CreateQueryConditionString())
            {
                base.Close();
            }
        }
    }
}
