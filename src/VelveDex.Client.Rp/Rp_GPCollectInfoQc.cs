/*
 * Query-condition form for the receivable/payable summary. The default button restores the base
 * form's inputs. The OK button builds the condition string and closes the form only when that
 * succeeds.
 */
using System;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Rp
{
    /// <summary>
    /// 应收应付汇总表的查询条件: 会计期间、往来单位、往来分类, 以及按科目、往来分类或两者汇总 (RadCheck 0/1/2)
    /// </summary>
    public class Rp_GPCollectInfoQc : VelveDex.Win.Frm.FrmQueryConditionInput
    {
        public Rp_GPCollectInfoQc()
        {
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            this.InputControlsStylesCode = "Rp_GPCollectInfoQc";
            this.Name = "Rp_GPCollectInfoQc";
            this.Text = "应收应付汇总表查询条件";
        }

        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            InputControlResume();
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // On false the form stays open, so the user can correct the entry and press OK again.
            if (CreateQueryConditionString())
            {
                this.Close();
            }
        }
    }
}
