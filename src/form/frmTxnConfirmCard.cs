/*
 * Modal confirm dialog for a card payment: the caller fills the public value labels, Load swaps
 * the fixed Chinese captions for ones in the API's Language, and OK or Cancel sets the
 * DialogResult that ShowDialog returns. The card number is laid out as four labels in one row.
 */
namespace TalvoZo.form
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;


    public class frmTxnConfirmCard : Form
    {
        /// <summary>
        /// Read only in Load, for its Language.
        /// </summary>
        private CardApi m_CardApi { get; set; }

        /// <summary>
        /// 0x200, the window class style bit that CreateParams adds.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 512;
        private IContainer components;
        private Label lblCardNo;
        private Label lblExpiredDate;
        private Label lblTaxAmount;
        // Filled by CardApi.PayTaxCard before ShowDialog, hence public.
        public Label lblCardNoIn;
        public Label lblCardNoIn1;
        public Label lblCardNoIn2;
        public Label lblCardNoIn3;
        public Label lblExpiredDateIn;
        public Label lblTaxAmountIn;
        private Button btnCancel;
        private Button btnOK;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flpCardNo;
        private Panel panel2;

        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tblCYBERIO;
        /// <summary>
        /// Public, yet Load overwrites its text with the localized one.
        /// </summary>
        public Label lblCYBERIO;
        private PictureBox imgCYBERIO;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // CS_NOCLOSE, so this dialog ends only through OK, Cancel or the Escape key mapped
                // to btnCancel.
                createParams.ClassStyle = createParams.ClassStyle | CP_NOCLOSE_BUTTON;
                return createParams;
            }
        }

        /// <summary>
        /// The api is stored before InitializeComponent, though nothing reads it until Load.
        /// </summary>
        public frmTxnConfirmCard(CardApi api)
        {
            this.m_CardApi = api;
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs at ShowDialog, so it uses the Language the API holds then; the value labels are
        /// left as the caller set them.
        /// </summary>
        private void frmTxnConfirmCard_Load(object sender, EventArgs e)
        {
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sQueryConfirm, this.m_CardApi.Language);
            this.lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, this.m_CardApi.Language);
            this.btnOK.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sOK, this.m_CardApi.Language);
            this.btnCancel.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCancel, this.m_CardApi.Language);
            this.lblCardNo.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCardNo, this.m_CardApi.Language);
            this.lblExpiredDate.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sExpiredDate, this.m_CardApi.Language);
            this.lblTaxAmount.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sTaxAmount, this.m_CardApi.Language);
        }

        /// <summary>
        /// btnOK also carries DialogResult.OK from the designer, so the result is the same
        /// whichever sets it.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK and Cancel are the only results this dialog returns; PayTaxCard treats Cancel as
            // the user backing out.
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
        /// Builds a flow panel filling the form that holds the caption and value table, the button
        /// panel and a footer of image and text; the image comes from the form's resources, and
        /// AcceptButton makes Enter press OK.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager res = new ComponentResourceManager(typeof(frmTxnConfirmCard));
            this.lblCardNo = new Label();
            this.lblExpiredDate = new Label();
            this.lblTaxAmount = new Label();
            this.lblCardNoIn = new Label();
            this.lblCardNoIn1 = new Label();
            this.lblCardNoIn2 = new Label();
            this.lblCardNoIn3 = new Label();
            this.lblExpiredDateIn = new Label();
            this.lblTaxAmountIn = new Label();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.flpCardNo = new FlowLayoutPanel();
            this.panel2 = new Panel();
            this.tblCYBERIO = new TableLayoutPanel();
            this.lblCYBERIO = new Label();
            this.imgCYBERIO = new PictureBox();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.flpCardNo.SuspendLayout();
            this.panel2.SuspendLayout();
            this.tblCYBERIO.SuspendLayout();
            ((ISupportInitialize)(this.imgCYBERIO)).BeginInit();
            base.SuspendLayout();

            // 
            // lblCardNo
            // 
            this.lblCardNo.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblCardNo.AutoSize = true;
            this.lblCardNo.Location = new Point(15, 18);
            this.lblCardNo.Margin = new Padding(15, 10, 0, 0);
            this.lblCardNo.Name = "lblCardNo";
            this.lblCardNo.Size = new Size(161, 16);
            this.lblCardNo.TabIndex = 0;
            this.lblCardNo.Text = "信用卡卡號：";
            // 
            // lblExpiredDate
            // 
            this.lblExpiredDate.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblExpiredDate.AutoSize = true;
            this.lblExpiredDate.Location = new Point(15, 56);
            this.lblExpiredDate.Margin = new Padding(15, 0, 0, 0);
            this.lblExpiredDate.Name = "lblExpiredDate";
            this.lblExpiredDate.Size = new Size(161, 16);
            this.lblExpiredDate.TabIndex = 2;
            this.lblExpiredDate.Text = "有效月年：";
            // 
            // lblTaxAmount
            // 
            this.lblTaxAmount.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblTaxAmount.AutoSize = true;
            this.lblTaxAmount.Location = new Point(15, 90);
            this.lblTaxAmount.Margin = new Padding(15, 0, 0, 10);
            this.lblTaxAmount.Name = "lblTaxAmount";
            this.lblTaxAmount.Size = new Size(161, 16);
            this.lblTaxAmount.TabIndex = 4;
            this.lblTaxAmount.Text = "本次應納稅額：";
            // 
            // lblCardNoIn
            // 
            this.lblCardNoIn.AutoSize = true;
            this.lblCardNoIn.Location = new Point(0, 0);
            this.lblCardNoIn.Margin = new Padding(0, 0, 10, 0);
            this.lblCardNoIn.Name = "lblCardNoIn";
            this.lblCardNoIn.Size = new Size(36, 16);
            this.lblCardNoIn.TabIndex = 0;
            // 
            // lblCardNoIn1
            // 
            this.lblCardNoIn1.AutoSize = true;
            this.lblCardNoIn1.Location = new Point(46, 0);
            this.lblCardNoIn1.Margin = new Padding(0, 0, 10, 0);
            this.lblCardNoIn1.Name = "lblCardNoIn1";
            this.lblCardNoIn1.Size = new Size(36, 16);
            this.lblCardNoIn1.TabIndex = 1;
            // 
            // lblCardNoIn2
            // 
            this.lblCardNoIn2.AutoSize = true;
            this.lblCardNoIn2.Location = new Point(92, 0);
            this.lblCardNoIn2.Margin = new Padding(0, 0, 10, 0);
            this.lblCardNoIn2.Name = "lblCardNoIn2";
            this.lblCardNoIn2.Size = new Size(36, 16);
            this.lblCardNoIn2.TabIndex = 2;
            // 
            // lblCardNoIn3
            // 
            this.lblCardNoIn3.AutoSize = true;
            this.lblCardNoIn3.Location = new Point(138, 0);
            this.lblCardNoIn3.Margin = new Padding(0);
            this.lblCardNoIn3.Name = "lblCardNoIn3";
            this.lblCardNoIn3.Size = new Size(36, 16);
            this.lblCardNoIn3.TabIndex = 3;
            // 
            // flpCardNo
            // 
            // The four groups of the card number sit side by side in the value column.
            this.flpCardNo.Anchor = AnchorStyles.Left;
            this.flpCardNo.AutoSize = true;
            this.flpCardNo.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flpCardNo.Controls.Add(this.lblCardNoIn);
            this.flpCardNo.Controls.Add(this.lblCardNoIn1);
            this.flpCardNo.Controls.Add(this.lblCardNoIn2);
            this.flpCardNo.Controls.Add(this.lblCardNoIn3);
            this.flpCardNo.Location = new Point(176, 18);
            this.flpCardNo.Margin = new Padding(0, 10, 0, 0);
            this.flpCardNo.Name = "flpCardNo";
            this.flpCardNo.Size = new Size(174, 16);
            this.flpCardNo.TabIndex = 1;
            this.flpCardNo.WrapContents = false;
            // 
            // lblExpiredDateIn
            // 
            this.lblExpiredDateIn.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblExpiredDateIn.AutoSize = true;
            this.lblExpiredDateIn.Location = new Point(176, 56);
            this.lblExpiredDateIn.Margin = new Padding(0);
            this.lblExpiredDateIn.Name = "lblExpiredDateIn";
            this.lblExpiredDateIn.Size = new Size(477, 16);
            this.lblExpiredDateIn.TabIndex = 3;
            // 
            // lblTaxAmountIn
            // 
            this.lblTaxAmountIn.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblTaxAmountIn.AutoSize = true;
            this.lblTaxAmountIn.Location = new Point(176, 90);
            this.lblTaxAmountIn.Margin = new Padding(0, 0, 0, 10);
            this.lblTaxAmountIn.Name = "lblTaxAmountIn";
            this.lblTaxAmountIn.Size = new Size(477, 16);
            this.lblTaxAmountIn.TabIndex = 5;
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
            this.tableLayoutPanel1.Controls.Add(this.lblCardNo, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.flpCardNo, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblExpiredDate, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblExpiredDateIn, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblTaxAmount, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblTaxAmountIn, 1, 2);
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
            // frmTxnConfirmCard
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
            base.Name = "frmTxnConfirmCard";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "請確認繳稅資料";
            base.Load += new EventHandler(this.frmTxnConfirmCard_Load);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flpCardNo.ResumeLayout(false);
            this.flpCardNo.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.tblCYBERIO.ResumeLayout(false);
            this.tblCYBERIO.PerformLayout();
            ((ISupportInitialize)(this.imgCYBERIO)).EndInit();
            base.ResumeLayout(false);
        }
    }
}
