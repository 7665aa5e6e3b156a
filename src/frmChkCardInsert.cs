/*
 * Polls a smart-card reader from a UI timer until a card is present and can be connected, then
 * closes with OK; Cancel stops polling and closes with Cancel. Load sets localized text and starts
 * the timer. Each tick advances a looping progress bar, reads the reader state, and tries
 * ConnectCard once a card is present. ConnectCard writes the card handle, protocol and error
 * fields back into the shared ICCardReader. The message label switches between the reinsert prompt
 * and the card-stop text, depending on which check failed.
 */
namespace TalvoZo
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;


    public class frmChkCardInsert : Form
    {
        private ICApi m_ICApi { get; set; }
        /// <summary>
        /// Taken from icapi.m_Reader, so a successful connect fills fields on the same reader
        /// object that the ICApi holds.
        /// </summary>
        private ICCardReader m_Reader { get; set; }
        /// <summary>
        /// The counter is kept apart from progressBar1.Value so it can be checked against Maximum
        /// (20) and reset to Minimum before assignment, because a value above Maximum would make
        /// the Value setter throw.
        /// </summary>
        private ICProgress m_Progress = new ICProgress();

        private const int CP_NOCLOSE_BUTTON = 512;
        private IContainer components;
        private Label lblMessage;
        private ProgressBar progressBar1;
        private Timer timer1;
        private Button btnCancel;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel2;

        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tblCYBERIO;
        public Label lblCYBERIO;
        private PictureBox imgCYBERIO;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // No close button: the dialog ends when a card connects or through Cancel.
                createParams.ClassStyle = createParams.ClassStyle | CP_NOCLOSE_BUTTON;
                return createParams;
            }
        }

        public frmChkCardInsert(ICApi icapi)
        {
            this.m_ICApi = icapi;
            this.m_Reader = icapi.m_Reader;
            this.InitializeComponent();
        }

        private void frmChkCardInsert_Load(object sender, EventArgs e)
        {
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sProcess, this.m_ICApi.Language);
            this.lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, this.m_ICApi.Language);
            this.btnCancel.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCancel, this.m_ICApi.Language);
            this.lblMessage.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_REINSERT, this.m_ICApi.Language);
            // With an Interval of 500, the first check comes about half a second after the dialog
            // loads, and checks repeat at that rate.
            this.timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The bar only shows that the dialog is still polling, so it starts over at the end.
            this.m_Progress.Increment();
            if (this.m_Progress.GetProgress() > this.progressBar1.Maximum)
            {
                this.m_Progress.SetProgress(this.progressBar1.Minimum);
            }
            this.progressBar1.Value = this.m_Progress.GetProgress();

            // A zero timeout with an UNAWARE state returns the reader's present state at once,
            // so the UI thread is never blocked waiting for the card.
            this.m_Reader.InitialReaderState();
            uint result = ICCardReader.SCardGetStatusChange(this.m_Reader.ContextHandle, 0, this.m_Reader.rs, 1);
            // Either the status call failed or no card is present; the prompt stays on reinsert
            // and the next tick checks again.
            if (result != ICCardReader.SCARD_S_SUCCESS ||
                (this.m_Reader.GetEventState() & ICCardReader.SCARD_STATE_PRESENT) == 0)
            {
                this.lblMessage.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_REINSERT, this.m_ICApi.Language);
                return;
            }

            // Zero means connected; the out and ref arguments store the handle, protocol and error
            // details directly in the reader's fields.
            if (this.m_Reader.ConnectCard(this.m_Reader.ContextHandle, this.m_Reader.SelectedReaderName,
                    out this.m_Reader.CardHandle, out this.m_Reader.ActiveProtocol,
                    ref this.m_Reader.uErrCode, ref this.m_Reader.sErrMessage) == 0)
            {
                this.m_Reader.ifCardInserted = true;
                // The timer stops before Close so no further tick runs against a closing form.
                this.timer1.Stop();
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }

            // Usually a card inserted the wrong way round; the next tick tries again.
            this.lblMessage.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_CARD_STOP, this.m_ICApi.Language)
                .Replace("<BR>", "\r\n");
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Stopping the timer first keeps a pending tick from connecting and overwriting the
            // Cancel result with OK; Esc also reaches this handler because btnCancel is the form's
            // CancelButton.
            this.timer1.Stop();
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// components owns timer1, which was created with it as container, so disposing components
        /// also disposes the timer.
        /// </summary>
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
            this.components = new Container();
            ComponentResourceManager res = new ComponentResourceManager(typeof(frmChkCardInsert));
            this.lblMessage = new Label();
            this.progressBar1 = new ProgressBar();
            this.timer1 = new Timer(this.components);
            this.btnCancel = new Button();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel2 = new Panel();
            this.tblCYBERIO = new TableLayoutPanel();
            this.lblCYBERIO = new Label();
            this.imgCYBERIO = new PictureBox();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tblCYBERIO.SuspendLayout();
            ((ISupportInitialize)(this.imgCYBERIO)).BeginInit();
            base.SuspendLayout();

            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new Font("新細明體", 12f, FontStyle.Bold, GraphicsUnit.Point, 136);
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(15, 22);
            this.lblMessage.Margin = new Padding(15, 10, 15, 0);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(439, 16);
            this.lblMessage.TabIndex = 0;
            this.lblMessage.Text = "為加強網路交易安全，請重新插入晶片金融卡！";
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar1.Location = new Point(15, 66);
            this.progressBar1.Margin = new Padding(15, 5, 15, 5);
            this.progressBar1.Maximum = 20;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(439, 23);
            this.progressBar1.Step = 1;
            this.progressBar1.TabIndex = 1;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(15, 10);
            this.btnCancel.Margin = new Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new Padding(5);
            this.btnCancel.Size = new Size(94, 36);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.tableLayoutPanel1);
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.tblCYBERIO);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(480, 242);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Controls.Add(this.lblMessage, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.progressBar1, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(5, 5);
            this.tableLayoutPanel1.Margin = new Padding(5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 60f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 40f));
            this.tableLayoutPanel1.Size = new Size(469, 100);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(10, 113);
            this.panel2.Margin = new Padding(10, 3, 10, 3);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(5);
            this.panel2.Size = new Size(458, 55);
            this.panel2.TabIndex = 1;
            // 
            // tblCYBERIO
            // 
            this.tblCYBERIO.ColumnCount = 2;
            this.tblCYBERIO.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tblCYBERIO.ColumnStyles.Add(new ColumnStyle());
            this.tblCYBERIO.Controls.Add(this.lblCYBERIO, 1, 0);
            this.tblCYBERIO.Controls.Add(this.imgCYBERIO, 0, 0);
            this.tblCYBERIO.Dock = DockStyle.Bottom;
            this.tblCYBERIO.Location = new Point(10, 174);
            this.tblCYBERIO.Margin = new Padding(10, 3, 10, 3);
            this.tblCYBERIO.Name = "tblCYBERIO";
            this.tblCYBERIO.RowCount = 1;
            this.tblCYBERIO.RowStyles.Add(new RowStyle(SizeType.Absolute, 60f));
            this.tblCYBERIO.Size = new Size(458, 65);
            this.tblCYBERIO.TabIndex = 13;
            // 
            // lblCYBERIO
            // 
            this.lblCYBERIO.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.lblCYBERIO.AutoSize = true;
            this.lblCYBERIO.Font = new Font("新細明體", 9f, FontStyle.Regular, GraphicsUnit.Point, 136);
            this.lblCYBERIO.ForeColor = SystemColors.ControlDarkDark;
            this.lblCYBERIO.Location = new Point(245, 10);
            this.lblCYBERIO.Margin = new Padding(5, 10, 0, 0);
            this.lblCYBERIO.Name = "lblCYBERIO";
            this.lblCYBERIO.Size = new Size(213, 48);
            this.lblCYBERIO.TabIndex = 8;
            this.lblCYBERIO.Text = "本元件委託範例資訊公司維運\r\n版權所有2008 Example Co. All Rights Reserved\r\n範例市範例路1號\r\nTEL: 0800-000-000";
            // 
            // imgCYBERIO
            // 
            this.imgCYBERIO.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.imgCYBERIO.Image = ((Image)(res.GetObject("imgCYBERIO.Image")));
            this.imgCYBERIO.Location = new Point(151, 10);
            this.imgCYBERIO.Margin = new Padding(0, 10, 0, 0);
            this.imgCYBERIO.Name = "imgCYBERIO";
            this.imgCYBERIO.Size = new Size(89, 35);
            this.imgCYBERIO.SizeMode = PictureBoxSizeMode.AutoSize;
            this.imgCYBERIO.TabIndex = 7;
            this.imgCYBERIO.TabStop = false;
            // 
            // frmChkCardInsert
            // 
            base.AutoScaleDimensions = new SizeF(9f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(480, 242);
            base.Controls.Add(this.flowLayoutPanel1);
            this.Font = new Font("新細明體", 12f, FontStyle.Regular, GraphicsUnit.Point, 136);
            this.ForeColor = Color.Black;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Margin = new Padding(4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmChkCardInsert";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "交易進行中";
            base.Load += new EventHandler(this.frmChkCardInsert_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tblCYBERIO.ResumeLayout(false);
            this.tblCYBERIO.PerformLayout();
            ((ISupportInitialize)(this.imgCYBERIO)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
