// Stand-in for the commercial WinForms control suite (DevExpress.*): the tab control, its pages and the page-change event, built on plain WinForms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    /// <summary>
    /// In this stub the page is a plain WinForms TabPage and takes that class's behaviour, whereas
    /// the DevExpress page does not derive from TabPage.
    /// </summary>
    public class XtraTabPage : TabPage
    {
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page)
        {
            PrevPage = prevPage;
            Page = page;
        }

        public XtraTabPage PrevPage { get; }

        public XtraTabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    /// <summary>
    /// The pages of an XtraTabControl, in tab order.
    /// </summary>
    public class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        private readonly XtraTabControl m_owner;

        internal XtraTabPageCollection(XtraTabControl owner)
        {
            m_owner = owner;
        }

        public int Count
        {
            get { return m_owner.BasePages.Count; }
        }

        public XtraTabPage this[int index]
        {
            get { return (XtraTabPage)m_owner.BasePages[index]; }
        }

        public void Add(XtraTabPage page)
        {
            m_owner.BasePages.Add(page);
            m_owner.CheckSelectedPageChanged();
        }

        public void Remove(XtraTabPage page)
        {
            m_owner.BasePages.Remove(page);
            m_owner.CheckSelectedPageChanged();
        }

        public void Clear()
        {
            m_owner.BasePages.Clear();
            m_owner.CheckSelectedPageChanged();
        }

        public int IndexOf(XtraTabPage page)
        {
            return m_owner.BasePages.IndexOf(page);
        }

        public IEnumerator<XtraTabPage> GetEnumerator()
        {
            foreach (TabPage page in m_owner.BasePages)
            {
                yield return (XtraTabPage)page;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A tab control of XtraTabPages. SelectedPageChanged is raised whenever the selected page
    /// becomes a different page, including none after the last page is removed.
    /// </summary>
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private XtraTabPage m_lastSelectedPage;

        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(this);
        }

        public event TabPageChangedEventHandler SelectedPageChanged;

        public new XtraTabPageCollection TabPages { get; }

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set
            {
                SelectedIndex = value == null ? -1 : BasePages.IndexOf(value);
                CheckSelectedPageChanged();
            }
        }

        internal TabPageCollection BasePages
        {
            get { return base.TabPages; }
        }

        /// <summary>
        /// BeginInit is empty in this stub, so nothing is held back between BeginInit and EndInit,
        /// whereas the DevExpress control uses the pair to defer its setup until EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            CheckSelectedPageChanged();
        }

        internal void CheckSelectedPageChanged()
        {
            XtraTabPage page = SelectedTabPage;
            if (page == m_lastSelectedPage)
            {
                return;
            }
            XtraTabPage prevPage = m_lastSelectedPage;
            m_lastSelectedPage = page;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prevPage, page));
        }
    }
}
