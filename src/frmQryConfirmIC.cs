/*
 * Shows a payment-confirmation dialog for a card reader session. On load it fills the account list
 * from the reader's EF1001 entries and reads the query reply XML held by the ICApi. It decrypts
 * that reply's HTML display and data nodes with the query key and writes the parsed transaction
 * fields back into the ICApi. The buttons and the FormClosing handler share _dialog_result, so the
 * dialog returns OK when payment is needed, Ignore when nothing is owed, and Cancel when declined.
 */
namespace TalvoZo
{
    using System;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;

    using EBTAX;
    using System.Text;

    public partial class frmQryConfirmIC : Form
    {
        /// <summary>
        /// ORed into the window class style by CreateParams below; this Win32 class-style bit
        /// removes the close command, so the dialog is ended through its buttons.
        /// </summary>
        private const int CP_NOCLOSE_BUTTON = 0x00000200;
        private XmlDocument m_QueryRep; //查詢結果回覆XML     
        /// <summary>
        /// Holds the chosen outcome as an int: it starts as OK in the constructor, is set by the
        /// button handlers, and is copied into DialogResult by FormClosing.
        /// </summary>
        private int _dialog_result;

        protected override CreateParams CreateParams {
            get {
                CreateParams baseParams = base.CreateParams;
                baseParams.ClassStyle = baseParams.ClassStyle | CP_NOCLOSE_BUTTON;
                return baseParams;
            }
        }

        /// <summary>
        /// Shared with the caller: Load reads its reply XML, query key and language, and writes
        /// Stan, amounts, codes and messages back into it.
        /// </summary>
        ICApi m_ICApi
        {
            get;
            set;
        }

        ICCardReader m_Reader
        {
            get;
            set;
        }

        /// <summary>
        /// Cleared on load when the decoded amount owed is zero or less, which makes OK return
        /// Ignore instead of OK.
        /// </summary>
        bool isNeedPay
        {
            get;
            set;
        }

        /// <summary>
        /// icapi must not be null, since its reader is read here; QueryRepXml is only read later in
        /// Load.
        /// </summary>
        public frmQryConfirmIC(ICApi icapi)
        {
            this.m_ICApi = icapi;
            this.m_Reader = icapi.m_Reader;
            isNeedPay = true;
            _dialog_result = (int)DialogResult.OK;
            InitializeComponent();            
        }

