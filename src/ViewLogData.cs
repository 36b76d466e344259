/*
 * Shows log rows in a two-column owner-drawn virtual ListView. Rows live in m_CachedData in
 * insertion order, and OnRetrieveVirtualItem reads that list from its end, so the newest row shows
 * first; VirtualListSize has to match the list count, and the insert methods and Clear keep them
 * equal. Selected rows are painted in highlight colours only while the control lacks focus,
 * otherwise drawing is the default. Size and column width changes refit both columns to the client
 * area. Mouse handlers do drag selection from an anchor index, and whole-list selection goes
 * through SetItemState, which falls back to SelectedIndices when the native call yields zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ProgrammerLibrary;

namespace PSoC_Programmer
{
    public class ViewLogData : ListView
    {
        #region class data members and declarations
        /// <summary>
        /// The column names double as the header text.
        /// </summary>
        private const string ColumnNameActions = "Actions";
        private const string ColumnNameResults = "Results";

        /// <summary>
        /// Every row is padded to ColumnsCount strings, and ResizeColumns never sets either column
        /// below ColumnsMinWidth pixels.
        /// </summary>
        internal const int ColumnsCount = 2;
        internal const int ColumnIndexActions = 0;
        internal const int ColumnIndexResults = 1;
        internal const int ColumnsMinWidth = 40;

        /// <summary>
        /// Win32 ListView message base, the LVM_SETITEMSTATE message and the LVIS_SELECTED state
        /// bit, used by SetItemState.
        /// </summary>
        private const int LVM_FIRST = 0x1000;
        private const int LVM_SETITEMSTATE = (LVM_FIRST + 43);
        private const int LVIS_SELECTED = 0x0002;
        #endregion

        #region member variables
        /// <summary>
        /// Set while ResizeColumns runs, so the width changes it makes can't re-enter it through
        /// ColumnWidthChanging or ColumnWidthChanged.
        /// </summary>
        private bool m_IsResizing;
        /// <summary>
        /// Character length of the longest Actions text added since the last Clear.
        /// </summary>
        private int m_ActionColumnMaxLenght;

        /// <summary>
        /// SendMessage overload that passes an LVITEM by reference, so the state and mask fields
        /// reach the native ListView.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessageLVItem(IntPtr hWnd, int msg, int wParam, ref LVITEM lvi);

        /// <summary>
        /// While true, the size, width and draw handlers return at once, so no resizing or custom
        /// drawing happens and OnDrawItem leaves the row unpainted.
        /// </summary>
        public bool IsBusy { get; set; }
      
        /// <summary>
        /// Sealing the override means the constructor's assignment can't run a derived class's
        /// version of the property.
        /// </summary>
        protected sealed override bool DoubleBuffered
        {
            get { return base.DoubleBuffered; }
            set { base.DoubleBuffered = value; }
        }
        /// <summary>
        /// Oldest row at index 0, newest at the end.
        /// </summary>
        readonly List<LogRow> m_CachedData = new List<LogRow>();
        #endregion



        #region constructor and destructor

        public ViewLogData()
        {
            // if this virtual listview class is used in remote desktop, print lines in grid meak responsiveness, so turn it off. 
            if (!SystemInformation.TerminalServerSession)
            {
                DoubleBuffered = true;
            }

            // Columns and VirtualMode are set before the handlers are attached.
            InitializeColumnsAndStyles();
            SubscribePaintingEvents();
        }

        /// <summary>
        /// Detaches the handlers attached by the constructor.
        /// </summary>
        ~ViewLogData()
        {
            UnsubscribePaintingEvents();
        }
        #endregion
        #region initialization
        private void InitializeColumnsAndStyles()
        {
            // Starting widths of 250 and 550 hold until ResizeColumns refits them.
            ColumnHeader columnActions = new ColumnHeader{Tag = 1, Name = ColumnNameActions, Text = ColumnNameActions, Width = 250};
            ColumnHeader colnumResults = new ColumnHeader{Tag = 2, Name = ColumnNameResults, Text = ColumnNameResults, Width = 550};
            
            Columns.Add(columnActions);
            Columns.Add(colnumResults);        
            
            View = View.Details;
            AllowColumnReorder = false;
            FullRowSelect = true;
            AutoSize = true;
            MultiSelect = true;
            
            // VirtualMode makes the control ask OnRetrieveVirtualItem for each row it shows, and
            // OwnerDraw sends painting through the three draw handlers.
            VirtualMode = true;
            OwnerDraw = true;
            ShowItemToolTips = true;
        }
        #endregion

        #region Setup and Cleanup

        private void SubscribePaintingEvents()
        {
            SizeChanged += OnSizeChanged;

            // Draw routines
            DrawColumnHeader += OnDrawColumnHeader;
            DrawItem += OnDrawItem;
            DrawSubItem += OnDrawSubItem;

            // resize event routine
            ColumnWidthChanging += OnColumnWidthChanging;
            ColumnWidthChanged += OnColumnWidthChanged;

            // logic
            RetrieveVirtualItem += OnRetrieveVirtualItem;
        }

        private void UnsubscribePaintingEvents()
        {
            SizeChanged -= OnSizeChanged;

            DrawItem -= OnDrawItem;
            DrawColumnHeader -= OnDrawColumnHeader;
            DrawSubItem -= OnDrawSubItem;

            ColumnWidthChanging -= OnColumnWidthChanging;
            ColumnWidthChanged -= OnColumnWidthChanged;

            RetrieveVirtualItem -= OnRetrieveVirtualItem;
        }

        /// <summary>
        /// Returns the list itself, so callers see and can change the cached rows.
        /// </summary>
        public List<LogRow> GetColection()
        {
            return m_CachedData;
        }

        public int GetRowMaxLength()
        {
            return m_ActionColumnMaxLenght;
        }

        /// <summary>
        /// Keeps the larger length: with a stored 10 and an Actions text of length 7 the value
        /// stays 10.
        /// </summary>
        private void SetRowMaxLength(string[] columns)
        {
            int currentColumnLength = columns[0].Length;
            if (m_ActionColumnMaxLenght <= currentColumnLength)
            {
                m_ActionColumnMaxLenght = currentColumnLength;
            }         
        }

        #endregion

        #region public functions to the view and/or external classes

        /// <summary>
        /// Appends to the end of the cache, which displays as the top row.
        /// </summary>
        public void InsertLogEntry(string[] columns, LogRowType logRowType = LogRowType.INFORMATION)
        {
            BeginUpdate();
            // CreateRowItem gives a row of fewer than two columns empty ones.
            ListViewItem item = CreateRowItem(ref columns, logRowType);
            m_CachedData.Add(new LogRow(item, columns, logRowType));
            SetRowMaxLength(columns);
            try
            {
                VirtualListSize = m_CachedData.Count;
            }
                //NullReferenceException will only get thrown when running Embedded UI
                //since this code only works with Windows OS. 

            catch (NullReferenceException)
            {
                //do nothing for this exception.
            }

            // With the reversed mapping each new row shifts all existing rows down one display
            // index, so old selected indices would point at other rows.
            SelectedIndices.Clear();

            EndUpdate();
        }

        /// <summary>
        /// Inserts a range of new rows into the Log tab
        /// </summary>
        /// <param name="rows"> An array of strings, containing a series of rows to be inserted. </param>
        public void InsertLogEntry(string[][] rows)
        {
            BeginUpdate();

            // Walks the array backwards so rows[0] is added last: rows {A, B, C} are cached as C,
            // B, A and shown top down as A, B, C.
            for (int i = rows.Length - 1; i >= 0; --i)
            {
                string[] columns = rows[i];
                ListViewItem item = CreateRowItem(ref columns, LogRowType.INFORMATION);
                m_CachedData.Add(new LogRow(item, columns, LogRowType.INFORMATION));
                SetRowMaxLength(columns);
                VirtualListSize = m_CachedData.Count;
            }

            SelectedIndices.Clear();

            EndUpdate();
        }
        
        /// <summary>
        /// Resets the cache, the length record and the list size together, so the control isn't
        /// asked for rows that no longer exist.
        /// </summary>
        public void Clear()
        {
            this.SuspendLayout();
            m_CachedData.Clear();
            m_ActionColumnMaxLenght = 0;
            VirtualListSize = 0;
            this.ResumeLayout();
            this.Invalidate();
        }
        #endregion
        
        
        #region private functions 
        private ListViewItem CreateRowItem(ref string[] columns, LogRowType logRowType)
        {
            // Rows with fewer than two columns are given empty ones.
            if (columns == null) return null;
            // A one-string row such as ["Erase"] becomes ["Erase", ""], so both column reads below
            // stay in range.
            if (columns.Length < ColumnsCount) columns = columns.Concat(Enumerable.Repeat(string.Empty, ColumnsCount - columns.Length)).ToArray();

            ListViewItem item = new ListViewItem(columns);
            string actionsColumnData = columns[ColumnIndexActions].Trim();
            string resultsColumnData = columns[ColumnIndexResults].Trim();
            // The tooltip gets a line break only when both trimmed parts have text; "Erase" with
            // an empty result gives just "Erase".
            string emptyLine = string.IsNullOrEmpty(actionsColumnData) || string.IsNullOrEmpty(resultsColumnData) ? string.Empty : "\r\n";
            item.ToolTipText = actionsColumnData + emptyLine + resultsColumnData;

            // set color by row type
            switch (logRowType)
            {
                // Row type sets the text colour; any type not listed, such as INFORMATION, is
                // black.
                case LogRowType.ERROR: item.ForeColor = Color.Red; break;
                case LogRowType.WARNING: item.ForeColor = Color.SaddleBrown; break;
                case LogRowType.LINK: item.ForeColor = Color.Blue; break;
                case LogRowType.SUCCESS: item.ForeColor = Color.DarkOliveGreen; break;
                case LogRowType.NOTE: item.ForeColor = Color.DimGray; break;
                default: item.ForeColor = Color.Black; break;
            }

            return item;
        }
        
        /// <summary>
        /// Fits both columns to the client width. Example: width 600 and an Actions column of 30
        /// gives 40 (the minimum); the cap is 600 - 40 - 5 = 555, so 40 stays and Results gets
        /// max(600 - 40 - 5, 40) = 555. An Actions width of 580 is capped at 555, leaving Results
        /// at 40.
        /// </summary>
        private void ResizeColumns(ListView listView)
        {
            // safe guard for some reason this event when triggered multiple times in rapid succesion... which would play havoc with resizing.
            if (!m_IsResizing)
            {
                // flag the start.. resizing routine is running...
                m_IsResizing = true;

                if (
                        listView != null && listView.Columns.Count >= 2 &&
                        listView.Columns[0] != null && listView.Columns[1] != null
                    )
                {
                    ColumnHeader firstCol = listView.Columns[ColumnIndexActions];
                    ColumnHeader secondCol = listView.Columns[ColumnIndexResults];

                    // A zero client width would make the cap 0 - 40 - 5 = -45, so the widths are
                    // left as they are.
                    bool isMinimized = listView.ClientRectangle.Width == 0;

                    if (firstCol != null && secondCol != null && !isMinimized)
                    {
                        // Setup First Column
                        // columnwidth validation... adjust if it is under a min width. 
                        // also adjust if the width is beyond the available space
                        int firstColWidth = firstCol.Width < ColumnsMinWidth ? ColumnsMinWidth : firstCol.Width;
                        int firstColMaxAllowedWidth = listView.ClientRectangle.Width - ColumnsMinWidth - 5;
                        if (firstColWidth > firstColMaxAllowedWidth) firstColWidth = firstColMaxAllowedWidth;

                        // setup second column
                        int secondColWidth = Math.Max(listView.ClientRectangle.Width - firstColWidth - 5, ColumnsMinWidth);

                        //set the width, after the calculations of both first and second columns
                        if (firstCol.Width != firstColWidth) firstCol.Width = firstColWidth;
                        if (secondCol.Width != secondColWidth) secondCol.Width = secondColWidth;
                    }
                }
                // Only the call that set the flag resets it, so nested calls during the width
                // updates above are blocked.
                m_IsResizing = false;
            }
        }

        private void OnRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            if (m_CachedData.Count <= 0) return; //lets if we can't return anything don't bother.

            // Display index runs from the end of the cache: with 5 rows, display index 0 reads
            // element 4, the newest.
            int index = m_CachedData.Count - e.ItemIndex - 1;

            LogRow rowData = m_CachedData[index];
            if (rowData != null && rowData.LvItem != null)
            {
                e.Item = rowData.LvItem;
            }
        }

        private void OnColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // Without rows there is nothing to fit, so column width changes during an empty log
            // pass unchanged.
            if (IsBusy) return;

            if (m_CachedData.Count <= 0) return; //lets if we can't return anything don't bother.

            ListView sendingListView = sender as ListView;
            ResizeColumns(sendingListView);
        }

        private void OnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            if (IsBusy) return;

            if (m_CachedData.Count <= 0) return; //lets if we can't return anything don't bother.

            ListView sendingListView = sender as ListView;
            ResizeColumns(sendingListView);
        }

        private void OnDrawItem(object sender, DrawListViewItemEventArgs e)
        {
            if (IsBusy) return;

            if (m_CachedData.Count <= 0) return; //lets if we can't return anything don't bother.

            // Only a selected row in an unfocused list is painted here; every other row is drawn
            // by the control itself.
            var lv = (ListView)sender;
            if (!lv.Focused && e.Item.Selected)
            {
                var firstSubItemRect = e.Item.GetBounds(ItemBoundsPortion.Label);
                var itemRect = e.Bounds;

                // The highlight starts at the label's left edge, so the area before the label
                // stays unfilled.
                var lastItemBounds = new Rectangle(firstSubItemRect.Left, itemRect.Top, itemRect.Width - firstSubItemRect.Left, itemRect.Height);
                e.Graphics.FillRectangle(SystemBrushes.Highlight, lastItemBounds);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void OnDrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            if (IsBusy) return;

            // Header: control-coloured background, a shadow line on its left edge, then the text
            // centred vertically.
            e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            e.Graphics.DrawLine(SystemPens.ButtonShadow, e.Bounds.X, e.Bounds.Y, e.Bounds.X, e.Bounds.Y + e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, e.Header.Text, e.Font, e.Bounds, e.ForeColor, TextFormatFlags.VerticalCenter);
        }

        private void OnDrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            if (IsBusy) return;

            if (m_CachedData.Count <= 0) return; //lets if we can't return anything don't bother.

            var lv = (ListView) sender;
            if (!lv.Focused && e.Item.Selected)
            {
                var subItemRect = e.SubItem.Bounds;
                var firstSubItemRect = e.Item.GetBounds(ItemBoundsPortion.Label);

                var firstSubItemWidth = firstSubItemRect.Left;

                // The text box is shifted right by the label's left offset; column 0 keeps the
                // label width, other columns lose that offset from their own width.
                var actualItemRect = new Rectangle(subItemRect.Left + firstSubItemWidth, subItemRect.Top, e.ColumnIndex == 0 ? firstSubItemRect.Width : subItemRect.Width - firstSubItemWidth, subItemRect.Height);

                TextRenderer.DrawText(e.Graphics, e.SubItem.Text, lv.Font, actualItemRect, SystemColors.HighlightText, TextFormatFlags.ExpandTabs );
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            if (IsBusy) return;

            if (m_CachedData.Count <= 0) return; //lets if we can't return anything don't bother.

            ListView sendingListView = sender as ListView;
            ResizeColumns(sendingListView);
        }

        /// <summary>
        /// A left press clears all selection and makes the row under the cursor the drag anchor.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                UnSelectAllItems();
                // Any exception from hit testing is dropped, leaving the anchor unchanged.
                try
                {
                    ListViewHitTestInfo info = HitTest(e.Location);
                    ListViewItem item = info.Item;

                    if (item != null)
                    {
                        m_MultiSelectStartIndex = item.Index;
                    }
                }
                catch (Exception) { }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Releasing the left button ends the drag, so later moves select nothing.
                m_MultiSelectStartIndex = -1;
            }

            base.OnMouseUp(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Control.MouseButtons gives the buttons held now, so the drag extends only while the
            // left button stays down.
            if (Control.MouseButtons == MouseButtons.Left && m_MultiSelectStartIndex >= 0)
            {
                try
                {
                    ListViewHitTestInfo info = HitTest(e.Location);
                    ListViewItem item = info.Item;

                    if (item != null)
                    {
                        SelectMultipleItems(item.Index);
                    }
                }
                catch (Exception) { }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Selects the span between the anchor and endIndex in either direction. Example: anchor 5,
        /// endIndex 2 gives start 2 and end 5; rows 2 to 5 are added if missing, and any selected
        /// row outside 2 to 5 is removed.
        /// </summary>
        private void SelectMultipleItems(int endIndex)
        {
            if (m_MultiSelectStartIndex >= 0 && endIndex >= 0)
            {
                int start, end;

                if(m_MultiSelectStartIndex > endIndex)
                {
                    start = endIndex;
                    end = m_MultiSelectStartIndex;
                }
                else
                {
                    start = m_MultiSelectStartIndex;
                    end = endIndex;
                }

                // add items into selection
                for (int i = start; i <= end; ++i)
                {
                    // A fresh snapshot of the selection is taken for each index, so an index
                    // already selected is not added again.
                    int[] indicies = new int[SelectedIndices.Count];
                    SelectedIndices.CopyTo(indicies, 0);

                    List<int> selectedIndicies = new List<int>(indicies);
                    if (!selectedIndicies.Contains(i))
                    {
                        SelectedIndices.Add(i);
                    }
                }

                // remove items that are not in range
                int[] currentIndicies = new int[SelectedIndices.Count];
                // Copied first because the removals below change SelectedIndices.
                SelectedIndices.CopyTo(currentIndicies, 0);
                for (int j = 0; j < currentIndicies.Length; ++j)
                {
                    int index = currentIndicies[j];
                    if (index != m_MultiSelectStartIndex)
                    {
                        if (index < start || index > end)
                        {
                            SelectedIndices.Remove(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Index -1 addresses every row.
        /// </summary>
        public void SelectAllItems()
        {            
            SetItemState(-1, LVIS_SELECTED, LVIS_SELECTED);
        }

        public void UnSelectAllItems()
        {          
            SetItemState(-1, LVIS_SELECTED, 0);
        }
        
        /// <summary>
        /// Sets or clears state bits of one row, or of every row with -1. LVM_SETITEMSTATE returns
        /// nonzero on success, so a zero result or a missing user32.dll turns to the managed loop:
        /// -1 covers 0 to VirtualListSize - 1 and index 3 covers only row 3, adding or removing
        /// each index by whether the selected bit is set in both mask and value.
        /// </summary>
        public void SetItemState(Int32 itemIndex, Int32 mask, Int32 value)
        {
            LVITEM lvi = new LVITEM();
            lvi.stateMask = mask;
            lvi.state = value;
            IntPtr done = IntPtr.Zero;
            try
            {
                done = SendMessageLVItem(this.Handle, LVM_SETITEMSTATE, itemIndex, ref lvi);
            }
            catch (DllNotFoundException)
            {
            }
            // Without user32.dll (Mono: none, or a stub that returns 0) the ListView sets the
            // selection itself; -1 is every item.
            if (done == IntPtr.Zero)
                for (int i = Math.Max(itemIndex, 0); i < (itemIndex < 0 ? VirtualListSize : itemIndex + 1); i++)
                    if ((mask & value & LVIS_SELECTED) != 0)
                        SelectedIndices.Add(i);
                    else
                        SelectedIndices.Remove(i);
        }

        /// <summary>
        /// -1 means no drag is under way; OnMouseDown sets it and OnMouseUp resets it.
        /// </summary>
        int m_MultiSelectStartIndex = -1;
        #endregion

        #region internal class generated by the [LogRow structure] to be used internally
        /// <summary>
        /// Keeps the prebuilt ListViewItem with its padded column strings and row type, so rows are
        /// not rebuilt each time the control asks for one.
        /// </summary>
        public class LogRow
        {
            internal readonly ListViewItem LvItem;
            internal string [] Columns { get; private set; }

            internal LogRowType RowType { get; private set; }

            public LogRow(ListViewItem lvItem, string [] columns, LogRowType rowType = LogRowType.INFORMATION)
            {
                LvItem = lvItem;
                Columns = columns;
                RowType = rowType;
            }
        }
        #endregion

        #region LVITEM

        /// <summary>
        /// Sequential layout keeps the fields in native LVITEM order for the SendMessage call;
        /// SetItemState fills only state and stateMask.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct LVITEM
        {
            public int mask;
            public int iItem;
            public int iSubItem;
            public int state;
            public int stateMask;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;
            public int iIndent;
            public int iGroupId;
            public int cColumns;
            public IntPtr puColumns;
        }
        #endregion
    }
}
