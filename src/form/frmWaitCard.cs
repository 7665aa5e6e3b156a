/*
 * Shows a wait dialog while a card payment call runs on a background thread, then turns the
 * outcome into the form's DialogResult. Load puts localized text on the labels and starts the
 * worker, and DoWork calls CardTxn away from the UI thread. RunWorkerCompleted runs back on the UI
 * thread, because the worker was started from Load. It records whether the call finished without
 * throwing, shows any error and closes the form. FormClosing then maps that flag to OK or Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalvoZo.form
{
    /// <summary>
    /// call CardApi
    /// </summary>
    public class frmWaitCard : System.Windows.Forms.Form
    {
        private const int CP_NOCLOSE_BUTTON = 0x200;
        /// <summary>
        /// Supplies the display language and performs the transaction; both the UI thread and the
        /// worker thread use it.
        /// </summary>
        private CardApi cardApi;
        private BackgroundWorker m_Worker;
        /// <summary>
        /// False from construction until the worker finishes without an exception; FormClosing
        /// reads it to choose the result.
        /// </summary>
        bool IsTaskCompleted;
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams myCp = base.CreateParams;
                // CS_NOCLOSE disables the close button, so the user cannot close the dialog while
                // the payment call runs.
                myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
                return myCp;
            }
        }

        /// <summary>
        /// The worker's handlers are attached before the designer code runs, so they are in place
        /// before Load can start the worker.
        /// </summary>
        public frmWaitCard(CardApi api)
        {
            this.cardApi = api;
            IsTaskCompleted = false;
            m_Worker = new BackgroundWorker();
            m_Worker.WorkerReportsProgress = false;
            m_Worker.DoWork += new DoWorkEventHandler(bw_DoWork);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
            InitializeComponent();
        }

        private void frmWaitCard_Load(object sender, EventArgs e)
        {
            lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, cardApi.Language);
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sProcess, cardApi.Language);
            lblWait.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sWaitTransaction, cardApi.Language);

            // Started only after the labels are set, so the localized text shows before the call.
            m_Worker.RunWorkerAsync();
        }

        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread; CardTxn reports its outcome through fields on cardApi,
            // and any exception reaches RunWorkerCompleted as e.Error.
            cardApi.CardTxn();
        }

        public void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Set before closing, so FormClosing reports OK, unless the call threw.
            IsTaskCompleted = e.Error == null;
            if (e.Error != null)
            {
                // The exception text goes through cardApi.validate before it is shown, and the
                // message box blocks, so the form closes only after the user dismisses it.
                MessageBox.Show(cardApi.validate(e.Error.Message));
            }

            // Closed on error too: the dialog has no close button, so it would otherwise stay open.
            this.Close();
        }

        /// <summary>
        /// Any close that happens before a successful completion yields Cancel.
        /// </summary>
        private void frmWaitCard_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (IsTaskCompleted)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWaitCard));
            this.tblCYBERIO = new System.Windows.Forms.TableLayoutPanel();
            this.lblCYBERIO = new System.Windows.Forms.Label();
            this.imgCYBERIO = new System.Windows.Forms.PictureBox();
            this.lblWait = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tblCYBERIO.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCYBERIO)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tblCYBERIO
            // 
            this.tblCYBERIO.ColumnCount = 2;
            this.tblCYBERIO.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblCYBERIO.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblCYBERIO.Controls.Add(this.lblCYBERIO, 1, 0);
            this.tblCYBERIO.Controls.Add(this.imgCYBERIO, 0, 0);
            this.tblCYBERIO.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblCYBERIO.Location = new System.Drawing.Point(10, 81);
            this.tblCYBERIO.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.tblCYBERIO.Name = "tblCYBERIO";
            this.tblCYBERIO.RowCount = 1;
            this.tblCYBERIO.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 71F));
            this.tblCYBERIO.Size = new System.Drawing.Size(648, 65);
            this.tblCYBERIO.TabIndex = 12;
            // 
            // lblCYBERIO
            // 
            this.lblCYBERIO.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCYBERIO.AutoSize = true;
            this.lblCYBERIO.Font = new System.Drawing.Font("新細明體", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblCYBERIO.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblCYBERIO.Location = new System.Drawing.Point(435, 10);
            this.lblCYBERIO.Margin = new System.Windows.Forms.Padding(5, 10, 0, 0);
            this.lblCYBERIO.Name = "lblCYBERIO";
            this.lblCYBERIO.Size = new System.Drawing.Size(213, 48);
            this.lblCYBERIO.TabIndex = 8;
            this.lblCYBERIO.Text = "本元件委託範例科技股份有限公司維運\r\n版權所有2008 All Rights Reserved\r\n範例市範例路1號\r\nTEL: 0800-000-000";
            // 
            // imgCYBERIO
            // 
            this.imgCYBERIO.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.imgCYBERIO.Image = ((System.Drawing.Image)(resources.GetObject("imgCYBERIO.Image")));
            this.imgCYBERIO.Location = new System.Drawing.Point(341, 10);
            this.imgCYBERIO.Margin = new System.Windows.Forms.Padding(0, 10, 0, 0);
            this.imgCYBERIO.Name = "imgCYBERIO";
            this.imgCYBERIO.Size = new System.Drawing.Size(89, 35);
            this.imgCYBERIO.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.imgCYBERIO.TabIndex = 7;
            this.imgCYBERIO.TabStop = false;
            // 
            // lblWait
            // 
            this.lblWait.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblWait.AutoSize = true;
            this.lblWait.Font = new System.Drawing.Font("新細明體", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(136)));
            this.lblWait.ForeColor = System.Drawing.Color.DarkOrange;
            this.lblWait.Location = new System.Drawing.Point(104, 24);
            this.lblWait.Margin = new System.Windows.Forms.Padding(5);
            this.lblWait.Name = "lblWait";
            this.lblWait.Size = new System.Drawing.Size(344, 16);
            this.lblWait.TabIndex = 11;
            this.lblWait.Text = "繳稅交易正在進行中，請稍候！";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.tblCYBERIO);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(664, 147);
            this.flowLayoutPanel1.TabIndex = 13;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblWait);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(10, 10);
            this.panel1.Margin = new System.Windows.Forms.Padding(10);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(645, 58);
            this.panel1.TabIndex = 13;
            // 
            // frmWaitCard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(664, 147);
            this.Controls.Add(this.flowLayoutPanel1);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmWaitCard";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "交易進行中";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmWaitCard_FormClosing);
            this.Load += new System.EventHandler(this.frmWaitCard_Load);
            this.tblCYBERIO.ResumeLayout(false);
            this.tblCYBERIO.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCYBERIO)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TableLayoutPanel tblCYBERIO;
        public System.Windows.Forms.Label lblCYBERIO;
        private System.Windows.Forms.PictureBox imgCYBERIO;
        public System.Windows.Forms.Label lblWait;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel panel1;
    }
}