        private void frmQryConfirmIC_Load(object sender, EventArgs e)
        {
            this.lblCYBERIO.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCYBERIO, m_ICApi.Language);
            this.btnOK.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sOK, m_ICApi.Language);
            this.btnCancel.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sCancel, m_ICApi.Language);
            this.lblAccountIn.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sSelectAccount, m_ICApi.Language);
            this.Text = CultureInfo.GetLanMessage(CultureInfo.UI.sQueryConfirm, m_ICApi.Language);

            this.btnOK.Enabled = true;
            this.btnCancel.Enabled = true;

            if (this.m_ICApi.QueryRepXml != null)
            {                               
                // Element 0 of EF1001 holds a count, and entries from index 3 up to that count are
                // accounts. For example, "5" gives iTranAccount 6 and adds entries 3, 4 and 5,
                // while a count of 2 or less adds none.
                int iTranAccount = Convert.ToInt32(this.m_Reader.EF1001[0]) + 1;
                if (iTranAccount > 3)
                {
                    for (int i = 3; i < iTranAccount; i++)
                    {
                        if (this.m_Reader.EF1001[i] != null) {
                            this.cboAccount.Items.Add(this.m_Reader.EF1001[i]);
                        }
                    }
                    // Shows the validated first account and records element 1 as the transfer
                    // bank.
                    this.cboAccount.Text = this.m_ICApi.validate(this.cboAccount.Items[0].ToString());
                    m_ICApi.m_TraBank = this.m_Reader.EF1001[1];
                }

                m_QueryRep = this.m_ICApi.QueryRepXml;
                string _rcode = m_QueryRep.SelectSingleNode("/MSG_REP/RCODE").InnerText;
                m_ICApi.Rcode = _rcode;
                // Any reply code other than 4001 disables OK here. The 118-character branch below
                // re-enables OK in both of its cases, so this only lasts when the data has another
                // length.
                if (!_rcode.Equals(ICApi.ErrorCode.RCODE_4001))
                {
                    this.btnOK.Enabled = false;
                    this.btnCancel.Enabled = true;
                }

                
                string rcode_desc = m_QueryRep.SelectSingleNode("/MSG_REP/RCODE_DESC").InnerText;
                // RCODE_DESC is only hex-encoded UTF-16 text, while DISPLAY and DATA must first be
                // 3DES-decrypted with QueryKey.
                m_ICApi.RcodeDesc = Encoding.Unicode.GetString(TripleDES.FromHexString(rcode_desc));

                //HTML Display
                string Display = m_QueryRep.SelectSingleNode("/MSG_REP/DISPLAY").InnerText;
                // Decrypting with QueryKey yields a hex string, which is turned into bytes and
                // read as UTF-16 HTML.
                string strHTML = Encoding.Unicode.GetString(TripleDES.FromHexString(TripleDES.Decrypt3DES2HexString(Display, this.m_ICApi.QueryKey))); 
                this.DisplayHTML(strHTML);

                //EF1002 node
                string strEFNode1002 = m_QueryRep.SelectSingleNode("/MSG_REP/DATA").InnerText;
                string strEF1002 = TripleDES.Decrypt3DES2HexString(strEFNode1002, this.m_ICApi.QueryKey);

                //Stan
                Int16 sLen;
                string LAsciiData;
                string STAN;
                string TxnNo;
                string LTranAmt;
                string LLastSTAN;
         
                // The first four hex digits are read as a 16-bit length; the remaining hex is
                // decoded as the ASCII record text.
                sLen = Convert.ToInt16(strEF1002.Substring(0, 4), 16);
                LAsciiData = Encoding.ASCII.GetString(TripleDES.FromHexString(strEF1002.Substring(4)));

                if (LAsciiData.Length == 118)
                { 
                    string regString;
                    // Twelve fixed-width fields totalling 114 characters. Regex.Split puts the
                    // empty text before the match at index 0, the captures at 1 to 12 and the 4
                    // leftover characters last. So values[1] is characters 0-9, values[2] is
                    // 10-16, values[5] is 35-44 and values[7] is 59-74.
                    regString = @"(.{10})(.{7})(.{14})(.{4})(.{10})(.{14})(.{16})(.{5})(.{8})(.{8})(.{14})(.{4})";

                    string[] values = Regex.Split(LAsciiData, regString, RegexOptions.Singleline);
                 
                    STAN = values[1];
                    TxnNo = values[2];
                    LLastSTAN = values[5];
                    LTranAmt = values[7];

                    m_ICApi.Stan = STAN;
                    // The 16-digit amount is divided by 100 with integer division, dropping cents:
                    // "0000000000123456" becomes 1234 and is stored as "00000001234".
                    m_ICApi.TxnAmount = string.Format("{0:D11}", Convert.ToInt64(LTranAmt)/100);
                    m_ICApi.LastStan = LLastSTAN;
                    
                    m_ICApi.TxnNo = TxnNo;
                    m_ICApi.Rcode = _rcode;              
                    // The paid amount is TaxAmount minus TxnAmount, so 5000 minus 1234 gives
                    // "00000003766".
                    m_ICApi.PayedAmount = string.Format("{0:D11}", Convert.ToInt64(this.m_ICApi.TaxAmount.Trim()) - Convert.ToInt64(m_ICApi.TxnAmount.Trim()));
                    // Nothing is owed, so Stan is cleared and Cancel is disabled, leaving only
                    // acknowledgement. The no-need code and message are recorded, and an empty
                    // RcodeDesc takes that message.
                    if (Convert.ToInt64(m_ICApi.TxnAmount) <= 0)
                    {
                        //沒有欠稅   
                        m_ICApi.Stan = string.Empty;                        
                        isNeedPay = false;
                        this.btnCancel.Enabled = false;
                        this.btnOK.Enabled = true;
                        m_ICApi.MessageCode = ICApi.ErrorCode.ERROR_OTHER_NO_NEED;
                        m_ICApi.ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_NO_NEED, m_ICApi.Language);
                        if (m_ICApi.RcodeDesc == string.Empty)
                        {
                            m_ICApi.RcodeDesc = m_ICApi.ErrorMessage;
                        }
                    }
                    else
                    {
                        isNeedPay = true;
                        this.btnCancel.Enabled = true;
                        this.btnOK.Enabled = true;
                    } 
                }
                
                }
            }

        //傳送Web 文字
        private void DisplayHTML(string html)
        {
            // Going to about:blank and writing empty text clears any earlier page before
            // DocumentText loads the new HTML; Document is null until the control has loaded
            // something.
            webBrowserQry.Navigate("about:blank");
            if (webBrowserQry.Document != null)
            {
                webBrowserQry.Document.Write(String.Empty);
            }
            webBrowserQry.DocumentText = html;
           
        }

        //Event Handle
        private void btnOK_Click(object sender, EventArgs e)
        {            
            // OK when payment is due, Ignore when the load found nothing owed.
            _dialog_result = isNeedPay ? (int)DialogResult.OK : (int)DialogResult.Ignore;
            // Set here too: Mono raises FormClosing for the button's own DialogResult before this
            // handler runs, and ShowDialog returns the last DialogResult set.
            this.DialogResult = (DialogResult)_dialog_result;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _dialog_result = (int)DialogResult.Cancel;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        
        private void cboAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            string outC = "";
            // Validate_Text derives the account from the combo box through outC, and each
            // selection change replaces m_TraAccount with it.
            this.m_ICApi.Validate_Text(this.cboAccount, out outC);
            this.m_ICApi.m_TraAccount = outC;
        }

        private void webBrowserQry_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Runs after every page finishes loading, including the blank page from DisplayHTML,
            // and sends the FontSize command with value 24 to the document.
            webBrowserQry.Document.ExecCommand("FontSize", false, "24");
        }

        // 強制將視窗關閉
        private void frmQryConfirmIC_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Copies _dialog_result into DialogResult on every close path, so the form returns the
            // outcome the handlers chose. Values outside the three cases give OK, as does closing
            // without a click, since the constructor starts it at OK.
            switch (_dialog_result)
            {
                case (int)DialogResult.OK:
                    this.DialogResult = DialogResult.OK;
                    break;
                case (int)DialogResult.Cancel:
                    this.DialogResult = DialogResult.Cancel;
                    break;
                case (int)DialogResult.Ignore:
                    this.DialogResult = DialogResult.Ignore;
                    break;
                default:
                    this.DialogResult = DialogResult.OK;
                    break;
            }
        }
    }
}
