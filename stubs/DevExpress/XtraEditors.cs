// Stand-in for DevExpress editors (DevExpress.XtraEditors): a form and a panel that apply their
// appearance settings, a splitter, and a progress bar moved by Position.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
	public class XtraForm : Form
	{
		public XtraForm()
		{
			Appearance = new AppearanceObject();
			LookAndFeel = new UserLookAndFeel();
			Appearance.Changed += delegate
			{
				if (Appearance.Options.UseBackColor && !Appearance.BackColor.IsEmpty) BackColor = Appearance.BackColor;
				if (Appearance.Options.UseFont && Appearance.Font != null) Font = Appearance.Font;
			};
		}

		public AppearanceObject Appearance { get; private set; }
		public UserLookAndFeel LookAndFeel { get; private set; }
	}

	// A panel with a 2-pixel border, filled with the appearance's colour or gradient.
	public class PanelControl : Panel, ISupportInitialize
	{
		public PanelControl()
		{
			Appearance = new AppearanceObject();
			LookAndFeel = new UserLookAndFeel();
			Padding = new Padding(2);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			Appearance.Changed += delegate
			{
				if (Appearance.Options.UseFont && Appearance.Font != null) Font = Appearance.Font;
				Invalidate();
			};
		}

		public AppearanceObject Appearance { get; private set; }
		public UserLookAndFeel LookAndFeel { get; private set; }

		public void BeginInit() { }
		public void EndInit() { }

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle r = ClientRectangle;
			if (!Appearance.Options.UseBackColor || Appearance.BackColor.IsEmpty || r.Width <= 0 || r.Height <= 0) { base.OnPaintBackground(e); return; }
			Color second = Appearance.BackColor2.IsEmpty ? Appearance.BackColor : Appearance.BackColor2;
			using (Brush b = new LinearGradientBrush(r, Appearance.BackColor, second, Appearance.GradientMode))
				e.Graphics.FillRectangle(b, r);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (Appearance.Options.UseBorderColor && !Appearance.BorderColor.IsEmpty)
				ControlPaint.DrawBorder(e.Graphics, ClientRectangle, Appearance.BorderColor, ButtonBorderStyle.Solid);
			else
				ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Etched);
		}
	}

	public class SplitterControl : Splitter { }

	// Holds the bar's design-time settings; only its init calls are used.
	public class RepositoryItemProgressBar : ISupportInitialize
	{
		public void BeginInit() { }
		public void EndInit() { }
	}

	// A 0-100 progress bar; Position is clamped to that range.
	public class ProgressBarControl : ProgressBar
	{
		public ProgressBarControl() { Properties = new RepositoryItemProgressBar(); }

		public RepositoryItemProgressBar Properties { get; private set; }

		public int Position
		{
			get { return Value; }
			set { Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
		}
	}
}
