namespace TalvoZo
{
    partial class frmQryConfirmIC
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TableLayoutPanel tblCYBERIO;
        public System.Windows.Forms.Label lblCYBERIO;
        private System.Windows.Forms.Label lblAccountIn;
        private System.Windows.Forms.ComboBox cboAccount;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.WebBrowser webBrowserQry;
        private System.Windows.Forms.PictureBox imgCYBERIO;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmQryConfirmIC));
            this.lblAccountIn = new System.Windows.Forms.Label();
            this.cboAccount = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.tblCYBERIO = new System.Windows.Forms.TableLayoutPanel();
            this.imgCYBERIO = new System.Windows.Forms.PictureBox();
            this.lblCYBERIO = new System.Windows.Forms.Label();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.webBrowserQry = new System.Windows.Forms.WebBrowser();
            this.panel2 = new System.Windows.Forms.Panel();
            this.tblCYBERIO.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCYBERIO)).BeginInit();
            this.flowLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblAccountIn
            // 
            this.lblAccountIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAccountIn.AutoSize = true;
            this.lblAccountIn.Location = new System.Drawing.Point(15, 17);
            this.lblAccountIn.Margin = new System.Windows.Forms.Padding(15, 10, 0, 0);
            this.lblAccountIn.Name = "lblAccountIn";
            this.lblAccountIn.Size = new System.Drawing.Size(88, 16);
            this.lblAccountIn.TabIndex = 0;
            this.lblAccountIn.Text = "請選擇帳號";
            // 
            // cboAccount
            // 
            this.cboAccount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cboAccount.FormattingEnabled = true;
            this.cboAccount.Location = new System.Drawing.Point(108, 15);
            this.cboAccount.Margin = new System.Windows.Forms.Padding(5, 10, 15, 0);
            this.cboAccount.Name = "cboAccount";
            this.cboAccount.Size = new System.Drawing.Size(539, 24);
            this.cboAccount.TabIndex = 1;
            this.cboAccount.SelectedIndexChanged += new System.EventHandler(this.cboAccount_SelectedIndexChanged);
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(15, 10);
            this.btnOK.Margin = new System.Windows.Forms.Padding(15, 10, 0, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Padding = new System.Windows.Forms.Padding(5);
            this.btnOK.Size = new System.Drawing.Size(94, 36);
            this.btnOK.TabIndex = 5;
            this.btnOK.Text = "確認";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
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
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tblCYBERIO
            // 
            this.tblCYBERIO.ColumnCount = 2;
            this.tblCYBERIO.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tblCYBERIO.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tblCYBERIO.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tblCYBERIO.Controls.Add(this.imgCYBERIO, 0, 0);
            this.tblCYBERIO.Controls.Add(this.lblCYBERIO, 1, 0);
            this.tblCYBERIO.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tblCYBERIO.Location = new System.Drawing.Point(10, 573);
            this.tblCYBERIO.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.tblCYBERIO.Name = "tblCYBERIO";
            this.tblCYBERIO.RowCount = 1;
            this.tblCYBERIO.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 97F));
            this.tblCYBERIO.Size = new System.Drawing.Size(648, 65);
            this.tblCYBERIO.TabIndex = 10;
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
            this.imgCYBERIO.TabIndex = 9;
            this.imgCYBERIO.TabStop = false;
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
            this.lblCYBERIO.Text = "本元件委託範例資訊服務公司維運\r\nCopyright Example Services Co. All Rights Reserved\r\n範例市範例路1號\r\nTEL: 0800-000-000";
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.tableLayoutPanel1);
            this.flowLayoutPanel2.Controls.Add(this.panel2);
            this.flowLayoutPanel2.Controls.Add(this.tblCYBERIO);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(664, 642);
            this.flowLayoutPanel2.TabIndex = 11;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblAccountIn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.webBrowserQry, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.cboAccount, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 92F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(662, 503);
            this.tableLayoutPanel1.TabIndex = 14;
            // 
            // webBrowserQry
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.webBrowserQry, 2);
            this.webBrowserQry.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowserQry.Location = new System.Drawing.Point(15, 50);
            this.webBrowserQry.Margin = new System.Windows.Forms.Padding(15, 10, 15, 10);
            this.webBrowserQry.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowserQry.Name = "webBrowserQry";
            this.webBrowserQry.Size = new System.Drawing.Size(632, 443);
            this.webBrowserQry.TabIndex = 3;
            this.webBrowserQry.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserQry_DocumentCompleted);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Location = new System.Drawing.Point(10, 512);
            this.panel2.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(648, 55);
            this.panel2.TabIndex = 13;
            // 
            // frmQryConfirmIC
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(664, 642);
            this.Controls.Add(this.flowLayoutPanel2);
            this.Font = new System.Drawing.Font("新細明體", 12F);
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmQryConfirmIC";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "請確認繳稅資料";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmQryConfirmIC_FormClosing);
            this.Load += new System.EventHandler(this.frmQryConfirmIC_Load);
            this.tblCYBERIO.ResumeLayout(false);
            this.tblCYBERIO.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgCYBERIO)).EndInit();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
