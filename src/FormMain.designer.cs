using System.Drawing;
using System.Windows.Forms;

namespace PSoC_Programmer
{
    partial class FormMain
    {
        private System.ComponentModel.IContainer components = null;
        
        public OpenFileDialog openFileDialog;
        public SaveFileDialog saveFileDialog;
        public OpenFileDialog openDocsDialog;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.openFileDialog = new OpenFileDialog();
            this.saveFileDialog = new SaveFileDialog();
            this.openDocsDialog = new OpenFileDialog();
            this.SuspendLayout();
    
            //
            // openFileDialog
            //
            this.openFileDialog.Filter = "HEX files (*.hex)|*.hex|All files (*.*)|*.*";
            this.openFileDialog.Title = "Open HEX file";

            //
            // openDocsDialog
            //
            this.openDocsDialog.Filter = "All files (*.*)|*.*";
            this.openDocsDialog.Title = "Open Documentation";
   
            //
            // saveFileDialog
            //
            this.saveFileDialog.Filter = "TXT files (*.txt)|*.txt|All files (*.*)|*.*";
            this.saveFileDialog.Title = "Save Log As...";

            // 
            // FormMain
            // 
            this.ClientSize = new System.Drawing.Size(336, 220);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(0, 120);
            this.Name = "FormMain";
            this.Text = "PSoC Programmer";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Shown += new System.EventHandler(this.FormMain_Shown);
            this.Load += new System.EventHandler(this.FormDoc_Load);

            this.ResumeLayout(false);

        }
    }
}
