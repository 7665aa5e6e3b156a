/*
 * A modal dialog that shows a query result as HTML and asks the user to pick a bank and type an
 * account number. All its data comes from the shared IDApi object: language, bank list, result
 * HTML, response code and amount. On a valid OK it writes the selection back into that same object
 * (bankID, bankName, bankAccount) and closes with DialogResult.OK, so the caller reads the results
 * from its own IDApi instance. Cancel closes with DialogResult.Cancel and writes nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TalvoZo.form
{
    public class frmQryConfirmID : Form
    {
        IDApi idApi;
        /// <summary>
        /// Win32 class style that disables the window's close box, so the user leaves through OK or
        /// Cancel.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 0x200;
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams myCp = base.CreateParams;
                myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
                return myCp;
            }
        }

        /// <summary>
        /// The api object must be non-null, because the Load handler and both buttons read it.
        /// </summary>
        public frmQryConfirmID(IDApi api)
        {
            idApi = api;
            InitializeComponent();
        }

        /// <summary>
        /// Checks run in order: bank, then account present, then length, then digits. Each failure
        /// shows a warning and returns with the form still open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            //檢核輸入
            string selectItem = "";
            if (!idApi.Validate_Text(cboBank, out selectItem))
            {
                MessageBox.Show(CultureInfo.GetLanMessage(CultureInfo.UI.sSelectBank, idApi.Language), CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_ATTENTION, idApi.Language), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string inAccount = "";
            if (!idApi.Validate_Text(txtAccount, out inAccount))
            {
                MessageBox.Show(CultureInfo.GetLanMessage(CultureInfo.UI.sInputAccount, idApi.Language), CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_ATTENTION, idApi.Language), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // TextLength counts untrimmed text, while parsing uses the trimmed value. The
            // designer's MaxLength of 16 limits typing but not text set from code.
            if (txtAccount.TextLength > 16)
            {
                MessageBox.Show(CultureInfo.GetLanMessage(CultureInfo.UI.sAccountLength, idApi.Language), CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_ATTENTION, idApi.Language), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            long temp = 0;
            // Parsing only checks the format: digits alone, no sign. Sixteen digits always fit in
            // a long, so a length-valid account cannot overflow.
            if (!Int64.TryParse(inAccount.Trim(), System.Globalization.NumberStyles.None, null, out temp))
            {
                MessageBox.Show(CultureInfo.GetLanMessage(CultureInfo.UI.sAccountFormat, idApi.Language), CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_ATTENTION, idApi.Language), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            //設定返回值
            string[] selectItemParse = selectItem.Split(' ');
            // Relies on the "ID name" item format built in Load: "012 Sample" gives bankID "012"
            // and bankName "Sample". Only the first word after the ID is kept as the name.
            idApi.bankID = selectItemParse[0].Trim();
            idApi.bankName = selectItemParse[1].Trim();
            idApi.bankAccount = inAccount.Trim();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The bank list is filled here, not in the constructor, so the dialog reads idApi state as
        /// it is when shown.
        /// </summary>
        private void frmQryConfirmID_Load(object sender, System.EventArgs e)
        {
            //Label文案
            lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, idApi.Language);
            btnOK.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sOK, idApi.Language);
            btnCancel.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCancel, idApi.Language);
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sQueryConfirm, idApi.Language);
            lblBankIn.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sSelectBank, idApi.Language);
            lblAccountIn.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sInputAccount, idApi.Language);

            //讀取銀行列表
            int listBanks = idApi.GetBankList(idApi.bankListURL);
            if (listBanks > 0)
            {
                for (int i = 0; i < listBanks; i++)
                {
                    cboBank.Items.Add(idApi.bankList[i, 0] + " " + idApi.bankList[i, 1]);
                }
                // Preselects the first entry, passed through idApi.validate before it becomes the
                // combo text.
                cboBank.Text = idApi.validate(cboBank.Items[0].ToString());
            }


            //顯示查詢結果
            DisplayHTML(idApi.qryRepDisplay);

            //Rcode!=4001時關閉確認按鈕
            if (!CheckQryResultOK())
            {
                btnOK.Enabled = false;
            }

        }

        /// <summary>
        /// Loads about:blank first so a Document exists to clear. An empty string then leaves the
        /// page blank.
        /// </summary>
        void DisplayHTML(string html)
        {
            webBrowserQry.Navigate("about:blank");
            if (webBrowserQry.Document != null)
            {
                webBrowserQry.Document.Write(string.Empty);
            }

            if (html != string.Empty)
            {
                webBrowserQry.DocumentText = html;
            }

        }

        /// <summary>
        /// 判斷查詢結果Rcode是否為4001
        /// </summary>
        /// <returns></returns>
        private bool CheckQryResultOK()
        {
            // OK is allowed only when Rcode is RCODE_4001 and TxnAmount parses as a positive long.
            // For example, " 1500 " passes, while "0", "-5" and "abc" all fail.
            if (idApi.Rcode != IDApi.ErrorCode.RCODE_4001)
                return false;

            //驗證TxAmount
            if (idApi.TxnAmount == null)
                return false;

            long temp = 0;
            if (Int64.TryParse(idApi.TxnAmount.Trim(), out temp))
            {
                if (temp <= 0)
                    return false;
            }
            else
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so this branch is skipped and
            // only the base dispose runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmQryConfirmID));
            this.tblCYBERIO = new System.Windows.Forms.TableLayoutPanel();
            this.lblCYBERIO = new System.Windows.Forms.Label();
            this.imgCYBERIO = new System.Windows.Forms.PictureBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.tblQryConfirmID = new System.Windows.Forms.TableLayoutPanel();
            this.lblBankIn = new System.Windows.Forms.Label();
            this.cboBank = new System.Windows.Forms.ComboBox();
            this.webBrowserQry = new System.Windows.Forms.WebBrowser();
            this.lblAccountIn = new System.Windows.Forms.Label();
            this.txtAccount = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tblCYBERIO.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCYBERIO)).BeginInit();
            this.tblQryConfirmID.SuspendLayout();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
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
            this.tblCYBERIO.Location = new System.Drawing.Point(10, 568);
            this.tblCYBERIO.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.tblCYBERIO.Name = "tblCYBERIO";
            this.tblCYBERIO.RowCount = 1;
            this.tblCYBERIO.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 71F));
            this.tblCYBERIO.Size = new System.Drawing.Size(648, 65);
            this.tblCYBERIO.TabIndex = 13;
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
            this.lblCYBERIO.Text = "本元件委託範例服務股份有限公司維運\r\n版權所有2008 CYBERIO All Rights Reserved\r\n範例市範例區範例路一段1號\r\nTEL: 0800-000-000或02-0000-0000 #0000";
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
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(132, 10);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(23, 10, 0, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Padding = new System.Windows.Forms.Padding(5);
            this.btnCancel.Size = new System.Drawing.Size(94, 36);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.Location = new System.Drawing.Point(15, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(15, 10, 0, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Padding = new System.Windows.Forms.Padding(5);
            this.btnOK.Size = new System.Drawing.Size(94, 36);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "確認";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // tblQryConfirmID
            // 
            this.tblQryConfirmID.ColumnCount = 2;
            this.tblQryConfirmID.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblQryConfirmID.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblQryConfirmID.Controls.Add(this.lblBankIn, 0, 0);
            this.tblQryConfirmID.Controls.Add(this.cboBank, 1, 0);
            this.tblQryConfirmID.Controls.Add(this.webBrowserQry, 0, 2);
            this.tblQryConfirmID.Controls.Add(this.lblAccountIn, 0, 1);
            this.tblQryConfirmID.Controls.Add(this.txtAccount, 1, 1);
            this.tblQryConfirmID.Dock = System.Windows.Forms.DockStyle.Top;
            this.tblQryConfirmID.Location = new System.Drawing.Point(3, 3);
            this.tblQryConfirmID.Name = "tblQryConfirmID";
            this.tblQryConfirmID.RowCount = 3;
            this.tblQryConfirmID.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8.072541F));
            this.tblQryConfirmID.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8.072541F));
            this.tblQryConfirmID.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 83.85492F));
            this.tblQryConfirmID.Size = new System.Drawing.Size(662, 498);
            this.tblQryConfirmID.TabIndex = 14;
            // 
            // lblBankIn
            // 
            this.lblBankIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBankIn.AutoSize = true;
            this.lblBankIn.Location = new System.Drawing.Point(15, 17);
            this.lblBankIn.Margin = new System.Windows.Forms.Padding(15, 10, 0, 0);
            this.lblBankIn.Name = "lblBankIn";
            this.lblBankIn.Size = new System.Drawing.Size(88, 16);
            this.lblBankIn.TabIndex = 0;
            this.lblBankIn.Text = "請選擇銀行";
            // 
            // cboBank
            // 
            this.cboBank.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cboBank.FormattingEnabled = true;
            this.cboBank.Location = new System.Drawing.Point(108, 15);
            this.cboBank.Margin = new System.Windows.Forms.Padding(5, 10, 15, 0);
            this.cboBank.Name = "cboBank";
            this.cboBank.Size = new System.Drawing.Size(539, 24);
            this.cboBank.TabIndex = 1;
            // 
            // webBrowserQry
            // 
            this.tblQryConfirmID.SetColumnSpan(this.webBrowserQry, 2);
            this.webBrowserQry.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserQry.Location = new System.Drawing.Point(15, 90);
            this.webBrowserQry.Margin = new System.Windows.Forms.Padding(15, 10, 15, 10);
            this.webBrowserQry.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserQry.Name = "webBrowserQry";
            this.webBrowserQry.Size = new System.Drawing.Size(632, 398);
            this.webBrowserQry.TabIndex = 2;
            // 
            // lblAccountIn
            // 
            this.lblAccountIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAccountIn.AutoSize = true;
            this.lblAccountIn.Location = new System.Drawing.Point(15, 52);
            this.lblAccountIn.Margin = new System.Windows.Forms.Padding(15, 0, 0, 0);
            this.lblAccountIn.Name = "lblAccountIn";
            this.lblAccountIn.Size = new System.Drawing.Size(88, 16);
            this.lblAccountIn.TabIndex = 3;
            this.lblAccountIn.Text = "請輸入帳號";
            // 
            // txtAccount
            // 
            this.txtAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtAccount.Location = new System.Drawing.Point(108, 46);
            this.txtAccount.Margin = new System.Windows.Forms.Padding(5, 0, 15, 0);
            this.txtAccount.MaxLength = 16;
            this.txtAccount.Name = "txtAccount";
            this.txtAccount.Size = new System.Drawing.Size(539, 27);
            this.txtAccount.TabIndex = 4;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Location = new System.Drawing.Point(10, 507);
            this.panel1.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(648, 55);
            this.panel1.TabIndex = 15;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.tblQryConfirmID);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.tblCYBERIO);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(664, 637);
            this.flowLayoutPanel1.TabIndex = 16;
            // 
            // frmQryConfirmID
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(664, 637);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Font = new System.Drawing.Font("新細明體", 12F);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmQryConfirmID";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "請確認繳稅資料";
            this.Load += new System.EventHandler(this.frmQryConfirmID_Load);
            this.tblCYBERIO.ResumeLayout(false);
            this.tblCYBERIO.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCYBERIO)).EndInit();
            this.tblQryConfirmID.ResumeLayout(false);
            this.tblQryConfirmID.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tblCYBERIO;
        public System.Windows.Forms.Label lblCYBERIO;
        private System.Windows.Forms.PictureBox imgCYBERIO;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TableLayoutPanel tblQryConfirmID;
        private System.Windows.Forms.Label lblBankIn;
        private System.Windows.Forms.ComboBox cboBank;
        private System.Windows.Forms.WebBrowser webBrowserQry;
        private System.Windows.Forms.Label lblAccountIn;
        private System.Windows.Forms.TextBox txtAccount;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }

}
