/*
 * Shows a modal dialog that lets the user choose one card reader from a list the caller supplies.
 * SetReaderName must fill the list before the dialog is shown. OK writes the chosen name into
 * m_Reader.SelectedReaderName, which other code using the same reader object relies on. Cancel
 * writes nothing.
 */
namespace TalvoZo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;


    public class frmReader : Form
    {
        /// <summary>
        /// Used only for Language when localizing text.
        /// </summary>
        private ICApi m_ICApi { get; set; }
        private ICCardReader m_Reader { get; set; }

        private const int CP_NOCLOSE_BUTTON = 512;
        private IContainer components;
        private Label lblReader;
        private ComboBox cboReader;
        private Button btnCancel;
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
                // No close button, so PayTax sees only OK (a reader chosen) or Cancel.
                createParams.ClassStyle = createParams.ClassStyle | CP_NOCLOSE_BUTTON;
                return createParams;
            }
        }

        public frmReader(ICApi icapi)
        {
            this.m_ICApi = icapi;
            this.m_Reader = icapi.m_Reader;
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills the list before ShowDialog, with the first reader selected. Returns -1 when there
        /// is no reader to offer.
        /// </summary>
        public int SetReaderName(List<string> names)
        {
            // A null or empty list returns -1 and leaves any earlier items and selection as they
            // were.
            if (names == null || names.Count == 0)
            {
                return -1;
            }

            // Clearing first makes a second call replace the list instead of appending; duplicate
            // names are added as given.
            this.cboReader.Items.Clear();
            foreach (string name in names)
            {
                this.cboReader.Items.Add(name);
            }
            // Selecting index 0 means SelectedItem is set after a successful call; with ["A","B"],
            // "A" is preselected.
            this.cboReader.SelectedIndex = 0;
            return 0;
        }

        private void frmReader_Load(object sender, EventArgs e)
        {
            // The title and the label both use sReader.
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sReader, this.m_ICApi.Language);
            this.lblReader.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sReader, this.m_ICApi.Language);
            this.lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, this.m_ICApi.Language);
            this.btnOK.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sOK, this.m_ICApi.Language);
            this.btnCancel.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCancel, this.m_ICApi.Language);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The card check and every APDU after it use this reader.
            this.m_Reader.SelectedReaderName = (string)this.cboReader.SelectedItem;
            // DialogResult OK tells the caller a name was stored just before.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // SelectedReaderName is left unchanged, so an earlier choice survives a cancel.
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
        /// DropDownList style in cboReader permits only listed names, never typed text.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager res = new ComponentResourceManager(typeof(frmReader));
            this.lblReader = new Label();
            this.cboReader = new ComboBox();
            this.btnCancel = new Button();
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
            // lblReader
            // 
            this.lblReader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.lblReader.AutoSize = true;
            this.lblReader.Location = new Point(15, 12);
            this.lblReader.Margin = new Padding(15, 10, 15, 0);
            this.lblReader.Name = "lblReader";
            this.lblReader.Size = new Size(439, 16);
            this.lblReader.TabIndex = 0;
            this.lblReader.Text = "請選擇讀卡機";
            // 
            // cboReader
            // 
            this.cboReader.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cboReader.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboReader.FormattingEnabled = true;
            this.cboReader.Location = new Point(15, 45);
            this.cboReader.Margin = new Padding(15, 5, 15, 5);
            this.cboReader.Name = "cboReader";
            this.cboReader.Size = new Size(439, 24);
            this.cboReader.TabIndex = 1;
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
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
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
            this.flowLayoutPanel1.Size = new Size(480, 222);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Controls.Add(this.lblReader, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cboReader, 0, 1);
            this.tableLayoutPanel1.Dock = DockStyle.Top;
            this.tableLayoutPanel1.Location = new Point(5, 5);
            this.tableLayoutPanel1.Margin = new Padding(5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.tableLayoutPanel1.Size = new Size(469, 80);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Controls.Add(this.btnCancel);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(10, 93);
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
            this.tblCYBERIO.Location = new Point(10, 154);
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
            // frmReader
            // 
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(9f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(480, 222);
            base.Controls.Add(this.flowLayoutPanel1);
            this.Font = new Font("新細明體", 12f, FontStyle.Regular, GraphicsUnit.Point, 136);
            this.ForeColor = Color.Black;
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Margin = new Padding(4);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmReader";
            base.ShowIcon = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "請選擇讀卡機";
            base.Load += new EventHandler(this.frmReader_Load);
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
