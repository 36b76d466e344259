/*
 * Runs the main window: on Load it creates a Document, attaches a FormModern view and its jtagBus,
 * then initializes the document; if that fails it shows the error and exits. Success sets a flag
 * that gates later steps: Shown applies a saved port, and FormClosed finalizes the document.
 * Event_FormLoaded lets other code wait until Load has finished.
 */
using System;
using System.Windows.Forms;

namespace PSoC_Programmer
{
    [global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public partial class FormMain : Form
    {
        /*
         * Member Variables
         */
        private Document doc;
        public bool fStartedAsCOM;
        private bool fStartedSuccessfully;

        /*
         * Delegates and Events
         */
        public delegate void SetFormLoadedStatus();
        public event SetFormLoadedStatus Event_FormLoaded;

        /*
         * Constructor
         */
        public FormMain()
        {
            InitializeComponent();
        }


        bool SUCCEEDED(int hr)
        {
            // HRESULT convention: zero or positive means success, so 0 passes and -1 fails.
            return hr >= 0;
        }

        /*
         * Public Methods
         */
        public IDocument GetDocument()
        {
            return doc;
        }

        public void SetStartedAsCOM( bool mode )
        {
            fStartedAsCOM = mode;
        }

        /*
         * Private Methods
         */
        private void FormDoc_Load(object sender, EventArgs e)
        {
            doc = new Document();
            // The document gets this form before any view is added or Initialize runs.
            doc.SetMainForm(this);

            FormModern formModern = new FormModern();
            doc.AddView(formModern);
            doc.CacheJtagBus(formModern.jtagBus);

            string strErrorMsg;
            int hr = doc.Initialize(out strErrorMsg);
            if (!SUCCEEDED(hr))
            {
                MessageBox.Show(strErrorMsg, "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                return;
            }

            // This is set only after Initialize succeeds, so Shown and FormClosed never touch a
            // document that failed to start.
            fStartedSuccessfully = true;

            // Notify waiting parties that FormLoad has elapsed.
            if (Event_FormLoaded != null)
                this.Event_FormLoaded();

            // Check for soft reset
            int iSoftReset;
            bool softResetSetting = ProgrammerLibrary.ProgrammerSettings.GetEnableSoftReset(out iSoftReset);
            // Soft reset is turned off when the setting can't be read or reads 0.
            if (softResetSetting == false || iSoftReset == 0)
                doc.actSetSoftResetEnabled(false);
        }

        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (fStartedSuccessfully)
                doc.Finalize();
        }

        private void FormMain_Shown(object sender, EventArgs e)
        {
            if (!fStartedSuccessfully)
                return;
            // Pending window messages are handled before the settings lookup runs.
            Application.DoEvents();

            // Look for port info on-demand (don't occur at launch time).
            string strPort;
            bool fGotPort = ProgrammerLibrary.ProgrammerSettings.GetPort(out strPort);
            if (fGotPort && ShowInTaskbar) // If successful and we are in standalone mode
            {
                // The port name is cached before it is made the active port.
                doc.CachePortName(strPort);
                doc.actSetActivePort(strPort);
            }
        }
    }
}
