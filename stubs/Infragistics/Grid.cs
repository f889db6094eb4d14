// Stand-in for the Infragistics grid, which can't be had here: a DataGridView bound to a DataTable (or a DataSet's
// first table), whose rows, child rows and cells are reached the way the program reaches them.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public enum Activation
    {
        AllowEdit,
        NoEdit,
        Disabled
    }

    public class UltraGridColumn
    {
        public string Key { get; set; }
        public bool Hidden { get; set; }
    }

    /// <summary>Members reached by key, each made on first use.</summary>
    public class KeyedMembers<T>
    {
        private readonly Dictionary<string, T> _members = new Dictionary<string, T>();
        private readonly Func<string, T> _make;

        public KeyedMembers(Func<string, T> make)
        {
            _make = make;
        }

        public T this[string key]
        {
            get
            {
                T member;
                if (!_members.TryGetValue(key, out member))
                    _members[key] = member = _make(key);
                return member;
            }
        }
    }

    public class UltraGridBand
    {
        public KeyedMembers<UltraGridColumn> Columns { get; } = new KeyedMembers<UltraGridColumn>(key => new UltraGridColumn { Key = key });
    }

    /// <summary>The bands of the grid's layout, by relation name, with their columns' settings.</summary>
    public class UltraGridLayout
    {
        public KeyedMembers<UltraGridBand> Bands { get; } = new KeyedMembers<UltraGridBand>(key => new UltraGridBand());
    }

    public class UltraGridCell
    {
        private readonly UltraGridRow _row;

        internal UltraGridCell(UltraGridRow row, string key)
        {
            _row = row;
            Column = new UltraGridColumn { Key = key };
        }

        public UltraGridColumn Column { get; }

        public object Value
        {
            get { return _row.ListObject[Column.Key]; }
            set { _row.ListObject[Column.Key] = value ?? DBNull.Value; _row.ListObject.EndEdit(); }
        }

        public Activation Activation { get; set; }

        public Appearance ButtonAppearance { get; } = new Appearance();
    }

    public class UltraGridRow
    {
        internal UltraGridRow(UltraGrid grid, DataRowView view)
        {
            ListObject = view;
            Cells = new KeyedMembers<UltraGridCell>(key => new UltraGridCell(this, key));
            ChildBands = new KeyedMembers<UltraGridRowsCollection>(relation =>
                new UltraGridRowsCollection(view.CreateChildView(relation).Cast<DataRowView>().Select(grid.RowOf)));
        }

        public DataRowView ListObject { get; }

        public KeyedMembers<UltraGridCell> Cells { get; }

        /// <summary>The child rows through a relation.</summary>
        public KeyedMembers<UltraGridRowsCollection> ChildBands { get; }

        public bool Expanded { get; set; }

        public Activation Activation { get; set; }

        public Appearance Appearance { get; } = new Appearance();
    }

    public class UltraGridRowsCollection : List<UltraGridRow>
    {
        internal UltraGridRowsCollection(IEnumerable<UltraGridRow> rows) : base(rows)
        {
        }

        public UltraGridRowsCollection Rows
        {
            get { return this; }
        }
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraGridCell cell)
        {
            Cell = cell;
        }

        public UltraGridCell Cell { get; }
    }

    public class DoubleClickRowEventArgs : EventArgs
    {
        public DoubleClickRowEventArgs(UltraGridRow row)
        {
            Row = row;
        }

        public UltraGridRow Row { get; }
    }

    public class UltraGrid : DataGridView
    {
        private readonly Dictionary<DataRow, UltraGridRow> _rows = new Dictionary<DataRow, UltraGridRow>();
        private DataTable _table;

        public UltraGrid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        public UltraGridLayout DisplayLayout { get; } = new UltraGridLayout();

        public event EventHandler<CellEventArgs> ClickCellButton;

        public event EventHandler<DoubleClickRowEventArgs> DoubleClickRow;

        public new object DataSource
        {
            get { return base.DataSource; }
            set
            {
                _rows.Clear();
                _table = value as DataTable ?? (value as DataSet)?.Tables[0];
                base.DataSource = _table;
            }
        }

        internal UltraGridRow RowOf(DataRowView view)
        {
            UltraGridRow row;
            if (!_rows.TryGetValue(view.Row, out row))
                _rows[view.Row] = row = new UltraGridRow(this, view);
            return row;
        }

        public new UltraGridRowsCollection Rows
        {
            get { return new UltraGridRowsCollection(_table == null ? new UltraGridRow[0] : _table.DefaultView.Cast<DataRowView>().Select(RowOf)); }
        }

        public UltraGridRow ActiveRow
        {
            get { return CurrentRow?.DataBoundItem is DataRowView view ? RowOf(view) : null; }
        }

        public void SuspendRowSynchronization()
        {
        }

        public void ResumeRowSynchronization()
        {
        }

        public void BeginUpdate()
        {
            SuspendLayout();
        }

        public void EndUpdate()
        {
            ResumeLayout();
            Invalidate();
        }

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            base.OnCellClick(e);
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Columns[e.ColumnIndex].Name == "btnExportStatus" && ActiveRow != null)
                ClickCellButton?.Invoke(this, new CellEventArgs(ActiveRow.Cells["btnExportStatus"]));
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            if (e.RowIndex >= 0 && ActiveRow != null)
                DoubleClickRow?.Invoke(this, new DoubleClickRowEventArgs(ActiveRow));
        }

        /// <summary>Shows the status column as buttons.</summary>
        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            var column = Columns["btnExportStatus"];
            if (column != null && !(column is DataGridViewButtonColumn))
            {
                int index = column.Index;
                Columns.Remove(column);
                Columns.Insert(index, new DataGridViewButtonColumn { Name = "btnExportStatus", DataPropertyName = "btnExportStatus", HeaderText = "Status" });
            }
        }

        /// <summary>Shows a row's colour.</summary>
        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.RowIndex >= 0 && base.Rows[e.RowIndex].DataBoundItem is DataRowView view && RowOf(view).Appearance.BackColor != Color.Empty)
                e.CellStyle.BackColor = RowOf(view).Appearance.BackColor;
        }
    }
}
