// Stand-in for Habanero (Chillisoft), written from what FireStarter Modeller calls; not Habanero's own code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Habanero.Faces.Base
{
    /// <summary>Places the controls added to it inside the managed control, again whenever that control is resized.</summary>
    public abstract class LayoutManager
    {
        private int _borderSize = 5;
        private int _gapSize = 2;

        protected LayoutManager(IControlHabanero managedControl, IControlFactory controlFactory)
        {
            if (managedControl == null) throw new ArgumentNullException("managedControl");
            ManagedControl = managedControl;
            ControlFactory = controlFactory;
            managedControl.Resize += delegate { RefreshControlPositions(); };
        }

        public IControlHabanero ManagedControl { get; private set; }

        public IControlFactory ControlFactory { get; private set; }

        /// <summary>The space between the managed control's edge and the controls.</summary>
        public int BorderSize
        {
            get { return _borderSize; }
            set { _borderSize = value; RefreshControlPositions(); }
        }

        /// <summary>The space between two controls.</summary>
        public int GapSize
        {
            get { return _gapSize; }
            set { _gapSize = value; RefreshControlPositions(); }
        }

        public abstract IControlHabanero AddControl(IControlHabanero control);

        protected abstract void RefreshControlPositions();
    }

    /// <summary>Docks each control to an edge of the managed control, or fills its centre with it.</summary>
    public abstract class BorderLayoutManager : LayoutManager
    {
        public enum Position { Centre, North, South, East, West }

        protected BorderLayoutManager(IControlHabanero managedControl, IControlFactory controlFactory)
            : base(managedControl, controlFactory)
        {
        }

        public override IControlHabanero AddControl(IControlHabanero control)
        {
            return AddControl(control, Position.Centre);
        }

        public IControlHabanero AddControl(IControlHabanero control, Position pos)
        {
            return AddControl(control, pos, false);
        }

        /// <summary>Adds the control at the position; with includeSplitter the user can drag its inner edge.</summary>
        public abstract IControlHabanero AddControl(IControlHabanero control, Position pos, bool includeSplitter);

        protected override void RefreshControlPositions()
        {
        }
    }

    /// <summary>Places the controls left to right, starting a new row where the next one does not fit.</summary>
    public class FlowLayoutManager : LayoutManager
    {
        private readonly List<IControlHabanero> _controls = new List<IControlHabanero>();

        public FlowLayoutManager(IControlHabanero managedControl, IControlFactory controlFactory)
            : base(managedControl, controlFactory)
        {
        }

        public override IControlHabanero AddControl(IControlHabanero control)
        {
            _controls.Add(control);
            ManagedControl.Controls.Add(control);
            control.Resize += delegate { RefreshControlPositions(); };
            RefreshControlPositions();
            return control;
        }

        protected override void RefreshControlPositions()
        {
            int left = BorderSize, top = BorderSize, rowHeight = 0;
            foreach (var control in _controls)
            {
                if (left > BorderSize && left + control.Width > ManagedControl.Width - BorderSize)
                {
                    left = BorderSize;
                    top += rowHeight + GapSize;
                    rowHeight = 0;
                }
                control.Left = left;
                control.Top = top;
                left += control.Width + GapSize;
                rowHeight = Math.Max(rowHeight, control.Height);
            }
        }
    }

    /// <summary>Places the controls in the cells of a grid, row by row; fixed columns and rows keep their size and the rest share what is left.</summary>
    public class GridLayoutManager : LayoutManager
    {
        private readonly List<IControlHabanero> _controls = new List<IControlHabanero>();
        private readonly Dictionary<int, int> _fixedColumns = new Dictionary<int, int>();
        private readonly HashSet<int> _columnsFixedByContents = new HashSet<int>();
        private int _rows = 1;
        private int _columns = 1;

        public GridLayoutManager(IControlHabanero managedControl, IControlFactory controlFactory)
            : base(managedControl, controlFactory)
        {
        }

        public void SetGridSize(int rows, int columns)
        {
            _rows = rows;
            _columns = columns;
            RefreshControlPositions();
        }

        public void FixColumn(int column, int width)
        {
            _fixedColumns[column] = width;
            RefreshControlPositions();
        }

        /// <summary>Keeps the column as wide as its widest control.</summary>
        public void FixColumnBasedOnContents(int column)
        {
            _columnsFixedByContents.Add(column);
            RefreshControlPositions();
        }

        public override IControlHabanero AddControl(IControlHabanero control)
        {
            if (_controls.Count >= _rows * _columns) throw new InvalidOperationException("The grid layout is full.");
            _controls.Add(control);
            if (control != null) ManagedControl.Controls.Add(control);
            RefreshControlPositions();
            return control;
        }

        private int FixedWidth(int column)
        {
            if (_fixedColumns.ContainsKey(column)) return _fixedColumns[column];
            if (!_columnsFixedByContents.Contains(column)) return -1;
            int width = 0;
            for (int i = column; i < _controls.Count; i += _columns)
            {
                if (_controls[i] != null) width = Math.Max(width, _controls[i].Width);
            }
            return width;
        }

        protected override void RefreshControlPositions()
        {
            if (_controls == null) return;
            var widths = Enumerable.Range(0, _columns).Select(FixedWidth).ToArray();
            int free = ManagedControl.Width - 2 * BorderSize - (_columns - 1) * GapSize - widths.Where(w => w >= 0).Sum();
            int flexible = widths.Count(w => w < 0);
            for (int c = 0; c < _columns; c++)
            {
                if (widths[c] < 0) widths[c] = Math.Max(0, free / flexible);
            }
            int rowHeight = Math.Max(0, (ManagedControl.Height - 2 * BorderSize - (_rows - 1) * GapSize) / _rows);
            for (int i = 0; i < _controls.Count; i++)
            {
                var control = _controls[i];
                if (control == null) continue;
                int row = i / _columns, column = i % _columns;
                control.Left = BorderSize + widths.Take(column).Sum() + column * GapSize;
                control.Top = BorderSize + row * (rowHeight + GapSize);
                if (!_columnsFixedByContents.Contains(column)) control.Width = widths[column];
                control.Height = rowHeight;
            }
        }
    }
}
