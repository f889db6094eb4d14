// Stand-in for the Infragistics tab control, which can't be had here: a TabControl whose tabs are reached by key;
// a hidden tab is taken out of the pages and put back in its place.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabControl
{
    public class UltraTabPageControl : TabPage
    {
    }

    public class UltraTab
    {
        private readonly UltraTabControl _control;
        private bool _visible = true;

        internal UltraTab(UltraTabControl control, string key, string text)
        {
            _control = control;
            Key = key;
            TabPage = new UltraTabPageControl { Text = text, Name = key };
        }

        public string Key { get; }

        public UltraTabPageControl TabPage { get; }

        public string Text
        {
            get { return TabPage.Text; }
            set { TabPage.Text = value; }
        }

        /// <summary>
        /// This disables only the page's controls, and the tab can still be selected here, unlike a
        /// disabled Infragistics tab.
        /// </summary>
        public bool Enabled
        {
            get { return TabPage.Enabled; }
            set { TabPage.Enabled = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                _control.TabPages.Clear();
                _control.TabPages.AddRange(_control.Tabs.Where(t => t.Visible).Select(t => (TabPage)t.TabPage).ToArray());
            }
        }

        public bool Selected
        {
            get { return _control.SelectedTab == this; }
            set { if (value && _visible) _control.SelectTab(TabPage); }
        }
    }

    public class UltraTabsCollection : List<UltraTab>
    {
        public UltraTab this[string key]
        {
            get { return this.First(t => t.Key == key); }
        }
    }

    public class UltraTabControl : TabControl
    {
        public UltraTabsCollection Tabs { get; } = new UltraTabsCollection();

        public UltraTab Add(string key, string text)
        {
            var tab = new UltraTab(this, key, text);
            Tabs.Add(tab);
            TabPages.Add(tab.TabPage);
            return tab;
        }

        public new UltraTab SelectedTab
        {
            get { return Tabs.FirstOrDefault(t => t.TabPage == base.SelectedTab); }
        }
    }
}
