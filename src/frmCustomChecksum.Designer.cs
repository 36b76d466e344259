namespace PSoC_Programmer
{
    partial class frmCustomChecksum
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle columnHeadersCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowHeadersCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCustomChecksum));
            this.btnCalculateChecksum = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.erp = new System.Windows.Forms.ErrorProvider(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.dgvAddressRanges = new System.Windows.Forms.DataGridView();
            this.column_StartAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.column_EndAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuItemAddRow = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItemDeleteRow = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItemMoveRowDown = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuItemMoveRowUp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnAddRow = new System.Windows.Forms.ToolStripButton();
            this.btnDeleteRow = new System.Windows.Forms.ToolStripButton();
            this.btnMoveRowUp = new System.Windows.Forms.ToolStripButton();
            this.btnMoveRowDown = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.erp)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAddressRanges)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCalculateChecksum
            // 
            this.btnCalculateChecksum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCalculateChecksum.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCalculateChecksum.Location = new System.Drawing.Point(330, 285);
            this.btnCalculateChecksum.Name = "btnCalculateChecksum";
            this.btnCalculateChecksum.Size = new System.Drawing.Size(123, 23);
            this.btnCalculateChecksum.TabIndex = 2;
            this.btnCalculateChecksum.Text = "Calculate Checksum";
            this.btnCalculateChecksum.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.label5.Location = new System.Drawing.Point(16, 9);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(446, 45);
            this.label5.TabIndex = 0;
            this.label5.Text = "Select address ranges to include in checksum calculation.\r\n\r\nNote: EEPROM and external memories are not supported.";
            // 
            // erp
            // 
            this.erp.ContainerControl = this;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.dgvAddressRanges);
            this.panel1.Controls.Add(this.toolStrip1);
            this.panel1.Location = new System.Drawing.Point(19, 57);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(434, 219);
            this.panel1.TabIndex = 3;
            // 
            // dgvAddressRanges
            // 
            this.dgvAddressRanges.AllowUserToResizeColumns = false;
            this.dgvAddressRanges.AllowUserToResizeRows = false;
            this.dgvAddressRanges.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvAddressRanges.BackgroundColor = System.Drawing.SystemColors.Control;
            this.dgvAddressRanges.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            columnHeadersCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            columnHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvAddressRanges.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            this.dgvAddressRanges.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAddressRanges.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.column_StartAddress,
            this.column_EndAddress});
            this.dgvAddressRanges.ContextMenuStrip = this.contextMenuStrip1;
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvAddressRanges.DefaultCellStyle = defaultCellStyle;
            this.dgvAddressRanges.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvAddressRanges.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvAddressRanges.Location = new System.Drawing.Point(0, 25);
            this.dgvAddressRanges.MultiSelect = false;
            this.dgvAddressRanges.Name = "dgvAddressRanges";
            rowHeadersCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeadersCellStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeadersCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            rowHeadersCellStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeadersCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeadersCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeadersCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvAddressRanges.RowHeadersDefaultCellStyle = rowHeadersCellStyle;
            this.dgvAddressRanges.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgvAddressRanges.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dgvAddressRanges.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAddressRanges.Size = new System.Drawing.Size(434, 194);
            this.dgvAddressRanges.TabIndex = 3;
            // 
            // column_StartAddress
            // 
            this.column_StartAddress.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.column_StartAddress.HeaderText = "Start address";
            this.column_StartAddress.Name = "column_StartAddress";
            this.column_StartAddress.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // column_EndAddress
            // 
            this.column_EndAddress.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.column_EndAddress.HeaderText = "End address";
            this.column_EndAddress.Name = "column_EndAddress";
            this.column_EndAddress.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuItemAddRow,
            this.mnuItemDeleteRow,
            this.mnuItemMoveRowDown,
            this.mnuItemMoveRowUp});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(165, 92);
            // 
            // mnuItemAddRow
            // 
            this.mnuItemAddRow.Image = global::PSoC_Programmer.Properties.Resources.Plus;
            this.mnuItemAddRow.Name = "mnuItemAddRow";
            this.mnuItemAddRow.Size = new System.Drawing.Size(164, 22);
            this.mnuItemAddRow.Text = "Add Row";
            // 
            // mnuItemDeleteRow
            // 
            this.mnuItemDeleteRow.Image = global::PSoC_Programmer.Properties.Resources.Minus;
            this.mnuItemDeleteRow.Name = "mnuItemDeleteRow";
            this.mnuItemDeleteRow.Size = new System.Drawing.Size(164, 22);
            this.mnuItemDeleteRow.Text = "Delete Row";
            // 
            // mnuItemMoveRowDown
            // 
            this.mnuItemMoveRowDown.Image = global::PSoC_Programmer.Properties.Resources.MoveDown;
            this.mnuItemMoveRowDown.Name = "mnuItemMoveRowDown";
            this.mnuItemMoveRowDown.Size = new System.Drawing.Size(164, 22);
            this.mnuItemMoveRowDown.Text = "Move Row Down";
            // 
            // mnuItemMoveRowUp
            // 
            this.mnuItemMoveRowUp.Image = global::PSoC_Programmer.Properties.Resources.MoveUp;
            this.mnuItemMoveRowUp.Name = "mnuItemMoveRowUp";
            this.mnuItemMoveRowUp.Size = new System.Drawing.Size(164, 22);
            this.mnuItemMoveRowUp.Text = "Move Row Up";
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnAddRow,
            this.btnDeleteRow,
            this.btnMoveRowUp,
            this.btnMoveRowDown});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0);
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(434, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnAddRow
            // 
            this.btnAddRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnAddRow.Image = global::PSoC_Programmer.Properties.Resources.Plus;
            this.btnAddRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnAddRow.Name = "btnAddRow";
            this.btnAddRow.Size = new System.Drawing.Size(23, 22);
            this.btnAddRow.Text = "+";
            this.btnAddRow.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnAddRow.ToolTipText = "Add Row";
            // 
            // btnDeleteRow
            // 
            this.btnDeleteRow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnDeleteRow.Image = global::PSoC_Programmer.Properties.Resources.Minus;
            this.btnDeleteRow.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnDeleteRow.Name = "btnDeleteRow";
            this.btnDeleteRow.Size = new System.Drawing.Size(23, 22);
            this.btnDeleteRow.Text = "-";
            this.btnDeleteRow.ToolTipText = "Delete Row";
            // 
            // btnMoveRowUp
            // 
            this.btnMoveRowUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnMoveRowUp.Image = global::PSoC_Programmer.Properties.Resources.MoveUp;
            this.btnMoveRowUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMoveRowUp.Name = "btnMoveRowUp";
            this.btnMoveRowUp.Size = new System.Drawing.Size(23, 22);
            this.btnMoveRowUp.Text = "˄";
            this.btnMoveRowUp.ToolTipText = "Move Row Up";
            // 
            // btnMoveRowDown
            // 
            this.btnMoveRowDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnMoveRowDown.Image = global::PSoC_Programmer.Properties.Resources.MoveDown;
            this.btnMoveRowDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnMoveRowDown.Name = "btnMoveRowDown";
            this.btnMoveRowDown.Size = new System.Drawing.Size(23, 22);
            this.btnMoveRowDown.Text = "˅";
            this.btnMoveRowDown.ToolTipText = "Move Row Down";
            // 
            // frmCustomChecksum
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(474, 317);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.btnCalculateChecksum);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCustomChecksum";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Custom Checksum";
            ((System.ComponentModel.ISupportInitialize)(this.erp)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAddressRanges)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCalculateChecksum;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ErrorProvider erp;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridView dgvAddressRanges;
        private System.Windows.Forms.DataGridViewTextBoxColumn column_StartAddress;
        private System.Windows.Forms.DataGridViewTextBoxColumn column_EndAddress;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnAddRow;
        private System.Windows.Forms.ToolStripButton btnDeleteRow;
        private System.Windows.Forms.ToolStripButton btnMoveRowUp;
        private System.Windows.Forms.ToolStripButton btnMoveRowDown;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuItemAddRow;
        private System.Windows.Forms.ToolStripMenuItem mnuItemDeleteRow;
        private System.Windows.Forms.ToolStripMenuItem mnuItemMoveRowDown;
        private System.Windows.Forms.ToolStripMenuItem mnuItemMoveRowUp;
    }
}
