// Stand-in for the commercial WinForms control suite (DevExpress.*): the grid control (a UserControl hosting a DataGridView), its grid view, columns, options, hit info and events, built on plain WinForms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.Data
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(CollectionChangeAction action, int controllerRow)
        {
            Action = action;
            ControllerRow = controllerRow;
        }

        public CollectionChangeAction Action { get; }

        /// <summary>
        /// The row handle that was added or removed, or int.MinValue when the whole selection
        /// changed.
        /// </summary>
        public int ControllerRow { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Hosts the grid and shows its MainView over DataSource, a DataTable or a DataView.
    /// </summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        private readonly GridDataGridView m_grid;
        private object m_dataSource;
        private BaseView m_mainView;

        public GridControl()
        {
            m_grid = new GridDataGridView
            {
                Dock = DockStyle.Fill,
                VirtualMode = true,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                BackgroundColor = SystemColors.Window,
                RowHeadersWidth = 24
            };
            Controls.Add(m_grid);
        }

        public object DataSource
        {
            get { return m_dataSource; }
            set
            {
                m_dataSource = value;
                m_mainView?.OnDataSourceChanged();
            }
        }

        public BaseView MainView
        {
            get { return m_mainView; }
            set
            {
                if (m_mainView == value)
                {
                    return;
                }
                m_mainView?.Detach();
                m_mainView = value;
                m_mainView?.Attach(this);
            }
        }

        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();

        internal GridDataGridView Grid
        {
            get { return m_grid; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView view in views)
            {
                Add(view);
            }
        }
    }

    /// <summary>
    /// The DataGridView inside a GridControl. It reports focus and selection changes once per
    /// mouse or key action (the DataGridView changes rows one at a time), leaves out the changes it
    /// makes itself when it rebinds or is disposed, and tells when it has rebound. It also reports
    /// when its vertical scroll bar appears or disappears, since that changes the width left for
    /// the columns.
    /// </summary>
    internal class GridDataGridView : DataGridView
    {
        private int m_batchDepth;
        private int m_internalDepth;
        private bool m_stateChangedInBatch;

        public GridDataGridView()
        {
            DoubleBuffered = true;
            VerticalScrollBar.VisibleChanged += (s, e) => VerticalScrollBarVisibleChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler StateChanged;

        public event EventHandler Rebound;

        public event EventHandler VerticalScrollBarVisibleChanged;

        public bool VerticalScrollBarVisible
        {
            get { return VerticalScrollBar.Visible; }
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            NotifyStateChanged();
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            NotifyStateChanged();
        }

        /// <summary>
        /// A right-button press keeps the selection, so a context menu acts on the selected rows.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            BeginBatch();
            try
            {
                base.OnMouseDown(e);
            }
            finally
            {
                EndBatch();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            BeginBatch();
            try
            {
                base.OnMouseUp(e);
            }
            finally
            {
                EndBatch();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            BeginBatch();
            try
            {
                base.OnKeyDown(e);
            }
            finally
            {
                EndBatch();
            }
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            BeginBatch();
            try
            {
                return base.ProcessDataGridViewKey(e);
            }
            finally
            {
                EndBatch();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            m_internalDepth++;
            try
            {
                base.OnHandleCreated(e);
            }
            finally
            {
                m_internalDepth--;
            }
            Rebound?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnBindingContextChanged(EventArgs e)
        {
            m_internalDepth++;
            try
            {
                base.OnBindingContextChanged(e);
            }
            finally
            {
                m_internalDepth--;
            }
            Rebound?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            m_internalDepth++;
            base.Dispose(disposing);
        }

        private void NotifyStateChanged()
        {
            if (m_internalDepth > 0)
            {
                return;
            }
            if (m_batchDepth > 0)
            {
                m_stateChangedInBatch = true;
                return;
            }
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        private void BeginBatch()
        {
            m_batchDepth++;
        }

        private void EndBatch()
        {
            m_batchDepth--;
            if (m_batchDepth == 0 && m_stateChangedInBatch)
            {
                m_stateChangedInBatch = false;
                StateChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        private bool m_allowSize = true;
        private bool m_fixedWidth;

        internal event EventHandler Changed;

        public bool AllowEdit { get; set; } = true;

        public bool AllowFocus { get; set; } = true;

        public bool AllowMove { get; set; } = true;

        public bool AllowSize
        {
            get { return m_allowSize; }
            set { m_allowSize = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public DefaultBoolean AllowSort { get; set; } = DefaultBoolean.Default;

        /// <summary>
        /// A fixed-width column keeps its Width when the view fits columns to its width.
        /// </summary>
        public bool FixedWidth
        {
            get { return m_fixedWidth; }
            set { m_fixedWidth = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public bool ReadOnly { get; set; }

        public bool ShowInCustomizationForm { get; set; } = true;
    }

    /// <summary>
    /// A column of a grid view showing the data field FieldName. It is shown at VisibleIndex among
    /// the visible columns, and hidden while VisibleIndex is negative. DisplayFormat formats its
    /// values; a picture ColumnEdit shows them as images, and a date ColumnEdit shows NullDate as
    /// NullText.
    /// </summary>
    public class GridColumn
    {
        private string m_fieldName = string.Empty;
        private string m_caption = string.Empty;
        private int m_width = 75;
        private RepositoryItem m_columnEdit;

        public GridColumn()
        {
            AppearanceCell.Changed += (s, e) => OnChanged();
            OptionsColumn.Changed += (s, e) => OnChanged();
        }

        public GridView View { get; internal set; }

        public string Name { get; set; } = string.Empty;

        public string FieldName
        {
            get { return m_fieldName; }
            set { m_fieldName = value ?? string.Empty; OnChanged(); }
        }

        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value ?? string.Empty; OnChanged(); }
        }

        public int Width
        {
            get { return m_width; }
            set { m_width = value; OnChanged(); }
        }

        public int VisibleIndex
        {
            get { return VisibleIndexValue; }
            set
            {
                if (View != null)
                {
                    View.SetVisibleIndex(this, value);
                }
                else
                {
                    VisibleIndexValue = value < 0 ? -1 : value;
                }
            }
        }

        public bool Visible
        {
            get { return VisibleIndexValue >= 0; }
            set
            {
                if (value == Visible)
                {
                    return;
                }
                VisibleIndex = value ? (View?.VisibleColumns.Count ?? 0) : -1;
            }
        }

        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();

        public RepositoryItem ColumnEdit
        {
            get { return m_columnEdit; }
            set { m_columnEdit = value; OnChanged(); }
        }

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();

        internal int VisibleIndexValue { get; set; } = -1;

        /// <summary>
        /// Takes a width the user gave the column in the grid, which is already shown.
        /// </summary>
        internal void SetWidthFromGrid(int width)
        {
            m_width = width;
        }

        private void OnChanged()
        {
            View?.OnColumnChanged();
        }
    }

    /// <summary>
    /// The columns of a grid view. The string indexer finds a column by field name and returns null
    /// when there is none.
    /// </summary>
    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly GridView m_view;
        private readonly List<GridColumn> m_list = new List<GridColumn>();

        internal GridColumnCollection(GridView view)
        {
            m_view = view;
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public GridColumn this[int index]
        {
            get { return m_list[index]; }
        }

        public GridColumn this[string fieldName]
        {
            get { return m_list.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.Ordinal)); }
        }

        public void Add(GridColumn column)
        {
            if (column.View != null && column.View != m_view)
            {
                column.View.Columns.m_list.Remove(column);
                column.View.OnColumnChanged();
            }
            if (m_list.Contains(column))
            {
                return;
            }
            m_list.Add(column);
            column.View = m_view;
            // A column added with a VisibleIndex takes that position among the visible columns.
            m_view.SetVisibleIndex(column, column.VisibleIndexValue);
        }

        /// <summary>
        /// Adds a hidden column for the field, named after it.
        /// </summary>
        public GridColumn AddField(string fieldName)
        {
            GridColumn column = new GridColumn { FieldName = fieldName, Name = fieldName };
            Add(column);
            return column;
        }

        public void Clear()
        {
            foreach (GridColumn column in m_list)
            {
                column.View = null;
            }
            m_list.Clear();
            m_view.OnColumnChanged();
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum
    {
        Default,
        ShowForFocusedCell,
        ShowForFocusedRow
    }

    public enum ScrollVisibility
    {
        Auto,
        Always,
        Never
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; }

        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>
    /// Raised for each cell while its text is formatted; a handler may replace DisplayText.
    /// </summary>
    public class RowCellCustomDrawEventArgs : EventArgs
    {
        public RowCellCustomDrawEventArgs(int rowHandle, GridColumn column, object cellValue, string displayText)
        {
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            DisplayText = displayText;
        }

        public int RowHandle { get; }

        public GridColumn Column { get; }

        public object CellValue { get; }

        public string DisplayText { get; set; }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public class ColumnEventArgs : EventArgs
    {
        public ColumnEventArgs(GridColumn column)
        {
            Column = column;
        }

        public GridColumn Column { get; }
    }

    public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);

    /// <summary>
    /// A way of presenting a grid control's data. The view set as the control's MainView is the one
    /// shown.
    /// </summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl m_gridControl;

        public string Name { get; set; } = string.Empty;

        public GridControl GridControl
        {
            get { return m_gridControl; }
            set
            {
                if (value == m_gridControl)
                {
                    return;
                }
                if (value != null && value.MainView == null)
                {
                    value.MainView = this;
                }
                else
                {
                    m_gridControl = value;
                }
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Focus()
        {
            m_gridControl?.Grid.Focus();
        }

        internal virtual void Attach(GridControl gridControl)
        {
            m_gridControl = gridControl;
        }

        internal virtual void Detach()
        {
            m_gridControl = null;
        }

        internal abstract void OnDataSourceChanged();
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle
    {
        None,
        CellFocus,
        RowFocus
    }

    public enum ScrollStyleFlags
    {
        None,
        LiveVertScroll,
        LiveHorzScroll
    }

    /// <summary>
    /// Base of the view option groups: the view re-applies its options when one changes.
    /// </summary>
    public abstract class ViewOptions
    {
        internal event EventHandler Changed;

        protected void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The grid shows data read-only; these settings are kept as given.
    /// </summary>
    public class GridOptionsBehavior : ViewOptions
    {
        public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default;

        public DefaultBoolean AllowDeleteRows { get; set; } = DefaultBoolean.Default;

        /// <summary>
        /// Editable and ReadOnly are ignored in this stub, where cells can never be edited. In
        /// DevExpress, Editable is true by default and lets the user edit cells in place.
        /// </summary>
        public bool Editable { get; set; } = true;

        public bool ReadOnly { get; set; }
    }

    public class GridOptionsSelection : ViewOptions
    {
        private bool m_multiSelect;

        public bool MultiSelect
        {
            get { return m_multiSelect; }
            set { m_multiSelect = value; OnChanged(); }
        }

        public bool EnableAppearanceFocusedCell { get; set; } = true;
    }

    public class GridOptionsView : ViewOptions
    {
        private bool m_showIndicator = true;
        private DefaultBoolean m_showVerticalLines = DefaultBoolean.Default;
        private bool m_columnAutoWidth = true;

        /// <summary>
        /// This stub never shows a group panel. DevExpress shows one above the column headers while
        /// this is true, which is its default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;

        public bool ShowIndicator
        {
            get { return m_showIndicator; }
            set { m_showIndicator = value; OnChanged(); }
        }

        public DefaultBoolean ShowVerticalLines
        {
            get { return m_showVerticalLines; }
            set { m_showVerticalLines = value; OnChanged(); }
        }

        public ShowButtonModeEnum ShowButtonMode { get; set; }

        /// <summary>
        /// Stretches the columns that are not fixed-width so together they fill the view's width.
        /// </summary>
        public bool ColumnAutoWidth
        {
            get { return m_columnAutoWidth; }
            set { m_columnAutoWidth = value; OnChanged(); }
        }
    }

    public class GridOptionsCustomization : ViewOptions
    {
        private bool m_allowColumnMoving = true;

        public bool AllowColumnMoving
        {
            get { return m_allowColumnMoving; }
            set { m_allowColumnMoving = value; OnChanged(); }
        }

        /// <summary>
        /// This stub ignores AllowFilter, and the headers never offer filtering. In DevExpress, the
        /// default true lets the user filter from a column header.
        /// </summary>
        public bool AllowFilter { get; set; } = true;

        public bool AllowGroup { get; set; } = true;

        public bool AllowQuickHideColumns { get; set; } = true;

        public bool AllowSort { get; set; } = true;
    }

    public class OptionsLayoutGrid
    {
        public bool StoreDataSettings { get; set; } = true;
    }

    /// <summary>
    /// Shows the rows of the grid control's DataSource in its visible columns. Row handle i is the
    /// i-th row of the data view; int.MinValue means no row.
    /// </summary>
    public class GridView : BaseView
    {
        private const int InvalidRowHandle = int.MinValue;

        private readonly SortedSet<int> m_selected = new SortedSet<int>();
        private GridDataGridView m_grid;
        private DataView m_dataView;
        private int m_focused = InvalidRowHandle;
        private bool m_syncing;
        private bool m_layoutPending;
        private ScrollVisibility m_vertScrollVisibility;

        public GridView()
        {
            Columns = new GridColumnCollection(this);
            OptionsSelection.Changed += (s, e) => OnSelectionOptionsChanged();
            OptionsView.Changed += (s, e) => ApplyOptions();
            OptionsCustomization.Changed += (s, e) => ApplyOptions();
        }

        public event SelectionChangedEventHandler SelectionChanged;

        public event FocusedRowChangedEventHandler FocusedRowChanged;

        public event RowCellCustomDrawEventHandler CustomDrawCell;

        public event ColumnEventHandler ColumnWidthChanged;

        public event EventHandler DoubleClick;

        public event MouseEventHandler MouseUp;

        public GridColumnCollection Columns { get; }

        public ReadOnlyCollection<GridColumn> VisibleColumns
        {
            get { return Columns.Where(c => c.VisibleIndexValue >= 0).OrderBy(c => c.VisibleIndexValue).ToList().AsReadOnly(); }
        }

        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();

        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();

        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();

        public OptionsLayoutGrid OptionsLayout { get; } = new OptionsLayoutGrid();

        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;

        public ScrollStyleFlags ScrollStyle { get; set; } = ScrollStyleFlags.LiveHorzScroll;

        public ScrollVisibility VertScrollVisibility
        {
            get { return m_vertScrollVisibility; }
            set { m_vertScrollVisibility = value; ApplyOptions(); }
        }

        public ShowButtonModeEnum ShowButtonMode
        {
            get { return OptionsView.ShowButtonMode; }
            set { OptionsView.ShowButtonMode = value; }
        }

        public int RowCount
        {
            get { return m_dataView?.Count ?? 0; }
        }

        /// <summary>
        /// This property has no setter in this stub. In DevExpress it can be set to move the focus
        /// to a row.
        /// </summary>
        public int FocusedRowHandle
        {
            get { return m_focused; }
        }

        public int SelectedRowsCount
        {
            get { return m_selected.Count; }
        }

        /// <summary>
        /// The selected row handles in ascending order.
        /// </summary>
        public int[] GetSelectedRows()
        {
            return m_selected.ToArray();
        }

        /// <summary>
        /// Selects the row and moves the focus to it, then raises SelectionChanged and
        /// FocusedRowChanged. Without MultiSelect the row replaces the selection.
        /// </summary>
        public void SelectRow(int rowHandle)
        {
            if (rowHandle < 0 || rowHandle >= RowCount)
            {
                return;
            }
            int prevFocused = m_focused;
            if (!OptionsSelection.MultiSelect)
            {
                m_selected.Clear();
            }
            m_selected.Add(rowHandle);
            m_focused = rowHandle;
            PushState();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Add, rowHandle));
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prevFocused, rowHandle));
        }

        public void ClearSelection()
        {
            if (m_selected.Count == 0)
            {
                return;
            }
            m_selected.Clear();
            PushState();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, InvalidRowHandle));
        }

        /// <summary>
        /// The DataRowView of the row, or null for an invalid handle.
        /// </summary>
        public object GetRow(int rowHandle)
        {
            if (m_dataView == null || rowHandle < 0 || rowHandle >= m_dataView.Count)
            {
                return null;
            }
            return m_dataView[rowHandle];
        }

        public DataRow GetDataRow(int rowHandle)
        {
            return (GetRow(rowHandle) as DataRowView)?.Row;
        }

        public DataRow GetFocusedDataRow()
        {
            return GetDataRow(m_focused);
        }

        /// <summary>
        /// What lies at a point given in grid control coordinates.
        /// </summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            GridHitInfo info = new GridHitInfo();
            if (m_grid == null)
            {
                return info;
            }
            EnsureLayout();
            DataGridView.HitTestInfo hit = m_grid.HitTest(point.X - m_grid.Left, point.Y - m_grid.Top);
            switch (hit.Type)
            {
                case DataGridViewHitTestType.Cell:
                case DataGridViewHitTestType.RowHeader:
                    info.InRow = true;
                    info.RowHandle = hit.RowIndex;
                    break;
                case DataGridViewHitTestType.ColumnHeader:
                case DataGridViewHitTestType.TopLeftHeader:
                    info.InColumnPanel = true;
                    break;
            }
            return info;
        }

        internal override void Attach(GridControl gridControl)
        {
            base.Attach(gridControl);
            m_grid = gridControl.Grid;
            m_grid.CellValueNeeded += Grid_CellValueNeeded;
            m_grid.CellFormatting += Grid_CellFormatting;
            m_grid.StateChanged += Grid_StateChanged;
            m_grid.Rebound += Grid_Rebound;
            m_grid.ColumnWidthChanged += Grid_ColumnWidthChanged;
            m_grid.ColumnDisplayIndexChanged += Grid_ColumnDisplayIndexChanged;
            m_grid.DoubleClick += Grid_DoubleClick;
            m_grid.MouseUp += Grid_MouseUp;
            m_grid.SizeChanged += Grid_SizeChanged;
            m_grid.VerticalScrollBarVisibleChanged += Grid_SizeChanged;
            m_grid.HandleCreated += Grid_HandleCreated;
            ApplyOptions();
            m_layoutPending = false;
            ScheduleLayout();
            OnDataSourceChanged();
        }

        internal override void Detach()
        {
            if (m_grid != null)
            {
                m_grid.CellValueNeeded -= Grid_CellValueNeeded;
                m_grid.CellFormatting -= Grid_CellFormatting;
                m_grid.StateChanged -= Grid_StateChanged;
                m_grid.Rebound -= Grid_Rebound;
                m_grid.ColumnWidthChanged -= Grid_ColumnWidthChanged;
                m_grid.ColumnDisplayIndexChanged -= Grid_ColumnDisplayIndexChanged;
                m_grid.DoubleClick -= Grid_DoubleClick;
                m_grid.MouseUp -= Grid_MouseUp;
                m_grid.SizeChanged -= Grid_SizeChanged;
                m_grid.VerticalScrollBarVisibleChanged -= Grid_SizeChanged;
                m_grid.HandleCreated -= Grid_HandleCreated;
                m_syncing = true;
                try
                {
                    m_grid.Columns.Clear();
                }
                finally
                {
                    m_syncing = false;
                }
            }
            SetDataView(null);
            m_grid = null;
            base.Detach();
        }

        internal override void OnDataSourceChanged()
        {
            object source = GridControl?.DataSource;
            // A source that is neither a DataView nor a DataTable, such as a list of objects,
            // shows no rows in this stub. DevExpress binds any IList or IListSource.
            DataView dataView = source as DataView ?? (source as DataTable)?.DefaultView;
            SetDataView(dataView);
            ResetData();
        }

        internal void OnColumnChanged()
        {
            ScheduleLayout();
        }

        internal void SetVisibleIndex(GridColumn column, int index)
        {
            List<GridColumn> visible = VisibleColumns.Where(c => c != column).ToList();
            column.VisibleIndexValue = -1;
            if (index >= 0)
            {
                visible.Insert(Math.Min(index, visible.Count), column);
            }
            for (int i = 0; i < visible.Count; i++)
            {
                visible[i].VisibleIndexValue = i;
            }
            ScheduleLayout();
        }

        private void SetDataView(DataView dataView)
        {
            if (m_dataView == dataView)
            {
                return;
            }
            if (m_dataView != null)
            {
                m_dataView.ListChanged -= DataView_ListChanged;
            }
            m_dataView = dataView;
            if (m_dataView != null)
            {
                m_dataView.ListChanged += DataView_ListChanged;
            }
        }

        private void DataView_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    OnRowAdded(e.NewIndex);
                    break;
                case ListChangedType.ItemDeleted:
                    OnRowDeleted(e.NewIndex);
                    break;
                case ListChangedType.ItemChanged:
                case ListChangedType.PropertyDescriptorAdded:
                case ListChangedType.PropertyDescriptorChanged:
                case ListChangedType.PropertyDescriptorDeleted:
                    m_grid?.Invalidate();
                    break;
                default:
                    ResetData();
                    break;
            }
        }

        /// <summary>
        /// After the data is replaced the first row is focused and selected, if there is one.
        /// </summary>
        private void ResetData()
        {
            int count = RowCount;
            ChangeState(() =>
            {
                m_selected.Clear();
                m_focused = count > 0 ? 0 : InvalidRowHandle;
                if (count > 0)
                {
                    m_selected.Add(0);
                }
            });
        }

        private void OnRowAdded(int index)
        {
            int count = RowCount;
            ChangeState(() =>
            {
                if (count == 1)
                {
                    m_selected.Clear();
                    m_selected.Add(0);
                    m_focused = 0;
                    return;
                }
                List<int> shifted = m_selected.Select(h => h >= index ? h + 1 : h).ToList();
                m_selected.Clear();
                m_selected.UnionWith(shifted);
                if (m_focused != InvalidRowHandle && m_focused >= index)
                {
                    m_focused++;
                }
            });
        }

        private void OnRowDeleted(int index)
        {
            int count = RowCount;
            ChangeState(() =>
            {
                List<int> shifted = m_selected.Where(h => h != index).Select(h => h > index ? h - 1 : h).ToList();
                m_selected.Clear();
                m_selected.UnionWith(shifted);
                if (m_focused == index)
                {
                    m_focused = count == 0 ? InvalidRowHandle : Math.Min(index, count - 1);
                    if (!OptionsSelection.MultiSelect && m_focused != InvalidRowHandle)
                    {
                        m_selected.Clear();
                        m_selected.Add(m_focused);
                    }
                }
                else if (m_focused != InvalidRowHandle && m_focused > index)
                {
                    m_focused--;
                }
            });
        }

        /// <summary>
        /// Applies a change to the focus and selection, shows it in the grid and raises the events
        /// for what actually changed.
        /// </summary>
        private void ChangeState(Action change)
        {
            int prevFocused = m_focused;
            int[] prevSelected = m_selected.ToArray();
            change();
            SyncRowCount();
            PushState();
            RaiseStateEvents(prevFocused, prevSelected);
        }

        private void RaiseStateEvents(int prevFocused, int[] prevSelected)
        {
            if (!prevSelected.SequenceEqual(m_selected))
            {
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(CollectionChangeAction.Refresh, InvalidRowHandle));
            }
            if (prevFocused != m_focused)
            {
                FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prevFocused, m_focused));
            }
        }

        private void SyncRowCount()
        {
            EnsureLayout();
            if (m_grid == null || m_grid.ColumnCount == 0)
            {
                return;
            }
            bool syncing = m_syncing;
            m_syncing = true;
            try
            {
                if (m_grid.RowCount != RowCount)
                {
                    m_grid.RowCount = RowCount;
                }
                m_grid.Invalidate();
            }
            finally
            {
                m_syncing = syncing;
            }
        }

        /// <summary>
        /// Shows the view's focused row and selection in the DataGridView.
        /// </summary>
        private void PushState()
        {
            EnsureLayout();
            if (m_grid == null || m_grid.ColumnCount == 0)
            {
                return;
            }
            bool syncing = m_syncing;
            m_syncing = true;
            try
            {
                DataGridViewColumn first = m_grid.Columns.Cast<DataGridViewColumn>()
                    .Where(c => c.Visible).OrderBy(c => c.DisplayIndex).FirstOrDefault();
                if (first != null && m_focused >= 0 && m_focused < m_grid.RowCount)
                {
                    m_grid.CurrentCell = m_grid[first.Index, m_focused];
                }
                else
                {
                    m_grid.CurrentCell = null;
                }
                m_grid.ClearSelection();
                foreach (int rowHandle in m_selected)
                {
                    if (rowHandle < m_grid.RowCount)
                    {
                        m_grid.Rows[rowHandle].Selected = true;
                    }
                }
            }
            finally
            {
                m_syncing = syncing;
            }
        }

        /// <summary>
        /// Takes over focus and selection changes the user made in the DataGridView.
        /// </summary>
        private void Grid_StateChanged(object sender, EventArgs e)
        {
            if (m_syncing)
            {
                return;
            }
            int prevFocused = m_focused;
            int[] prevSelected = m_selected.ToArray();
            if (m_grid.CurrentCell != null)
            {
                m_focused = m_grid.CurrentCell.RowIndex;
            }
            m_selected.Clear();
            if (OptionsSelection.MultiSelect)
            {
                foreach (DataGridViewRow row in m_grid.SelectedRows)
                {
                    m_selected.Add(row.Index);
                }
            }
            else if (m_focused != InvalidRowHandle)
            {
                m_selected.Add(m_focused);
            }
            RaiseStateEvents(prevFocused, prevSelected);
        }

        /// <summary>
        /// The DataGridView moves to its first row when it rebinds; the view's own focus and
        /// selection are shown again.
        /// </summary>
        private void Grid_Rebound(object sender, EventArgs e)
        {
            PushState();
        }

        private void OnSelectionOptionsChanged()
        {
            if (m_grid != null)
            {
                m_grid.MultiSelect = OptionsSelection.MultiSelect;
            }
            if (!OptionsSelection.MultiSelect && m_selected.Count > 1)
            {
                ChangeState(() =>
                {
                    m_selected.Clear();
                    if (m_focused != InvalidRowHandle)
                    {
                        m_selected.Add(m_focused);
                    }
                });
            }
        }

        private void ApplyOptions()
        {
            if (m_grid == null)
            {
                return;
            }
            m_grid.MultiSelect = OptionsSelection.MultiSelect;
            m_grid.RowHeadersVisible = OptionsView.ShowIndicator;
            m_grid.CellBorderStyle = OptionsView.ShowVerticalLines == DefaultBoolean.False
                ? DataGridViewCellBorderStyle.SingleHorizontal
                : DataGridViewCellBorderStyle.Single;
            m_grid.AllowUserToOrderColumns = OptionsCustomization.AllowColumnMoving;
            m_grid.ScrollBars = m_vertScrollVisibility == ScrollVisibility.Never ? ScrollBars.Horizontal : ScrollBars.Both;
            FitColumns();
        }

        private void ScheduleLayout()
        {
            if (m_layoutPending)
            {
                return;
            }
            m_layoutPending = true;
            if (m_grid != null && m_grid.IsHandleCreated)
            {
                m_grid.BeginInvoke((Action)EnsureLayout);
            }
        }

        private void EnsureLayout()
        {
            if (m_layoutPending && m_grid != null && !m_grid.IsDisposed)
            {
                RebuildColumns();
            }
        }

        /// <summary>
        /// Recreates the DataGridView columns from the visible columns, in VisibleIndex order.
        /// </summary>
        private void RebuildColumns()
        {
            m_layoutPending = false;
            m_syncing = true;
            try
            {
                m_grid.Columns.Clear();
                foreach (GridColumn column in VisibleColumns)
                {
                    m_grid.Columns.Add(CreateGridColumn(column));
                }
                m_grid.RowCount = m_grid.ColumnCount > 0 ? RowCount : 0;
                FitColumns();
            }
            finally
            {
                m_syncing = false;
            }
            PushState();
        }

        private static DataGridViewColumn CreateGridColumn(GridColumn column)
        {
            DataGridViewColumn gridColumn;
            if (column.ColumnEdit is RepositoryItemPictureEdit pictureEdit)
            {
                DataGridViewImageColumn imageColumn = new DataGridViewImageColumn();
                imageColumn.ImageLayout = pictureEdit.SizeMode == PictureSizeMode.Stretch ? DataGridViewImageCellLayout.Stretch
                    : pictureEdit.SizeMode == PictureSizeMode.Zoom ? DataGridViewImageCellLayout.Zoom
                    : DataGridViewImageCellLayout.Normal;
                imageColumn.DefaultCellStyle.NullValue = null;
                gridColumn = imageColumn;
            }
            else
            {
                gridColumn = new DataGridViewTextBoxColumn();
            }
            gridColumn.Tag = column;
            gridColumn.HeaderText = string.IsNullOrEmpty(column.Caption) ? column.FieldName : column.Caption;
            // Clicking a header never sorts in this stub, whatever AllowSort says. In DevExpress,
            // with the default settings, clicking a column header sorts by that column.
            gridColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            gridColumn.ReadOnly = true;
            gridColumn.MinimumWidth = Math.Min(gridColumn.MinimumWidth, Math.Max(2, column.Width));
            gridColumn.Width = Math.Max(gridColumn.MinimumWidth, column.Width);
            gridColumn.Resizable = IsFixedWidth(column) ? DataGridViewTriState.False : DataGridViewTriState.True;
            switch (column.AppearanceCell.TextOptions.HAlignment)
            {
                case HorzAlignment.Center:
                    gridColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    break;
                case HorzAlignment.Far:
                    gridColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    break;
                default:
                    gridColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    break;
            }
            return gridColumn;
        }

        private static bool IsFixedWidth(GridColumn column)
        {
            return column.OptionsColumn.FixedWidth || !column.OptionsColumn.AllowSize;
        }

        /// <summary>
        /// With ColumnAutoWidth, scales the columns that are not fixed-width, in proportion to
        /// their Width, so that all columns fill the visible width.
        /// </summary>
        private void FitColumns()
        {
            if (m_grid == null || !OptionsView.ColumnAutoWidth || m_grid.ColumnCount == 0)
            {
                return;
            }
            int available = m_grid.ClientSize.Width - 2;
            if (m_grid.RowHeadersVisible)
            {
                available -= m_grid.RowHeadersWidth;
            }
            if (m_grid.VerticalScrollBarVisible)
            {
                available -= SystemInformation.VerticalScrollBarWidth;
            }
            List<DataGridViewColumn> flexible = new List<DataGridViewColumn>();
            int flexibleWeight = 0;
            foreach (DataGridViewColumn gridColumn in m_grid.Columns)
            {
                GridColumn column = (GridColumn)gridColumn.Tag;
                if (IsFixedWidth(column))
                {
                    available -= gridColumn.Width;
                }
                else
                {
                    flexible.Add(gridColumn);
                    flexibleWeight += Math.Max(1, column.Width);
                }
            }
            if (flexible.Count == 0 || available <= 0)
            {
                return;
            }
            bool syncing = m_syncing;
            m_syncing = true;
            try
            {
                int remaining = available;
                for (int i = 0; i < flexible.Count; i++)
                {
                    GridColumn column = (GridColumn)flexible[i].Tag;
                    int width = i == flexible.Count - 1
                        ? remaining
                        : (int)((long)available * Math.Max(1, column.Width) / flexibleWeight);
                    width = Math.Max(flexible[i].MinimumWidth, width);
                    flexible[i].Width = width;
                    remaining -= width;
                }
            }
            finally
            {
                m_syncing = syncing;
            }
        }

        private void Grid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            GridColumn column = (GridColumn)m_grid.Columns[e.ColumnIndex].Tag;
            object value = GetCellValue(e.RowIndex, column);
            e.Value = column.ColumnEdit is RepositoryItemPictureEdit ? value as Image : value;
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridColumn column = (GridColumn)m_grid.Columns[e.ColumnIndex].Tag;
            if (column.ColumnEdit is RepositoryItemPictureEdit)
            {
                return;
            }
            e.Value = GetDisplayText(e.RowIndex, column, GetCellValue(e.RowIndex, column));
            e.FormattingApplied = true;
        }

        private object GetCellValue(int rowHandle, GridColumn column)
        {
            DataRowView row = GetRow(rowHandle) as DataRowView;
            if (row == null || !row.DataView.Table.Columns.Contains(column.FieldName))
            {
                return null;
            }
            object value = row[column.FieldName];
            return value is DBNull ? null : value;
        }

        private string GetDisplayText(int rowHandle, GridColumn column, object value)
        {
            string text;
            if (value == null)
            {
                text = (column.ColumnEdit as RepositoryItemTextEdit)?.NullText ?? string.Empty;
            }
            else if (column.ColumnEdit is RepositoryItemDateEdit dateEdit && dateEdit.NullDate != null
                     && dateEdit.NullDate.Equals(value))
            {
                text = dateEdit.NullText;
            }
            else
            {
                text = column.DisplayFormat.GetDisplayText(value);
            }
            RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(rowHandle, column, value, text);
            CustomDrawCell?.Invoke(this, args);
            return args.DisplayText;
        }

        private void Grid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (m_syncing)
            {
                return;
            }
            GridColumn column = (GridColumn)e.Column.Tag;
            column.SetWidthFromGrid(e.Column.Width);
            ColumnWidthChanged?.Invoke(this, new ColumnEventArgs(column));
            FitColumns();
        }

        private void Grid_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (m_syncing)
            {
                return;
            }
            foreach (DataGridViewColumn gridColumn in m_grid.Columns)
            {
                ((GridColumn)gridColumn.Tag).VisibleIndexValue = gridColumn.DisplayIndex;
            }
        }

        private void Grid_DoubleClick(object sender, EventArgs e)
        {
            DoubleClick?.Invoke(this, e);
        }

        private void Grid_MouseUp(object sender, MouseEventArgs e)
        {
            MouseUp?.Invoke(this, new MouseEventArgs(e.Button, e.Clicks, e.X + m_grid.Left, e.Y + m_grid.Top, e.Delta));
        }

        private void Grid_SizeChanged(object sender, EventArgs e)
        {
            FitColumns();
        }

        private void Grid_HandleCreated(object sender, EventArgs e)
        {
            if (m_layoutPending)
            {
                m_grid.BeginInvoke((Action)EnsureLayout);
            }
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public bool InRow { get; internal set; }

        public int RowHandle { get; internal set; } = int.MinValue;

        public bool InColumnPanel { get; internal set; }
    }
}

namespace DevExpress.XtraGrid.Views.Layout
{
    using DevExpress.XtraGrid.Views.Grid;

    /// <summary>
    /// A view meant to show records as cards; the stand-in shows them as grid rows.
    /// </summary>
    public class LayoutView : GridView
    {
    }
}
