/*
 * Shows a modal dialog that asks for the card PIN and closes with OK only after three steps
 * succeed in order: the length check, SelectAID with ICCardReader.CYBERIO_AID, and VerifyPIN,
 * followed by AfterPIN. Each reader call writes its status into the shared m_Reader.uErrCode and
 * sErrMessage by ref, and the message shown for a failure is whatever the failing call left there.
 * Subclasses change what happens after a good PIN by overriding AfterPIN.
 */
namespace TalvoZo
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;


    public class frmQryVerifyPIN : Form
    {
        /// <summary>
        /// Supplies Language for every localized string and Validate_Text for the PIN box.
        /// </summary>
        protected ICApi m_ICApi { get; set; }
        /// <summary>
        /// Taken from icapi in the constructor, so a null icapi throws there before any control
        /// exists.
        /// </summary>
        protected ICCardReader m_Reader { get; set; }

        /// <summary>
        /// 512 is 0x0200, the Win32 CS_NOCLOSE class style, which removes the title-bar close
        /// button.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 512;
        private IContainer components;
        private Label lblPassword;
        private TextBox txtPassword;
        private Button btnCancel;
        private Button btnClear;
        private Button btnOK;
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
                // No close button: the dialog ends only after the card has taken the PIN or
                // through Cancel.
                createParams.ClassStyle = createParams.ClassStyle | CP_NOCLOSE_BUTTON;
                return createParams;
            }
        }

        public frmQryVerifyPIN(ICApi icapi)
        {
            this.m_ICApi = icapi;
            this.m_Reader = icapi.m_Reader;
            this.InitializeComponent();
        }

        private void frmQryVerifyPIN_Load(object sender, EventArgs e)
        {
            // Runs once when the form first shows and replaces the fixed Chinese text set in
            // InitializeComponent with strings for m_ICApi.Language.
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sPasswordPrompt, this.m_ICApi.Language);
            this.lblPassword.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sPassword, this.m_ICApi.Language);
            this.lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, this.m_ICApi.Language);
            this.btnOK.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sOK, this.m_ICApi.Language);
            this.btnClear.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sClear, this.m_ICApi.Language);
            this.btnCancel.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCancel, this.m_ICApi.Language);
        }

        protected void ShowAttention(string message)
        {
            MessageBox.Show(message,
                CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_ATTENTION, this.m_ICApi.Language),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A bad length, a wrong PIN or a card error keeps the dialog open, so the user can
            // retry or cancel.
            string pin;
            // The || stops early, so pin.Length is read only when Validate_Text passes; after
            // that, 6 to 12 characters are accepted inclusive, e.g. 5 fails and 12 passes, and
            // MaxLength 12 already stops longer typing.
            if (!this.m_ICApi.Validate_Text(this.txtPassword, out pin) || pin.Length < 6 || pin.Length > 12)
            {
                this.ShowAttention(CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_PASSWD_INCORRECT_LENGTH, this.m_ICApi.Language));
                return;
            }

            // Both card calls reuse recv and sw by ref; nothing here reads their values
            // afterwards.
            string recv = "", sw = "";
            if (this.m_Reader.SelectAID(ICCardReader.CYBERIO_AID, ref recv, ref sw,
                    ref this.m_Reader.uErrCode, ref this.m_Reader.sErrMessage) != 0)
            {
                // Any nonzero return is a failure; the reader's message is shown without a
                // localized prefix, and the typed PIN is kept.
                this.ShowAttention(this.m_Reader.sErrMessage);
                return;
            }

            if (this.m_Reader.VerifyPIN(pin, ref recv, ref sw,
                    ref this.m_Reader.uErrCode, ref this.m_Reader.sErrMessage) != 0)
            {
                // sErrMessage carries the card's reason, e.g. a wrong or locked PIN.
                this.ShowAttention(CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_PASSWD_INCORRECT, this.m_ICApi.Language)
                    + "\r\n" + this.m_Reader.sErrMessage);
                // Clearing and refocusing lets the user type a new PIN at once.
                this.txtPassword.Clear();
                this.txtPassword.Focus();
                return;
            }

            if (this.AfterPIN())
            {
                // Setting DialogResult makes the caller's ShowDialog return OK; Cancel is the only
                // other result.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Runs once the card has taken the PIN; false keeps the dialog open, or it has closed
        /// it already. Here EF1001 is read: frmQryConfirmIC offers its accounts.
        /// </summary>
        protected virtual bool AfterPIN()
        {
            if (this.m_Reader.ReadRecord_1001(ref this.m_Reader.uErrCode, ref this.m_Reader.sErrMessage) != 0)
            {
                this.ShowAttention(CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_ATM_ACCOUNT, this.m_ICApi.Language)
                    + "\r\n" + this.m_Reader.sErrMessage);
                return false;
            }
            return true;
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            this.txtPassword.Clear();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Esc also reaches this handler, because btnCancel is the form's CancelButton.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton is btnOK, so Enter in the PIN box runs the same checks as a click.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager res = new ComponentResourceManager(typeof(frmQryVerifyPIN));
            this.lblPassword = new Label();
            this.txtPassword = new TextBox();
            this.btnCancel = new Button();
            this.btnClear = new Button();
            this.btnOK = new Button();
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
            // lblPassword
            // 
            this.lblPassword.Anchor = AnchorStyles.Left;
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(15, 19);
            this.lblPassword.Margin = new Padding(15, 0, 5, 0);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(112, 32);
            this.lblPassword.TabIndex = 0;
            this.lblPassword.Text = "請輸入密碼\n 〈6-12位〉";
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.txtPassword.Location = new Point(132, 23);
            this.txtPassword.Margin = new Padding(0, 0, 15, 0);
            this.txtPassword.MaxLength = 12;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(322, 27);
            this.txtPassword.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(249, 10);
            this.btnCancel.Margin = new Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new Padding(5);
            this.btnCancel.Size = new Size(94, 36);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnClear
            // 
            this.btnClear.AutoSize = true;
            this.btnClear.Location = new Point(132, 10);
            this.btnClear.Margin = new Padding(4);
            this.btnClear.Name = "btnClear";
            this.btnClear.Padding = new Padding(5);
            this.btnClear.Size = new Size(94, 36);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "清除";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.Location = new Point(15, 10);
            this.btnOK.Margin = new Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Padding = new Padding(5);
            this.btnOK.Size = new Size(94, 36);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "確認";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.tableLayoutPanel1);
            this.flowLayoutPanel1.Controls.Add(this.panel2);
            this.flowLayoutPanel1.Controls.Add(this.tblCYBERIO);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(480, 212);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Controls.Add(this.lblPassword, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.txtPassword, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(5, 5);
            this.tableLayoutPanel1.Margin = new Padding(5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(469, 70);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Controls.Add(this.btnClear);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(10, 83);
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
            this.tblCYBERIO.Location = new Point(10, 144);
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
            // frmQryVerifyPIN
            // 
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(9f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(480, 212);
            base.Controls.Add(this.flowLayoutPanel1);
            this.Font = new Font("新細明體", 12f, FontStyle.Regular, GraphicsUnit.Point, 136);
            this.ForeColor = Color.Black;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Margin = new Padding(4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmQryVerifyPIN";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "請輸入密碼";
            base.Load += new EventHandler(this.frmQryVerifyPIN_Load);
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
