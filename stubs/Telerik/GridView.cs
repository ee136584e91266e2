// Stand-in for Telerik's RadGridView (not served by any registry here), over a DataGridView:
// text, decimal and image columns, rows built apart and added later, hidden rows, column moves,
// best fit, and CellDoubleClick with the row's index in Rows. Decimal columns keep their values
// as decimals, so they sort as numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public class GridViewCellEventArgs : EventArgs
    {
        public GridViewCellEventArgs(int rowIndex)
        {
            RowIndex = rowIndex;
        }

        public int RowIndex { get; }
    }

    public delegate void GridViewCellEventHandler(object sender, GridViewCellEventArgs e);

    public class FilterPopupInitializedEventArgs : EventArgs
    {
        public object FilterPopup { get; set; }
    }

    public delegate void FilterPopupInitializedEventHandler(object sender, FilterPopupInitializedEventArgs e);

    public class RadGridView : Control, ISupportInitialize
    {
        internal readonly DataGridView Grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            RowHeadersVisible = false,
            AllowUserToAddRows = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };

        public RadGridView()
        {
            MasterTemplate = new GridViewTemplate(Grid);
            MasterView = new GridViewInfo(this);
            Columns = new GridViewColumnCollection(this);
            Rows = new GridViewRowCollection(this);
            Controls.Add(Grid);
            Grid.CellDoubleClick += (sender, e) =>
            {
                if (CellDoubleClick != null)
                {
                    CellDoubleClick(this, new GridViewCellEventArgs(e.RowIndex < 0 ? -1 : Rows.IndexOf((GridViewRowInfo)Grid.Rows[e.RowIndex].Tag)));
                }
            };
        }

        public GridViewTemplate MasterTemplate { get; }
        public GridViewInfo MasterView { get; }
        public GridViewColumnCollection Columns { get; }
        public GridViewRowCollection Rows { get; }
        /// <summary>
        /// EnableFastScrolling and ThemeName are only stored here and nothing reads them, whereas
        /// RadGridView uses them for its scrolling and its theme.
        /// </summary>
        public bool EnableFastScrolling { get; set; }
        public string ThemeName { get; set; }

        /// <summary>
        /// Never raised in this stub; RadGridView raises it when a column's filter popup is being
        /// set up.
        /// </summary>
        public event FilterPopupInitializedEventHandler FilterPopupInitialized;
        public event GridViewCellEventHandler CellDoubleClick;

        public void BestFitColumns()
        {
            Grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class GridViewTemplate : ISupportInitialize
    {
        private readonly DataGridView Grid;

        internal GridViewTemplate(DataGridView grid)
        {
            Grid = grid;
        }

        public bool AllowAddNewRow { get => Grid.AllowUserToAddRows; set => Grid.AllowUserToAddRows = value; }
        public bool AllowDeleteRow { get => Grid.AllowUserToDeleteRows; set => Grid.AllowUserToDeleteRows = value; }
        public bool AllowEditRow { get => !Grid.ReadOnly; set => Grid.ReadOnly = !value; }
        /// <summary>
        /// AllowDragToGroup and EnableFiltering are only stored: this stub has no group panel and
        /// no filter row, which RadGridView shows when these are set.
        /// </summary>
        public bool AllowDragToGroup { get; set; }
        public bool EnableFiltering { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class GridViewInfo
    {
        internal readonly RadGridView Owner;

        internal GridViewInfo(RadGridView owner)
        {
            Owner = owner;
        }
    }

    public class GridViewColumn
    {
        internal readonly DataGridViewColumn Column;
        internal RadGridView Owner;

        protected GridViewColumn(string name, DataGridViewColumn column)
        {
            Column = column;
            Column.Name = name;
            Column.HeaderText = name;
        }

        public string Name => Column.Name;
        public string HeaderText { get => Column.HeaderText; set => Column.HeaderText = value; }
        public int Width { get => Column.Width; set => Column.Width = value; }
        public bool IsVisible { get => Column.Visible; set => Column.Visible = value; }
        public int Index => Owner.Columns.IndexOf(this);

        internal virtual object Convert(object value) => value;
    }

    public class GridViewDataColumn : GridViewColumn
    {
        protected GridViewDataColumn(string name, DataGridViewColumn column) : base(name, column)
        {
        }
    }

    public class GridViewTextBoxColumn : GridViewDataColumn
    {
        public GridViewTextBoxColumn(string name) : base(name, new DataGridViewTextBoxColumn())
        {
        }
    }

    public class GridViewDecimalColumn : GridViewDataColumn
    {
        public GridViewDecimalColumn(string name) : base(name, new DataGridViewTextBoxColumn { ValueType = typeof(decimal) })
        {
        }

        internal override object Convert(object value) => value is IConvertible ? System.Convert.ToDecimal(value) : value;
    }

    public class GridViewImageColumn : GridViewDataColumn
    {
        public GridViewImageColumn(string name) : base(name, new DataGridViewImageColumn())
        {
        }
    }

    public class GridViewColumnCollection : IEnumerable<GridViewColumn>
    {
        private readonly RadGridView Owner;
        private readonly List<GridViewColumn> Items = new List<GridViewColumn>();

        internal GridViewColumnCollection(RadGridView owner)
        {
            Owner = owner;
        }

        public GridViewDataColumn this[string name] => (GridViewDataColumn)Items.Find(c => c.Name == name);

        public void Add(string name)
        {
            Add(new GridViewTextBoxColumn(name));
        }

        public void Add(GridViewColumn column)
        {
            column.Owner = Owner;
            Items.Add(column);
            Owner.Grid.Columns.Add(column.Column);
        }

        public bool Contains(string name) => Items.Exists(c => c.Name == name);
        public int IndexOf(GridViewColumn column) => Items.IndexOf(column);

        public void Move(int oldIndex, int newIndex)
        {
            GridViewColumn column = Items[oldIndex];
            Items.RemoveAt(oldIndex);
            Items.Insert(newIndex, column);
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Column.DisplayIndex = i;
            }
        }

        public IEnumerator<GridViewColumn> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GridViewRowInfo
    {
        internal readonly DataGridViewRow Row = new DataGridViewRow();
        internal readonly GridViewInfo View;

        public GridViewRowInfo(GridViewInfo view)
        {
            View = view;
            Row.CreateCells(view.Owner.Grid);
            Row.Tag = this;
            Cells = new GridViewCellInfoCollection(this);
        }

        public GridViewCellInfoCollection Cells { get; }
        public int Height { get => Row.Height; set => Row.Height = value; }
        public bool IsVisible { get => Row.Visible; set => Row.Visible = value; }
    }

    public class GridViewDataRowInfo : GridViewRowInfo
    {
        public GridViewDataRowInfo(GridViewInfo view) : base(view)
        {
        }
    }

    public class GridViewCellInfo
    {
        private readonly DataGridViewCell Cell;
        private readonly GridViewColumn Column;

        internal GridViewCellInfo(DataGridViewCell cell, GridViewColumn column)
        {
            Cell = cell;
            Column = column;
        }

        public object Value { get => Cell.Value; set => Cell.Value = Column.Convert(value); }
    }

    public class GridViewCellInfoCollection
    {
        private readonly GridViewRowInfo Row;

        internal GridViewCellInfoCollection(GridViewRowInfo row)
        {
            Row = row;
        }

        public GridViewCellInfo this[string name]
        {
            get
            {
                GridViewColumn column = Row.View.Owner.Columns[name];
                return new GridViewCellInfo(Row.Row.Cells[column.Column.Index], column);
            }
        }
    }

    public class GridViewRowCollection : IEnumerable<GridViewRowInfo>
    {
        private readonly RadGridView Owner;
        private readonly List<GridViewRowInfo> Items = new List<GridViewRowInfo>();

        internal GridViewRowCollection(RadGridView owner)
        {
            Owner = owner;
        }

        public GridViewRowInfo this[int index] => Items[index];
        public int Count => Items.Count;
        public int IndexOf(GridViewRowInfo row) => Items.IndexOf(row);

        public void Clear()
        {
            Items.Clear();
            Owner.Grid.Rows.Clear();
        }

        public GridViewRowInfo AddNew()
        {
            GridViewRowInfo row = new GridViewDataRowInfo(Owner.MasterView);
            AddRange(row);
            return row;
        }

        public void AddRange(params GridViewRowInfo[] rows)
        {
            foreach (GridViewRowInfo row in rows)
            {
                Items.Add(row);
                Owner.Grid.Rows.Add(row.Row);
            }
        }

        public IEnumerator<GridViewRowInfo> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
