// Stand-in for the Infragistics grid, which can't be had here: a DataGridView bound to a DataTable (or a DataSet's
// first table), whose rows, child rows and cells are reached the way the program reaches them. The child rows of the
// expanded rows are listed in a second, read-only grid docked under it.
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

        /// <summary>
        /// A key not met before makes a new member here, so a mistyped key quietly gives a fresh
        /// default member, while the Infragistics collections throw for an unknown key.
        /// </summary>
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
            // Each cell gets a column object of its own, so Hidden set through the layout's band
            // does not show on a cell's Column here, unlike Infragistics, where a cell's Column is
            // its band's column.
            Column = new UltraGridColumn { Key = key };
        }

        public UltraGridColumn Column { get; }

        public object Value
        {
            get { return _row.ListObject[Column.Key]; }
            set { _row.ListObject[Column.Key] = value ?? DBNull.Value; _row.ListObject.EndEdit(); }
        }

        /// <summary>
        /// Stored only: nothing in this stub reads it, so NoEdit or Disabled does not stop the cell
        /// being edited, as it does in Infragistics.
        /// </summary>
        public Activation Activation { get; set; }

        /// <summary>
        /// Never read in this stub, so the button's look does not change, unlike Infragistics.
        /// </summary>
        public Appearance ButtonAppearance { get; } = new Appearance();
    }

    public class UltraGridRow
    {
        private readonly UltraGrid _grid;
        private bool _expanded;

        internal UltraGridRow(UltraGrid grid, DataRowView view)
        {
            _grid = grid;
            ListObject = view;
            Cells = new KeyedMembers<UltraGridCell>(key => new UltraGridCell(this, key));
            ChildBands = new KeyedMembers<UltraGridRowsCollection>(relation =>
                new UltraGridRowsCollection(view.CreateChildView(relation).Cast<DataRowView>().Select(grid.RowOf)));
        }

        public DataRowView ListObject { get; }

        public KeyedMembers<UltraGridCell> Cells { get; }

        /// <summary>The child rows through a relation.</summary>
        public KeyedMembers<UltraGridRowsCollection> ChildBands { get; }

        /// <summary>Whether the grid lists this row's child rows.</summary>
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (_expanded == value)
                    return;
                _expanded = value;
                _grid.ShowDetailsLater();
            }
        }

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
        private readonly DataGridView _details = new DataGridView
        {
            Dock = DockStyle.Bottom, Height = 160, ReadOnly = true, Visible = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false
        };
        private bool _detailsPending;

        public UltraGrid()
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _details.CellFormatting += (s, e) =>
            {
                var child = _details.Rows[e.RowIndex].Tag as UltraGridRow;
                if (child != null && child.Appearance.BackColor != Color.Empty)
                    e.CellStyle.BackColor = child.Appearance.BackColor;
            };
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
                ShowDetailsLater();
            }
        }

        /// <summary>Docks the details grid under this one, in the same parent.</summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            Parent?.Controls.Add(_details);
        }

        /// <summary>Lists the child rows of the expanded rows once the current events have run, so that expanding every row lists them once.</summary>
        internal void ShowDetailsLater()
        {
            if (_detailsPending)
                return;
            _detailsPending = true;
            if (IsHandleCreated)
                BeginInvoke((Action)ShowDetails);
            else
                ShowDetails();
        }

        /// <summary>Fills the details grid with the child rows of the expanded rows, without the columns their band hides.</summary>
        private void ShowDetails()
        {
            _detailsPending = false;
            _details.Rows.Clear();
            _details.Columns.Clear();
            // Only the first child relation is listed here; Infragistics shows a child band for
            // each relation.
            var relation = _table != null && _table.ChildRelations.Count > 0 ? _table.ChildRelations[0] : null;
            var children = relation == null ? new List<UltraGridRow>() : Rows.Where(r => r.Expanded).SelectMany(r => r.ChildBands[relation.RelationName]).ToList();
            if (children.Count > 0)
                foreach (DataColumn column in relation.ChildTable.Columns)
                    if (!DisplayLayout.Bands[relation.RelationName].Columns[column.ColumnName].Hidden)
                        _details.Columns.Add(column.ColumnName, column.Caption);
            foreach (var child in children)
                _details.Rows[_details.Rows.Add(_details.Columns.Cast<DataGridViewColumn>().Select(c => child.ListObject[c.Name]).ToArray())].Tag = child;
            _details.Visible = children.Count > 0;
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

        /// <summary>
        /// Empty in this stub; Infragistics stops the grid's rows from following changes in the
        /// data source until ResumeRowSynchronization.
        /// </summary>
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
            // Only the column named btnExportStatus raises ClickCellButton here; Infragistics
            // raises it for a click on any button-style cell.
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
