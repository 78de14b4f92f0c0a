// Stand-in for DevExpress appearance and look-and-feel settings (DevExpress.Utils,
// DevExpress.LookAndFeel): plain holders that tell their control when they change.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevExpress.Utils
{
	public class AppearanceObject
	{
		Color backColor, backColor2, borderColor;
		Font font;
		LinearGradientMode gradientMode;

		public AppearanceObject() { Options = new AppearanceOptions(this); }

		internal event EventHandler Changed;
		internal void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }

		public Color BackColor { get { return backColor; } set { backColor = value; OnChanged(); } }
		public Color BackColor2 { get { return backColor2; } set { backColor2 = value; OnChanged(); } }
		public Color BorderColor { get { return borderColor; } set { borderColor = value; OnChanged(); } }
		public Font Font { get { return font; } set { font = value; OnChanged(); } }
		public LinearGradientMode GradientMode { get { return gradientMode; } set { gradientMode = value; OnChanged(); } }
		public AppearanceOptions Options { get; private set; }
	}

	// Which of the appearance's values the control uses instead of its own.
	public class AppearanceOptions
	{
		readonly AppearanceObject owner;
		bool useBackColor, useBorderColor, useFont, useImage;

		internal AppearanceOptions(AppearanceObject owner) { this.owner = owner; }

		public bool UseBackColor { get { return useBackColor; } set { useBackColor = value; owner.OnChanged(); } }
		public bool UseBorderColor { get { return useBorderColor; } set { useBorderColor = value; owner.OnChanged(); } }
		public bool UseFont { get { return useFont; } set { useFont = value; owner.OnChanged(); } }
		public bool UseImage { get { return useImage; } set { useImage = value; owner.OnChanged(); } }
	}
}

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Style3D, Office2003, Skin }

	// Kept as set; drawing here is always the plain WinForms look.
	public class UserLookAndFeel
	{
		public string SkinName { get; set; }
		public LookAndFeelStyle Style { get; set; }
		public bool UseDefaultLookAndFeel { get; set; } = true;
		public bool UseWindowsXPTheme { get; set; }
	}
}

namespace DevExpress.XtraPrinting
{
	// Only imported by one form; nothing in it is used.
	public class PrintingSystem { }
}
