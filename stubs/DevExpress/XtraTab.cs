// Stand-in for the DevExpress tab control (DevExpress.XtraTab): a WinForms TabControl whose pages
// are XtraTabPage and which raises SelectedPageChanged when the page changes.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
	public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);
	public class TabPageChangedEventArgs : EventArgs { }

	public class XtraTabPage : TabPage { }

	public class XtraTabPageCollection : TabControl.TabPageCollection
	{
		internal XtraTabPageCollection(XtraTabControl owner) : base(owner) { }
	}

	public class XtraTabControl : TabControl, ISupportInitialize
	{
		XtraTabPage pending;
		bool initializing;

		public XtraTabControl() { TabPages = new XtraTabPageCollection(this); }

		public event TabPageChangedEventHandler SelectedPageChanged;

		public new XtraTabPageCollection TabPages { get; private set; }

		// A page chosen while the control is still being set up (before its pages are added)
		// is selected at EndInit.
		public XtraTabPage SelectedTabPage
		{
			get { return SelectedTab as XtraTabPage; }
			set { if (initializing) pending = value; else SelectedTab = value; }
		}

		public void BeginInit() { initializing = true; }

		public void EndInit()
		{
			initializing = false;
			if (pending != null && TabPages.Contains(pending)) SelectedTab = pending;
			pending = null;
		}

		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);
			if (SelectedPageChanged != null) SelectedPageChanged(this, new TabPageChangedEventArgs());
		}
	}
}
