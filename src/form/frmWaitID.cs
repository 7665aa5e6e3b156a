using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace TalvoZo.form
{
    /// <summary>
    /// call IDApi
    /// </summary>
    public partial class frmWaitID : System.Windows.Forms.Form
    {
        private const int CP_NOCLOSE_BUTTON = 0x200;
        private IDApi idApi;
        private BackgroundWorker m_Worker;
        bool IsTaskCompleted;
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams myCp = base.CreateParams;
                // Adding CP_NOCLOSE_BUTTON to the window class style disables the close button, so
                // the user cannot close the dialog while the payment call runs.
                myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
                return myCp;
            }
        }

        public frmWaitID(IDApi api)
        {
            this.idApi = api;
            IsTaskCompleted = false;
            m_Worker = new BackgroundWorker();
            m_Worker.WorkerReportsProgress = false;
            m_Worker.DoWork += new DoWorkEventHandler(bw_DoWork);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            InitializeComponent();
        }

        private void frmWaitID_Load(object sender, EventArgs e)
        {
            lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, idApi.Language);
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sProcess, idApi.Language);
            // For any other pcode, lblWait keeps its designer text, and DoWork does nothing, so
            // the dialog closes almost at once.
            switch (idApi.pcode)
            {
                case CultureInfo.PCODE_IDQRY:
                    lblWait.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sWaitValidation, idApi.Language);
                    break;
                case CultureInfo.PCODE_IDTXN:
                    lblWait.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sWaitTransaction, idApi.Language);
                    break;
                default:
                    break;
            }

            // The worker starts only after the labels are set, so the user sees the localized text
            // before the call begins.
            m_Worker.RunWorkerAsync();
        }

        // This event handler is where the actual,
        // potentially time-consuming work is done.
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Check for cancel/close.
            if (m_Worker.CancellationPending)
            {
                // Cancellation is checked only here; once Query or Txn starts, it runs to the end.
                e.Cancel = true;
                return;
            }
            switch (idApi.pcode)
            {
                //identity verification
                case CultureInfo.PCODE_IDQRY:
                    // This runs on the worker thread, not the UI thread; any exception thrown here
                    // reaches RunWorkerCompleted as e.Error.
                    idApi.Query();
                    break;
                //pay tax
                case CultureInfo.PCODE_IDTXN:
                    idApi.Txn();
                    break;
                default:
                    break;
            }
        }


        // This event handler deals with the results of the 
        // background operation.
        public void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // First, handle the case where the operation was canceled.
            if (e.Cancelled)
            {
                // The user canceled
                MessageBox.Show("使用者取消進行中的作業");
                return;
            }
            if (e.Error != null)
            {
                MessageBox.Show(idApi.validate(e.Error.Message));
                // Closed with the task still not completed, so the caller sees Cancel.
                this.Close();
                return;
            }

            // Finally, handle the case where the operation succeeded. Only then is the task
            // completed, so closing reports OK.
            IsTaskCompleted = true;
            this.Close();
        }
        private void frmWaitID_FormClosing(object sender, FormClosingEventArgs e)
        {

            // The caller's ShowDialog returns OK only if the worker has finished; an earlier close
            // returns Cancel.
            if (IsTaskCompleted)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }
    }
}
