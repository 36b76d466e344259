using System;
using System.Globalization;
using System.Windows.Forms;

namespace PSoC_Programmer
{
    /// <summary>
    /// Dialog window for custom checksum calculation configuration.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class frmCustomChecksum : Form
    {
        #region Private constants

        /// <summary>
        /// Column index for start address of range
        /// </summary>
        private const int ColumnIndexStartAddress = 0;

        /// <summary>
        /// Column index for end address of range
        /// </summary>
        private const int ColumnIndexEndAddress = 1;

        /// <summary>
        /// Columns count
        /// </summary>
        private const int ColumnsCount = 2;

        /// <summary>
        /// Maximum rows count
        /// </summary>
        private const int MaxRowsCount = 50;

        /// <summary>
        /// Minimum value for address range bounds
        /// </summary>
        private const uint MinAddress = 0x00000000;

        /// <summary>
        /// Maximum value for address range bounds
        /// </summary>
        private const uint MaxAddress = 0xFFFFFFFF;

        /// <summary>
        /// Maximum allowed size of address range 
        /// </summary>
        private const uint MaxRangeSize = 2097152; // 2 MB

        /// <summary>
        /// Default checksum mask value
        /// </summary>
        private const uint DefaultChecksumMask = 0x0000FFFF;

        /// <summary>
        /// Format string for address value
        /// </summary>
        private const string AddressHexFormatFull = "0x{0:X8}";

        #endregion

        #region Private instance fields

        /// <summary>
        /// Flag of inclusion of selected address ranges in checksum calculation,
        /// or exclusion of these regions from checksum calculation
        /// </summary>
        private bool m_IsIncludeRanges = true; // true - include data between ranges in checksum calculation
                                               // false - exclude data between ranges from checksum calculation

        /// <summary>
        /// Chekcsum mask value
        /// </summary>
        private uint m_ChecksumMask = DefaultChecksumMask;

        #endregion

        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        public frmCustomChecksum()
        {
            InitializeComponent();

            // Set up style for columns 0 and 1 - a hexadecimal address
            DataGridViewCellStyle addressHexStyle = new DataGridViewCellStyle(dgvAddressRanges.DefaultCellStyle);
            // This X8 format applies only to non-string cell values. Addresses are stored as
            // already-formatted strings, so it does not change them.
            addressHexStyle.Format = "X8";
            dgvAddressRanges.DefaultCellStyle = addressHexStyle;

            // Subscribe to events
            dgvAddressRanges.CellParsing += DgvAddressRangesOnCellParsing;
            dgvAddressRanges.CellEndEdit += DgvAddressRangesOnCellEndEdit;
            dgvAddressRanges.SelectionChanged += DgvAddressRangesOnSelectionChanged;
            dgvAddressRanges.MouseDown += DgvAddressRangesOnMouseDown;
            btnAddRow.Click += BtnAddRowOnClick;
            btnDeleteRow.Click += BtnDeleteRowOnClick;
            btnMoveRowUp.Click += BtnMoveRowUpOnClick;
            btnMoveRowDown.Click += BtnMoveRowDownOnClick;
            mnuItemAddRow.Click += BtnAddRowOnClick;
            mnuItemDeleteRow.Click += BtnDeleteRowOnClick;
            mnuItemMoveRowUp.Click += BtnMoveRowUpOnClick;
            mnuItemMoveRowDown.Click += BtnMoveRowDownOnClick;
            erp.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            Shown += FormOnShown;
        }

        /// <summary>
        /// Return inclusion variant
        /// </summary>
        /// <returns>true - flag of inclusion of selected address ranges in checksum calculation,
        /// or false - exclusion of these regions from checksum calculation</returns>
        public bool GetIsIncludeRanges()
        {
            return m_IsIncludeRanges;
        }

        /// <summary>
        /// Set up inclusion variant
        /// </summary>
        /// <param name="value">flag of inclusion of selected address ranges in checksum calculation,
        /// or exclusion of these regions from checksum calculation</param>
        public void SetIsIncludeRanges(bool value)
        {
            m_IsIncludeRanges = value;
        }

        /// <summary>
        /// Returns chosen checksum mask value
        /// </summary>
        /// <returns>chosen checksum mask value</returns>
        public uint GetChecksumMask()
        {
            return m_ChecksumMask;
        }

        /// <summary>
        /// Sets up checksum mask value
        /// </summary>
        /// <param name="mask">checksum mask value to set up</param>
        public void SetChecksumMask(uint mask)
        {
            m_ChecksumMask = mask;
        }

        /// <summary>
        /// Returns list of address ranges parsed from rows of the dialog window list
        /// </summary>
        public System.Collections.Generic.List<uint[]> GetAddressRanges()
        {
            // Parse address values
            bool allRowsEmpty = true;
            System.Collections.Generic.List<uint[]> addressRanges = new System.Collections.Generic.List<uint[]>(dgvAddressRanges.RowCount);
            for (int rowIndex = 0; rowIndex < dgvAddressRanges.RowCount; rowIndex++)
            {
                uint startAddress, endAddress;
                if (ParseRowAddressRange(rowIndex, out startAddress, out endAddress))
                {
                    // Add cell values
                    addressRanges.Add(new uint[] { startAddress, endAddress });
                    // Set flag of non-emty row
                    allRowsEmpty = false;
                }
            }
            // Returns null rather than an empty list when no row yields a valid range, so callers
            // must test for null.
            if (allRowsEmpty)
                addressRanges = null;
            return addressRanges;
        }

        /// <summary>
        /// Sets up address ranges list in the dialog window
        /// </summary>
        /// <param name="addressRanges">address ranges to set up</param>
        /// <returns>false - addressRanges is null, true - operation completed successfully</returns>
        public bool SetAddressRanges(System.Collections.Generic.List<uint[]> addressRanges)
        {
            // The grid is cleared first, so a null argument leaves the dialog with no ranges.
            dgvAddressRanges.Rows.Clear();
            if (addressRanges == null)
                return false;
            // Parse address values
            foreach (uint[] range in addressRanges)
            {
                if (range != null && range.Length >= 2)
                    dgvAddressRanges.Rows.Add(new object[] { ConvertIntToHexString(range[0]), ConvertIntToHexString(range[1]) });
            }
            // Rows with a null or too-short array are skipped, so this returns false if nothing
            // was added even though the list was not null.
            return dgvAddressRanges.RowCount > 0;
        }

        /// <summary>
        /// Sets up address ranges list in the dialog window
        /// </summary>
        /// <param name="startAddress">start address of region to checksum calculation</param>
        /// <param name="endAddress">end addres of region to checksum calculation</param>
        /// <param name="rangeSize">size of arrea of each address range</param>
        /// <returns>false - invalid range to set up, true - operation completed successfully</returns>
        public bool SetAddressRanges(uint startAddress, uint endAddress, ulong rangeSize = 0)
        {
            System.Collections.Generic.List<uint[]> addressRanges = null;
            // The span is inclusive, so 0x0000 to 0x03FF gives 1024 bytes. The subtraction is done
            // in uint, so 0x00000000 to 0xFFFFFFFF wraps to 0 here.
            ulong addressRange = endAddress - startAddress + 1;
            // Guards against a reversed or one-address span and against a step wider than the
            // whole span; on failure the list stays null, so the grid is cleared and false is
            // returned.
            if (startAddress != endAddress && endAddress > startAddress && (rangeSize <= 0 || addressRange >= rangeSize))
            {
                if (rangeSize <= 0)
                    rangeSize = (addressRange >= 1024) ? (endAddress - startAddress + 1) / 8 : addressRange;
                addressRanges = new System.Collections.Generic.List<uint[]>();
                uint currentStartAddress = startAddress;
                // The step is at most the span, which fits in uint, so this cast does not truncate
                // for spans that passed the guard.
                uint delta = (uint)(rangeSize - 1);
                uint currentEndAddress;
                do
                {
                    // The last chunk is clamped to endAddress when a full step would pass it.
                    // Example: 0x0000 to 0x0FFF with step 0x600 gives 0x0000-0x05FF and
                    // 0x0600-0x0BFF, then a clamped 0x0C00-0x0FFF.
                    currentEndAddress = ((ulong)currentStartAddress + delta <= endAddress || currentStartAddress >= endAddress)
                        ? currentStartAddress + delta : endAddress;
                    addressRanges.Add(new uint[] { currentStartAddress, currentEndAddress });
                    // This can wrap past 0xFFFFFFFF when the span ends near the top of the address
                    // space.
                    currentStartAddress += (uint)rangeSize;
                }
                while (currentEndAddress < endAddress);
            }
            return SetAddressRanges(addressRanges);
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Parse address values in cells of row with specified index. Check address bounds, format, semantics.
        /// </summary>
        /// <param name="rowIndex">index of row to parse</param>
        /// <param name="startAddress">parsed start address</param>
        /// <param name="endAddress">parsed end address</param>
        /// <returns>false - any error detected, true - best operation completed</returns>
        private bool ParseRowAddressRange(int rowIndex, out uint startAddress, out uint endAddress)
        {
            endAddress = 0;
            // Each later check runs only while the earlier ones have passed.
            bool isParsed = ParseCellAddress(rowIndex, ColumnIndexStartAddress, out startAddress);
            if (isParsed)
                isParsed = ParseCellAddress(rowIndex, ColumnIndexEndAddress, out endAddress);
            if (isParsed)
                isParsed = endAddress > startAddress;
            return isParsed;
        }

        /// <summary>
        /// Parse address value in cell with specified row index and column index. Check address bounds, format, semantics.
        /// </summary>
        /// <param name="rowIndex">index of row to parse</param>
        /// <param name="columnIndex">index of column to parse</param>
        /// <param name="address">parsed address</param>
        /// <returns>false - any error detected, true - best operation completed</returns>
        private bool ParseCellAddress(int rowIndex, int columnIndex, out uint address)
        {
            address = 0;
            bool isParsed = false;
            if (dgvAddressRanges.RowCount > rowIndex && dgvAddressRanges.ColumnCount > columnIndex)
            {
                DataGridViewCell cell = dgvAddressRanges.Rows[rowIndex].Cells[columnIndex];
                // An empty or non-hex cell leaves the output address at 0 and returns false.
                if (cell != null && cell.Value != null && ConvertHexStringToInt(cell.Value.ToString(), out address)
                    && address >= MinAddress && address <= MaxAddress)
                {
                    isParsed = true;
                }
            }
            return isParsed;
        }

        /// <summary>
        /// Convert hexadecimal string to integer value
        /// </summary>
        /// <param name="strValue">value in string format, in hexadecimal radix</param>
        /// <param name="intValue">return converted value to integer format</param>
        /// <returns>true - success converting, false - parse error has occurred</returns>
        private bool ConvertHexStringToInt(string strValue, out uint intValue)
        {
            intValue = 0;
            bool isConverted = false;
            try
            {
                // An optional "0x" prefix is stripped because NumberStyles.HexNumber does not
                // accept it.
                if (strValue.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
                    strValue = strValue.Substring(2);
                // HexNumber allows surrounding whitespace but no sign. Values longer than 8 hex
                // digits fail as overflow rather than being truncated.
                if (uint.TryParse(strValue, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out intValue))
                    isConverted = true;
            }
            catch (Exception)
            {
            }
            // Returns true on success. The catch covers a null strValue, for which StartsWith
            // throws.
            return isConverted;
        }

        /// <summary>
        /// Convert int value to hexadecimal string.
        /// </summary>
        /// <param name="intValue">value to convert to string with hexadecimal format</param>
        /// <returns>hexadecimal string representation of a value</returns>
        private string ConvertIntToHexString(object intValue)
        {
            // The argument is boxed as object. A uint formats as eight upper-case hex digits, for
            // example 0x00000400.
            string result = string.Format(AddressHexFormatFull, intValue);
            return result;
        }

        /// <summary>
        /// Validate dialog window address ranges
        /// </summary>
        private void ValidateErrors()
        {
            // This flag is true while every row is valid. It is cleared by any bad cell, reversed
            // range or overlap, and at the end it enables the Calculate button.
            bool isValid = true;
            System.Collections.Generic.List<uint[]> addresses = new System.Collections.Generic.List<uint[]>();
            foreach (DataGridViewRow row in dgvAddressRanges.Rows)
            {
                if (row != null && !row.IsNewRow)
                {
                    string error;

                    DataGridViewCell cellStartAddress = row.Cells[ColumnIndexStartAddress];
                    uint startAddress;
                    // EditedFormattedValue is read so that the text still being typed in the cell
                    // is checked, not only the committed value.
                    bool isCorrectAddress = ValidateAddressString(cellStartAddress, out startAddress, out error);
                    // A start address must be a multiple of 4. For example, 0x1004 passes and
                    // 0x1002 fails.
                    if (isCorrectAddress && startAddress % 4 != 0)
                    {
                        error = "Value must point to the first byte in a word-aligned address (must end with ‘0’, ‘4’, ‘8’ or ‘C’)!";
                        isCorrectAddress = false;
                    }
                    cellStartAddress.ErrorText = error;

                    DataGridViewCell cellEndAddress = row.Cells[ColumnIndexEndAddress];
                    uint endAddress;
                    bool isCorrectEndAddress = ValidateAddressString(cellEndAddress, out endAddress, out error);
                    // An end address must be the last byte of a word, so end+1 must be a multiple
                    // of 4. For example, 0x1003 passes. With 0xFFFFFFFF, end+1 wraps to 0, which
                    // also passes.
                    if (isCorrectEndAddress && (endAddress + 1) % 4 != 0)
                    {
                        error = "Value must point to the last byte in a word-aligned address (must end with ‘3’, ‘7’, ‘B’ or ‘F’)!";
                        isCorrectEndAddress = false;
                    }
                    cellEndAddress.ErrorText = error;

                    isValid &= isCorrectAddress && isCorrectEndAddress;

                    if (isCorrectAddress && isCorrectEndAddress)
                    {
                        // A row-level error is set only when both cells parsed; otherwise the cell
                        // errors carry the message.
                        if (endAddress <= startAddress)
                        {
                            isValid = false;
                            row.ErrorText = "End address must be greater than start address!";
                        }
                        else
                        {
                            // Check overlapping
                            bool isOverlapping = false;
                            foreach (uint[] addressRange in addresses)
                            {
                                if (addressRange != null && addressRange.Length >= 2 &&
                                    startAddress <= addressRange[1] && endAddress >= addressRange[0])
                                {
                                    isOverlapping = true;
                                }
                            }
                            if (isOverlapping)
                            {
                                isValid = false;
                                row.ErrorText = "Current address range overlaps with one of previous range!";
                            }
                            else
                                row.ErrorText = string.Empty;
                        }
                        // Reversed ranges are also added, so later rows are still compared against
                        // them.
                        addresses.Add(new uint[] { startAddress, endAddress });
                    }
                }
                else if (row != null && dgvAddressRanges.RowCount == 1)
                    isValid = false; // a range with empty start and end address
            }

            btnCalculateChecksum.Enabled = isValid;
            if (isValid)
            {
                erp.SetError(btnCalculateChecksum, string.Empty);
                btnCalculateChecksum.Enabled = true;
            }
            else
            {
                erp.SetError(btnCalculateChecksum, "Errors detected in address ranges! Please fix to proceed.");
                btnCalculateChecksum.Enabled = false;
            }
        }

        /// <summary>
        /// Validate dialog window toolbar buttons
        /// </summary>
        private void ValidateButtons()
        {
            // RowCount includes the new-row placeholder while AllowUserToAddRows is on, so the
            // real-row limit is effectively one below MaxRowsCount.
            btnAddRow.Enabled = mnuItemAddRow.Enabled = dgvAddressRanges.AllowUserToAddRows = (dgvAddressRanges.RowCount < MaxRowsCount);
            btnDeleteRow.Enabled = mnuItemDeleteRow.Enabled = (dgvAddressRanges.SelectedRows.Count > 0 && !dgvAddressRanges.SelectedRows[0].IsNewRow);
            btnMoveRowUp.Enabled = mnuItemMoveRowUp.Enabled = (dgvAddressRanges.SelectedRows.Count > 0 && !dgvAddressRanges.SelectedRows[0].IsNewRow && dgvAddressRanges.SelectedRows[0].Index > 0);
            // The subtraction of 2 keeps the last real row from moving below the new-row
            // placeholder, which is always last.
            btnMoveRowDown.Enabled = mnuItemMoveRowDown.Enabled = (dgvAddressRanges.SelectedRows.Count > 0 && !dgvAddressRanges.SelectedRows[0].IsNewRow && dgvAddressRanges.SelectedRows[0].Index < dgvAddressRanges.RowCount - 2);
        }

        /// <summary>
        /// Validate address string - check bounds, format, semantics
        /// </summary>
        /// <param name="cell">Cell to validate</param>
        /// <param name="value">Return parsed value</param>
        /// <param name="error">Output error message string</param>
        /// <returns>True - address is valid, false - error or invalid parameter detected</returns>
        private bool ValidateAddressString(DataGridViewCell cell, out uint value, out string error)
        {
            bool isCorrectAddress = false;
            value = 0;
            error = string.Empty;
            if (cell != null && cell.EditedFormattedValue != null && !string.IsNullOrEmpty(cell.EditedFormattedValue.ToString().Trim()))
            {
                if (ConvertHexStringToInt(cell.EditedFormattedValue.ToString(), out value))
                {
                    if (value >= MinAddress && value <= MaxAddress)
                        isCorrectAddress = true;
                    else
                    {
                        error = string.Format("Value cannot exceed address range 0x{0:X8} to 0x{1:X8}!", MinAddress, MaxAddress);
                    }
                }
                else
                {
                    error = string.Format("Error parsing address! Please enter hexadecimal value in range 0x{0:X8} to 0x{1:X8}",
                        MinAddress, MaxAddress);
                }
            }
            else
                error = "Address cannot be empty!";
            return isCorrectAddress;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler for custom checksum dialog window shown event
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">Contains event data</param>
        private void FormOnShown(object sender, EventArgs e)
        {
            ValidateErrors();
            ValidateButtons();
        }

        /// <summary>
        /// Event handler for cells value parsing event.
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">Contains event data</param>
        private void DgvAddressRangesOnCellParsing(object sender, DataGridViewCellParsingEventArgs e)
        {
            if (e != null)
            {
                if (e.ColumnIndex == ColumnIndexStartAddress || e.ColumnIndex == ColumnIndexEndAddress)
                {
                    DataGridViewCell cell = dgvAddressRanges.Rows[e.RowIndex].Cells[e.ColumnIndex];
                    // Parse address
                    uint address;
                    string error;
                    // Only valid input is normalised to the 0x%08X form. Invalid text is left to
                    // default parsing, and ValidateErrors reports it after the edit ends.
                    if (ValidateAddressString(cell, out address, out error))
                    {
                        string addressValue = ConvertIntToHexString(address);
                        e.Value = addressValue; // convert a parsed value to system hexadecimal format
                        // ParsingApplied stops the grid from applying its own parsing to the value
                        // that was already set.
                        e.ParsingApplied = true;
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for cell after-edit event
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">Contains event data</param>
        private void DgvAddressRangesOnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == ColumnIndexStartAddress || e.ColumnIndex == ColumnIndexEndAddress)
                ValidateErrors();
        }

        /// <summary>
        /// Event handler for selectoin of cells in table
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">Contains event data</param>
        private void DgvAddressRangesOnSelectionChanged(object sender, EventArgs e)
        {
            ValidateButtons();
        }

        /// <summary>
        /// Event handler for right-mouse click on rows
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">Data for mouse down event</param>
        private void DgvAddressRangesOnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                DataGridView.HitTestInfo hit = dgvAddressRanges.HitTest(e.X, e.Y);
                // Selecting the row under the cursor before the context menu opens makes the menu
                // items act on that row. Clicking outside any row leaves nothing selected.
                dgvAddressRanges.ClearSelection();
                if (hit.RowIndex >= 0)
                    dgvAddressRanges.Rows[hit.RowIndex].Selected = true;
            }
        }

        /// <summary>
        /// Event handler for add-row-button click
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">Data for button click event</param>
        private void BtnAddRowOnClick(object sender, EventArgs e)
        {
            // This re-checks the limit because the context-menu item could be invoked regardless
            // of toolbar state.
            if (dgvAddressRanges.RowCount < MaxRowsCount)
            {
                // Add new row
                int newRowIndex = dgvAddressRanges.Rows.Add(new object[] { "", "" });
                dgvAddressRanges.Rows[newRowIndex].Selected = true;
                dgvAddressRanges.CurrentCell = dgvAddressRanges.Rows[newRowIndex].Cells[0];

                ValidateErrors();
            }
            ValidateButtons();
        }

        /// <summary>
        /// Event handler for delete-row-button click
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="e">Data for button click event</param>
        private void BtnDeleteRowOnClick(object sender, EventArgs e)
        {
            if (dgvAddressRanges.SelectedRows.Count > 0)
            {
                int rowCount = dgvAddressRanges.RowCount;
                // MultiSelect is off in the designer, so at most one row is removed here. The
                // new-row placeholder cannot be removed and is skipped.
                foreach (DataGridViewRow row in dgvAddressRanges.SelectedRows)
                {
                    if (!row.IsNewRow)
                        dgvAddressRanges.Rows.Remove(row);
                }
                // Validation runs again only if something was actually removed.
                if (dgvAddressRanges.RowCount != rowCount)
                {
                    ValidateErrors();
                    ValidateButtons();
                }
            }
        }

        /// <summary>
        /// Event handler for move-row-up-button click
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="eventArgs">Data for button click event</param>
        private void BtnMoveRowUpOnClick(object sender, EventArgs eventArgs)
        {
            if (dgvAddressRanges.SelectedRows.Count > 0)
            {
                DataGridViewRow row = dgvAddressRanges.SelectedRows[0];
                int oldRowIndex = row.Index;
                if (oldRowIndex >= 1)
                {
                    int rowNewIndex = oldRowIndex - 1;

                    // The row is removed and then inserted again because the grid has no move
                    // operation. Order matters for validation, since overlap is reported on the
                    // later row.
                    dgvAddressRanges.Rows.Remove(row);
                    dgvAddressRanges.Rows.Insert(rowNewIndex, row);

                    dgvAddressRanges.ClearSelection();
                    row.Selected = true;
                    dgvAddressRanges.CurrentCell = row.Cells[0];

                    ValidateErrors();
                    ValidateButtons();
                }
            }
        }

        /// <summary>
        /// Event handler for move-row-down-button click
        /// </summary>
        /// <param name="sender">source of event</param>
        /// <param name="eventArgs">Data for button click event</param>
        private void BtnMoveRowDownOnClick(object sender, EventArgs eventArgs)
        {
            if (dgvAddressRanges.SelectedRows.Count > 0)
            {
                DataGridViewRow row = dgvAddressRanges.SelectedRows[0];
                int oldRowIndex = row.Index;
                // Uses the same bound as ValidateButtons, so a row never swaps with the new-row
                // placeholder.
                if (oldRowIndex < dgvAddressRanges.RowCount - 2)
                {
                    int rowNewIndex = oldRowIndex + 1;

                    dgvAddressRanges.Rows.Remove(row);
                    dgvAddressRanges.Rows.Insert(rowNewIndex, row);

                    dgvAddressRanges.ClearSelection();
                    row.Selected = true;
                    dgvAddressRanges.CurrentCell = row.Cells[0];

                    ValidateErrors();
                    ValidateButtons();
                }
            }
        }

        #endregion
    }
}
