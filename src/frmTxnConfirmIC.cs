/*
 * Shows the transfer-out bank and account held by an ICApi and asks the user to confirm them
 * before continuing. The constructor copies the API and its card reader into properties before
 * building the controls. The Load handler then translates every caption into the API's Language
 * and fills in the two value labels. OK and Cancel each close the form with the matching
 * DialogResult, and with the close box disabled, those buttons, Enter and Escape are the ways out.
 */
namespace TalvoZo
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;


    public class frmTxnConfirmIC : Form
    {
        private ICApi m_ICApi { get; set; }
        private ICCardReader m_Reader { get; set; }

        private const int CP_NOCLOSE_BUTTON = 512;
        private IContainer components;
        private Label label1;
        private Label label2;
        private Label lblTraBank;
        private Label lblTraAccount;
        private Button btnCancel;
        private Button btnOK;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel panel2;

        private TableLayoutPanel tableLayoutPanel1;
        private Label lblMessage;
        private TableLayoutPanel tblCYBERIO;
        public Label lblCYBERIO;
        private PictureBox imgCYBERIO;

        /// <summary>
        /// Sets the same class-style bit as the result form, which disables the title-bar close
        /// button.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ClassStyle = createParams.ClassStyle | CP_NOCLOSE_BUTTON;
                return createParams;
            }
        }

        public frmTxnConfirmIC(ICApi icapi)
        {
            this.m_ICApi = icapi;
            this.m_Reader = icapi.m_Reader;
            this.InitializeComponent();
        }

        private void frmTxnConfirmIC_Load(object sender, EventArgs e)
        {
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sQueryConfirm, this.m_ICApi.Language);
            this.lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, this.m_ICApi.Language);
            this.btnOK.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sOK, this.m_ICApi.Language);
            this.btnCancel.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCancel, this.m_ICApi.Language);
            this.label1.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sTraBank, this.m_ICApi.Language);
            this.label2.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sTraAccount, this.m_ICApi.Language);
            this.lblMessage.Text =
                CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_CONFIRM_TRA, this.m_ICApi.Language);

            // Both value labels are filled only when an account is present; with a null account
            // they stay blank because the designer gives them no text, and the bank is not checked
            // on its own.
            if (m_ICApi.m_TraAccount != null)
            {
                lblTraAccount.Text = m_ICApi.m_TraAccount;
                lblTraBank.Text = m_ICApi.m_TraBank;
            }
        }

        /// <summary>
        /// The designer also gives btnOK DialogResult.OK; the handler sets the result and closes
        /// the form explicitly.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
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
        /// Places the label table, the button panel and the footer table in one flow panel;
        /// AcceptButton and CancelButton map Enter and Escape to btnOK and btnCancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager res = new ComponentResourceManager(typeof(frmTxnConfirmIC));
            this.label1 = new Label();
            this.label2 = new Label();
            this.lblTraBank = new Label();
            this.lblTraAccount = new Label();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.lblMessage = new Label();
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
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(15, 18);
            this.label1.Margin = new Padding(15, 10, 0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(161, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "轉出銀行：";
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(15, 56);
            this.label2.Margin = new Padding(15, 0, 0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(161, 16);
            this.label2.TabIndex = 3;
            this.label2.Text = "轉出帳號：";
            // 
            // lblTraBank
            // 
            this.lblTraBank.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblTraBank.AutoSize = true;
            this.lblTraBank.Location = new Point(176, 18);
            this.lblTraBank.Margin = new Padding(0, 10, 0, 0);
            this.lblTraBank.Name = "lblTraBank";
            this.lblTraBank.Size = new Size(477, 16);
            this.lblTraBank.TabIndex = 4;
            // 
            // lblTraAccount
            // 
            this.lblTraAccount.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblTraAccount.AutoSize = true;
            this.lblTraAccount.Location = new Point(176, 56);
            this.lblTraAccount.Margin = new Padding(0);
            this.lblTraAccount.Name = "lblTraAccount";
            this.lblTraAccount.Size = new Size(477, 16);
            this.lblTraAccount.TabIndex = 5;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(132, 10);
            this.btnCancel.Margin = new Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new Padding(5);
            this.btnCancel.Size = new Size(94, 36);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(15, 10);
            this.btnOK.Margin = new Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Padding = new Padding(5);
            this.btnOK.Size = new Size(94, 36);
            this.btnOK.TabIndex = 7;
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
            this.flowLayoutPanel1.Size = new Size(664, 272);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblTraAccount, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblMessage, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblTraBank, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(5, 5);
            this.tableLayoutPanel1.Margin = new Padding(5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 33.33333f));
            this.tableLayoutPanel1.Size = new Size(653, 130);
            this.tableLayoutPanel1.TabIndex = 7;
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblMessage.AutoSize = true;
            this.lblMessage.Font = new Font("新細明體", 12f, FontStyle.Bold, GraphicsUnit.Point, 136);
            this.lblMessage.ForeColor = Color.Red;
            this.lblMessage.Location = new Point(15, 95);
            this.lblMessage.Margin = new Padding(15, 0, 0, 10);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(161, 16);
            this.lblMessage.TabIndex = 6;
            this.lblMessage.Text = "請確認轉出帳號資訊";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(10, 143);
            this.panel2.Margin = new Padding(10, 3, 10, 3);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new Padding(5);
            this.panel2.Size = new Size(648, 55);
            this.panel2.TabIndex = 2;
            // 
            // tblCYBERIO
            // 
            this.tblCYBERIO.ColumnCount = 2;
            this.tblCYBERIO.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tblCYBERIO.ColumnStyles.Add(new ColumnStyle());
            this.tblCYBERIO.Controls.Add(this.lblCYBERIO, 1, 0);
            this.tblCYBERIO.Controls.Add(this.imgCYBERIO, 0, 0);
            this.tblCYBERIO.Dock = DockStyle.Bottom;
            this.tblCYBERIO.Location = new Point(10, 204);
            this.tblCYBERIO.Margin = new Padding(10, 3, 10, 3);
            this.tblCYBERIO.Name = "tblCYBERIO";
            this.tblCYBERIO.RowCount = 1;
            this.tblCYBERIO.RowStyles.Add(new RowStyle(SizeType.Absolute, 60f));
            this.tblCYBERIO.Size = new Size(648, 65);
            this.tblCYBERIO.TabIndex = 13;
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
            this.lblCYBERIO.Text = "本元件委託範例資訊公司維運\r\n版權所有2008 Example Co. All Rights Reserved\r\n範例市範例路1號\r\nTEL: 0800-000-000";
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
            // frmTxnConfirmIC
            // 
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(9f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(664, 272);
            base.Controls.Add(this.flowLayoutPanel1);
            this.Font = new Font("新細明體", 12f, FontStyle.Regular, GraphicsUnit.Point, 136);
            this.ForeColor = Color.Black;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Margin = new Padding(4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmTxnConfirmIC";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "請確認繳稅資料";
            base.Load += new EventHandler(this.frmTxnConfirmIC_Load);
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
