/*
 * A wait dialog that runs one request to the host on a BackgroundWorker and closes itself with the
 * outcome. Load sets the localized texts and then starts the worker. The worker runs the virtual
 * Work and turns any exception into a recorded failure. The completion handler stores whether the
 * work succeeded and closes the form, and FormClosing turns that into OK or Ignore. Subclasses
 * replace Work and WaitText to send another request through the same flow, sharing state through
 * the ICApi object.
 */
namespace TalvoZo
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Sends the 7010 query while it is open. Closes with OK on success and with Ignore on a
    /// failure already recorded in MessageCode and ErrorMessage.
    /// </summary>
    public class frmWaitIC1 : Form
    {
        private const int CP_NOCLOSE_BUTTON = 512;
        protected ICApi m_ICApi;
        private BackgroundWorker m_Worker;
        /// <summary>
        /// Set only in the completion handler; until then FormClosing cancels every close.
        /// </summary>
        private bool IsTaskCompleted;
        /// <summary>
        /// Stays false unless the completion handler finds a plain true result, so a failed or
        /// thrown Work ends as Ignore.
        /// </summary>
        private bool IsTaskSucceeded;
        private IContainer components;

        private TableLayoutPanel tblCYBERIO;
        public Label lblCYBERIO;
        private PictureBox imgCYBERIO;
        public Label lblWait;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel1;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // The exchange must run to the end, so the close button is disabled.
                createParams.ClassStyle = createParams.ClassStyle | CP_NOCLOSE_BUTTON;
                return createParams;
            }
        }

        public frmWaitIC1(ICApi icapi)
        {
            this.m_ICApi = icapi;
            this.IsTaskCompleted = false;
            this.IsTaskSucceeded = false;
            // The handlers are attached here, but the worker starts only in Load.
            this.m_Worker = new BackgroundWorker();
            this.m_Worker.WorkerReportsProgress = false;
            this.m_Worker.DoWork += new DoWorkEventHandler(this.bw_DoWork);
            this.m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bw_RunWorkerCompleted);
            this.InitializeComponent();
        }

        private void frmWaitIC1_Load(object sender, EventArgs e)
        {
            this.lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, this.m_ICApi.Language);
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sProcess, this.m_ICApi.Language);
            this.lblWait.Text = CultureInfo.GetLanMessage(this.WaitText, this.m_ICApi.Language);

            // Started after the labels are set, so the localized text shows during the call.
            this.m_Worker.RunWorkerAsync();
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; every failure is recorded and reported as false.
            try
            {
                e.Result = this.Work();
            }
            catch (Exception ex)
            {
                // The exception is swallowed and the result set to false, so the completion
                // handler sees an ordinary failure and e.Error stays null.
                this.m_ICApi.MessageCode = ICApi.ErrorCode.URERROR_OTHER_FAILURE;
                this.m_ICApi.ErrorMessage = ex.Message;
                e.Result = false;
            }
        }

        /// <summary>
        /// Read in Load before the worker starts; subclasses override it to change the waiting
        /// text.
        /// </summary>
        protected virtual CultureInfo.UI WaitText
        {
            get { return CultureInfo.UI.sWaitValidation; }
        }

        /// <summary>
        /// The 7010 query, after the version and input checks. False when it failed, with the
        /// reason in MessageCode and ErrorMessage.
        /// </summary>
        protected virtual bool Work()
        {
            // Both checks run before any request is built, so a failure here sends nothing to the
            // host.
            if (!this.m_ICApi.ValidateVersion())
            {
                this.m_ICApi.MessageCode = ICApi.ErrorCode.URERROR_OTHER_FAILURE;
                this.m_ICApi.ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_VERSION_ERROR, this.m_ICApi.Language);
                return false;
            }

            string cause = "";
            // Validate fills cause with the reason, which becomes the ErrorMessage shown to the
            // caller.
            if (!this.m_ICApi.Validate(ref cause))
            {
                this.m_ICApi.MessageCode = ICApi.ErrorCode.URERROR_OTHER_INVALID_PARM;
                this.m_ICApi.ErrorMessage = cause;
                return false;
            }

            TVApiSpec apiSpec = this.m_ICApi.apiSpec;
            // bDATA, PCODE and ClientVersion must all be set before GenerateRequest, which builds
            // the request and sets SessionKey.
            apiSpec.bDATA = apiSpec.ConvertReqData(this.m_ICApi.GenTaxData());
            apiSpec.PCODE = CultureInfo.PCODE_ICQRY;
            apiSpec.ClientVersion = this.m_ICApi.Version;
            string req = apiSpec.GenerateRequest();
            // frmQryConfirmIC decrypts the reply with this key.
            this.m_ICApi.QueryKey = apiSpec.SessionKey;
            this.m_ICApi.QueryReqXml = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            this.m_ICApi.QueryReqXml.XmlResolver = null;
            this.m_ICApi.QueryReqXml.LoadXml(req);

            string rep = this.m_ICApi.SendRequest(req);
            // Both a null and an empty reply count as a failed host query.
            if (string.IsNullOrEmpty(rep))
            {
                this.m_ICApi.MessageCode = ICApi.ErrorCode.URERROR_OTHER_INVALID_PARM;
                this.m_ICApi.ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_HOST_QUERY, this.m_ICApi.Language);
                return false;
            }

            // Parsed here so that apiSpec keeps the reply's NKEY, the key of the 7020 request.
            apiSpec.ParseResponse(rep);
            this.m_ICApi.QueryRepXml = new XmlDocument();
            this.m_ICApi.QueryRepXml.XmlResolver = null;
            this.m_ICApi.QueryRepXml.LoadXml(rep);

            return true;
        }

        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.IsTaskCompleted = true;
            // Success needs a boolean true result. If Work returns false, or the result is null or
            // not a bool, the flag stays false.
            this.IsTaskSucceeded = (e.Error == null) && !e.Cancelled && (e.Result is bool) && (bool)e.Result;
            // IsTaskCompleted is set first, so the FormClosing raised by this Close is let
            // through.
            this.Close();
        }

        private void frmWaitIC1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A close before the worker ends is refused, also where the close button style is
            // not honoured.
            if (!this.IsTaskCompleted)
            {
                e.Cancel = true;
                return;
            }

            // Closing a form shown with ShowDialog returns this DialogResult to the caller.
            this.DialogResult = this.IsTaskSucceeded ? DialogResult.OK : DialogResult.Ignore;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager res = new ComponentResourceManager(typeof(frmWaitIC1));
            this.tblCYBERIO = new TableLayoutPanel();
            this.lblCYBERIO = new Label();
            this.imgCYBERIO = new PictureBox();
            this.lblWait = new Label();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.panel1 = new Panel();
            this.tblCYBERIO.SuspendLayout();
            ((ISupportInitialize)(this.imgCYBERIO)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            base.SuspendLayout();

            // 
            // tblCYBERIO
            // 
            this.tblCYBERIO.ColumnCount = 2;
            this.tblCYBERIO.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tblCYBERIO.ColumnStyles.Add(new ColumnStyle());
            this.tblCYBERIO.Controls.Add(this.lblCYBERIO, 1, 0);
            this.tblCYBERIO.Controls.Add(this.imgCYBERIO, 0, 0);
            this.tblCYBERIO.Dock = DockStyle.Bottom;
            this.tblCYBERIO.Location = new Point(10, 81);
            this.tblCYBERIO.Margin = new Padding(10, 3, 10, 3);
            this.tblCYBERIO.Name = "tblCYBERIO";
            this.tblCYBERIO.RowCount = 1;
            this.tblCYBERIO.RowStyles.Add(new RowStyle(SizeType.Absolute, 71f));
            this.tblCYBERIO.Size = new Size(648, 65);
            this.tblCYBERIO.TabIndex = 12;
            // 
            // lblCYBERIO
            // 
            this.lblCYBERIO.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblCYBERIO.AutoSize = true;
            this.lblCYBERIO.Font = new Font("新細明體", 9f, FontStyle.Regular, GraphicsUnit.Point, 136);
            this.lblCYBERIO.ForeColor = SystemColors.ControlDarkDark;
            this.lblCYBERIO.Location = new Point(435, 10);
            this.lblCYBERIO.Margin = new Padding(5, 10, 0, 0);
            this.lblCYBERIO.Name = "lblCYBERIO";
            this.lblCYBERIO.Size = new Size(213, 48);
            this.lblCYBERIO.TabIndex = 8;
            this.lblCYBERIO.Text = "本元件委託範例科技股份有限公司維運\r\n版權所有2008 All Rights Reserved\r\n範例市範例路1號\r\nTEL: 0800-000-000";
            // 
            // imgCYBERIO
            // 
            this.imgCYBERIO.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.imgCYBERIO.Image = ((Image)(res.GetObject("imgCYBERIO.Image")));
            this.imgCYBERIO.Location = new Point(341, 10);
            this.imgCYBERIO.Margin = new Padding(0, 10, 0, 0);
            this.imgCYBERIO.Name = "imgCYBERIO";
            this.imgCYBERIO.Size = new Size(89, 35);
            this.imgCYBERIO.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgCYBERIO.TabIndex = 7;
            this.imgCYBERIO.TabStop = false;
            // 
            // lblWait
            // 
            this.lblWait.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblWait.AutoSize = true;
            this.lblWait.Font = new Font("新細明體", 12f, FontStyle.Regular, GraphicsUnit.Point, 136);
            this.lblWait.ForeColor = Color.DarkOrange;
            this.lblWait.Location = new Point(104, 24);
            this.lblWait.Margin = new Padding(5);
            this.lblWait.Name = "lblWait";
            this.lblWait.Size = new Size(344, 16);
            this.lblWait.TabIndex = 11;
            this.lblWait.Text = "伺服器進行本次繳稅交易金額驗證中，請稍候！";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.tblCYBERIO);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(664, 147);
            this.flowLayoutPanel1.TabIndex = 13;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblWait);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new Point(10, 10);
            this.panel1.Margin = new Padding(10);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(645, 58);
            this.panel1.TabIndex = 13;
            // 
            // frmWaitIC1
            // 
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.ClientSize = new Size(664, 147);
            base.Controls.Add(this.flowLayoutPanel1);
            this.ForeColor = Color.Black;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmWaitIC1";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "交易進行中";
            base.FormClosing += new FormClosingEventHandler(this.frmWaitIC1_FormClosing);
            base.Load += new EventHandler(this.frmWaitIC1_Load);
            this.tblCYBERIO.ResumeLayout(false);
            this.tblCYBERIO.PerformLayout();
            ((ISupportInitialize)(this.imgCYBERIO)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            base.ResumeLayout(false);
        }
    }
}
