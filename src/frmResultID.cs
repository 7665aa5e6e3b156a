/*
 * Shows an HTML result report from the IDApi passed to the constructor, and lets the user print
 * it, export it to an HTML file, or close the form. The constructor stores the API before building
 * the controls. The Load handler then takes every caption and the report text (txnRepDisplay) from
 * that API, using its Language for the captions. Because the window's close box is disabled, the
 * OK button and its confirmation are the only way the form returns DialogResult.OK.
 */
namespace TalvoZo
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    public class frmResultID : Form
    {
        private IDApi idApi;
        private IContainer components;

        public Label lblCYBERIO;
        private const int CP_NOCLOSE_BUTTON = 512;
        private TableLayoutPanel tblCYBERIO;
        private PictureBox imgCYBERIO;
        private Button btnExport;
        private Button btnOK;
        private WebBrowser webBrowserTxn;
        private Button btnPrint;
        private Panel panel1;
        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Adds the named class-style bit to the window class so the title-bar close button is
        /// disabled, and closing has to go through btnOK_Click.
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

        public frmResultID(IDApi api)
        {
            this.idApi = api;
            this.InitializeComponent();
        }

        /// <summary>
        /// Replaces the designer captions with text in idApi.Language, then loads the report; it
        /// relies on InitializeComponent having already created the controls.
        /// </summary>
        private void frmResultID_Load(object sender, EventArgs e)
        {
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sTaxResult, this.idApi.Language);
            this.lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, this.idApi.Language);
            this.btnOK.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sOK, this.idApi.Language);
            this.btnPrint.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sPrint, this.idApi.Language);
            this.btnExport.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sExport, this.idApi.Language);
            this.DisplayHTML(this.idApi.txnRepDisplay);
        }

        /// <summary>
        /// A No answer leaves the form open with no DialogResult set; only Yes closes it with OK.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(
                CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_CONFIRM_CLOSE, this.idApi.Language),
                string.Empty, MessageBoxButtons.YesNo, MessageBoxIcon.Information).Equals(DialogResult.No))
            {
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            SaveFileDialog dia = new SaveFileDialog();
            dia.Filter = "HTML Document(*.html;*.htm)|*.html;*.htm";
            if (dia.ShowDialog() == DialogResult.OK)
            {
                // Body.Parent is the root element, so OuterHtml captures the whole loaded document
                // rather than just the body.
                string html = this.webBrowserTxn.Document.Body.Parent.OuterHtml;
                string fileName = "";
                // The file written is the name returned through Validate_FileName's out parameter,
                // not dia.FileName directly.
                this.idApi.Validate_FileName(dia, out fileName);

                // The encoding is looked up by the loaded document's own encoding name, so the
                // file is saved in the encoding the page reports.
                File.WriteAllText(fileName, html, Encoding.GetEncoding(webBrowserTxn.Document.Encoding));

                MessageBox.Show(
                    CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_EXPORT_OK, this.idApi.Language),
                    string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            this.webBrowserTxn.ShowPrintDialog();
        }

        /// <summary>
        /// Clears the browser first by navigating to about:blank and, if a document already exists,
        /// writing an empty string into it. An empty html leaves the page blank; any other value is
        /// loaded through DocumentText.
        /// </summary>
        private void DisplayHTML(string html)
        {
            this.webBrowserTxn.Navigate("about:blank");

            if (this.webBrowserTxn.Document != null)
            {
                this.webBrowserTxn.Document.Write(string.Empty);
            }

            if (html != string.Empty)
            {
                this.webBrowserTxn.DocumentText = html;
            }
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
        /// The flow panel stacks the browser, the button panel and the footer table from top to
        /// bottom; btnOK is the AcceptButton, so Enter also goes through the close confirmation.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager res = new ComponentResourceManager(typeof(frmResultID));
            this.tblCYBERIO = new TableLayoutPanel();
            this.lblCYBERIO = new Label();
            this.imgCYBERIO = new PictureBox();
            this.btnExport = new Button();
            this.btnOK = new Button();
            this.webBrowserTxn = new WebBrowser();
            this.btnPrint = new Button();
            this.panel1 = new Panel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.tblCYBERIO.SuspendLayout();
            ((ISupportInitialize)(this.imgCYBERIO)).BeginInit();
            this.panel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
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
            this.tblCYBERIO.Location = new Point(10, 574);
            this.tblCYBERIO.Margin = new Padding(10, 3, 10, 3);
            this.tblCYBERIO.Name = "tblCYBERIO";
            this.tblCYBERIO.RowCount = 1;
            this.tblCYBERIO.RowStyles.Add(new RowStyle(SizeType.Absolute, 71f));
            this.tblCYBERIO.Size = new Size(648, 65);
            this.tblCYBERIO.TabIndex = 16;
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
            // btnExport
            // 
            this.btnExport.AutoSize = true;
            this.btnExport.Location = new Point(132, 10);
            this.btnExport.Margin = new Padding(23, 10, 0, 10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Padding = new Padding(5);
            this.btnExport.Size = new Size(94, 36);
            this.btnExport.TabIndex = 15;
            this.btnExport.Text = "匯出";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.Location = new Point(15, 10);
            this.btnOK.Margin = new Padding(15, 10, 0, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Padding = new Padding(5);
            this.btnOK.Size = new Size(94, 36);
            this.btnOK.TabIndex = 14;
            this.btnOK.Text = "確認";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // webBrowserTxn
            // 
            this.webBrowserTxn.Dock = DockStyle.Top;
            this.webBrowserTxn.Location = new Point(15, 10);
            this.webBrowserTxn.Margin = new Padding(15, 10, 15, 10);
            this.webBrowserTxn.MinimumSize = new Size(20, 20);
            this.webBrowserTxn.Name = "webBrowserTxn";
            this.webBrowserTxn.Size = new Size(638, 490);
            this.webBrowserTxn.TabIndex = 17;
            // 
            // btnPrint
            // 
            this.btnPrint.AutoSize = true;
            this.btnPrint.Location = new Point(249, 10);
            this.btnPrint.Margin = new Padding(23, 10, 0, 10);
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.Padding = new Padding(5);
            this.btnPrint.Size = new Size(94, 36);
            this.btnPrint.TabIndex = 18;
            this.btnPrint.Text = "列印";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new EventHandler(this.btnPrint_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnExport);
            this.panel1.Controls.Add(this.btnPrint);
            this.panel1.Location = new Point(10, 513);
            this.panel1.Margin = new Padding(10, 3, 10, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(648, 55);
            this.panel1.TabIndex = 20;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.webBrowserTxn);
            this.flowLayoutPanel1.Controls.Add(this.panel1);
            this.flowLayoutPanel1.Controls.Add(this.tblCYBERIO);
            this.flowLayoutPanel1.Dock = DockStyle.Fill;
            this.flowLayoutPanel1.Location = new Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(664, 642);
            this.flowLayoutPanel1.TabIndex = 21;
            // 
            // frmResultID
            // 
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(9f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.ClientSize = new Size(664, 642);
            base.Controls.Add(this.flowLayoutPanel1);
            this.Font = new Font("新細明體", 12f);
            this.ForeColor = Color.Black;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Margin = new Padding(4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmResultID";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "繳稅結果";
            base.Load += new EventHandler(this.frmResultID_Load);
            this.tblCYBERIO.ResumeLayout(false);
            this.tblCYBERIO.PerformLayout();
            ((ISupportInitialize)(this.imgCYBERIO)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
