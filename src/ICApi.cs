/*
 * Runs one chip-card tax payment as a fixed chain of modal dialogs in PayTax. Each dialog receives
 * this object, and PayTax reads only each dialog's DialogResult and fields such as Rcode, so the
 * object carries the state from step to step. PayTax creates a fresh ICCardReader, clears the
 * per-payment fields with ResetParameter, and ends early with a status code when a step cancels or
 * fails. GenTxnData builds the fixed-width transfer record, LockCard and UnLockCard open and
 * release card connections, and Validate and ValidateVersion check inputs.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using TalvoZo.form;

namespace TalvoZo
{
    /// <summary>
    /// COM callers get no generated class interface, so they see only the members that _ICApi
    /// exposes.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class ICApi : TVApiBase, _ICApi
    {
        /// <summary>
        /// Created fresh in PayTax and always disposed and set to null in its finally block, so it
        /// does not outlive one payment; one that LockCard left is disposed before PayTax replaces
        /// it. LockCard and UnLockCard create one when it is null.
        /// </summary>
        public ICCardReader m_Reader = null;

        /// <summary>
        /// Per-payment values; ResetParameter sets every one of them to null at the start of each
        /// PayTax. GenTxnData pads m_TraBank and m_TraAccount, so both must be set before it runs
        /// or it throws.
        /// </summary>
        public string QueryKey;
        public XmlDocument QueryReqXml;
        public string TxnKey;
        public XmlDocument QueryRepXml;
        public string m_TraAccount;
        public string m_TraBank;

        public XmlDocument TxnReqXml;
        public XmlDocument TxnRepXml;

        public string m_SN { get; set; }
        public string m_TAC { get; set; }


        public ICApi()
        {
        }


        #region Override Interface Method

        /// <summary>
        /// Section headings are in English only when Language is exactly "1". A TxnReportHTML
        /// longer than 100 characters is cut to its first 100, followed by "..." and a note on a
        /// new line; a null report leaves the label without a line break.
        /// </summary>
        public override string Dump()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine((Language.Equals("1")) ? "[Input]" : "[輸入參數]");
            sb.AppendLine("Version: " + Version);
            sb.AppendLine("PaymentType: " + PaymentType);
            sb.AppendLine("CityID: " + CityID);
            sb.AppendLine("OrgID: " + OrgID);
            sb.AppendLine("TownID: " + TownID);
            sb.AppendLine("IdnBan: " + IdnBan);
            sb.AppendLine("TaxNo: " + TaxNo);
            sb.AppendLine("TaxMonth: " + TaxMonth);
            sb.AppendLine("PaymentDeadline: " + PaymentDeadline);
            sb.AppendLine("TaxAmount: " + TaxAmount);
            sb.AppendLine("PaymentDate: " + PaymentDate);
            sb.AppendLine("IncomeAmount: " + IncomeAmount);
            sb.AppendLine("Language: " + Language);
            sb.AppendLine("TaxUrl: " + TaxUrl);
            sb.AppendLine(new string('-', 60));
            sb.AppendLine();
            sb.AppendLine((Language.Equals("1")) ? "[Output]" : "[輸出值]");
            sb.AppendLine("PayedAmount: " + PayedAmount);
            sb.AppendLine("TxnAmount: " + TxnAmount);
            sb.AppendLine("Stan: " + Stan);
            sb.AppendLine("LastStan: " + LastStan);
            sb.AppendLine("TxnNo: " + TxnNo);
            sb.AppendLine("Rcode: " + Rcode);
            sb.AppendLine("RcodeDesc: " + RcodeDesc);
            sb.Append("TxnReportHTML: ");
            if (TxnReportHTML != null)
            {
                sb.AppendLine((TxnReportHTML.Length > 100) ?
                                   TxnReportHTML.Substring(0, 100) + "...\r\n" + ((Language.Equals("1")) ? "(Too long, Bypass)" : "(略)") : TxnReportHTML);
            }
            return sb.ToString();
        }

        public bool ValidateVersion()
        {
            if (!Version.Equals("2.0.0.2"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks the fields in a fixed order and stops at the first failure, writing a message
        /// that names that field into cause; cause is left untouched when everything passes. A null
        /// field throws instead of returning false.
        /// </summary>
        public bool Validate(ref string cause)
        {
            #region 支付種類
            if ( !(Regex.Match(PaymentType, @"^\d{5}$").Success) )
            {
                cause =  "PaymentType 不是 5 位數字";
                return false;
            }
            #endregion

            #region 縣市
            if (CityID.Length != 1)
            {
                cause = string.Format("CityID 長度不為 1，CityID:{0}", CityID);
                return false;
            }
            #endregion

            #region 地方稅法代號 
            if (!(Regex.Match(OrgID, @"^\d{2}$").Success))
            {
                cause = string.Format("OrgID 不是 2 位數字。OrgID: {0}", OrgID);
                return false;
            }
            #endregion

            #region 稅務類別
            // TownID must be two digits only when TaxNo is not blank; with a blank TaxNo any
            // TownID passes.
            if (!(Regex.Match(TownID, @"^\d{2}$").Success) && (!TaxNo.Trim().Equals((string.Empty))))
            {
                cause = string.Format("TownID 不是 2 位數字。TownID: {0}", TownID);
                return false;
            }
            #endregion

            #region 營業人統一編號/個人身分證號
            // Only the length is checked: 8 or 10 characters of any kind.
            if (IdnBan.Length != 10 && IdnBan.Length != 8)
            {
                cause =  string.Format("IdnBan 非身份證/統編格式。IdnBan: {0}", IdnBan);
                return false;
            }
            #endregion

            #region 稅籍編號
            // TaxNo may be blank; otherwise it must be exactly nine digits, so "12345678" fails.
            if ( !(Regex.Match(TaxNo, @"^\d{9}$").Success) && (!TaxNo.Trim().Equals(string.Empty)) )
            {
                cause =  string.Format("TaxNo 不是 9 位數字。TaxNo:{0}", TaxNo);
                return false;
            }
            #endregion

            #region 稅款所屬年月
            if (!(Regex.Match(TaxMonth, @"^\d{4}((0\d)|(1[012]))$").Success))
            {
                cause = string.Format("TaxMonth 不符合 YYYYMM (6 位數字)，TaxMonth:{0}", TaxMonth);
                return false;
            }
            #endregion

            #region 繳納期限
            if (!(Regex.Match(PaymentDeadline, @"^\d{4}((0\d)|(1[012]))([012]\d|3[01])$").Success))
            {
                cause = string.Format("PaymentDeadline 不符合 YYYYMMDD (8 位數字)，PaymentDeadline:{0}", PaymentDeadline);
                return false;
            }
            #endregion

            #region 納期金額
            // No padding is applied here, so TaxAmount must arrive already zero-filled:
            // "00000012345" passes and "12345" fails.
            if (!(Regex.Match(TaxAmount, @"^\d{11}$").Success))
            {
                cause = string.Format("TaxAmount 不是 11 位數字，TaxAmount:{0}", TaxAmount);
                return false;
            }
            #endregion

            #region 代收日期
            // PaymentDate may be blank; otherwise it must match the same YYYYMMDD pattern as
            // PaymentDeadline.
            if (!(Regex.Match(PaymentDate, @"^\d{4}((0\d)|(1[012]))([012]\d|3[01])$").Success) && (!PaymentDate.Trim().Equals(string.Empty)))
            {
                cause = string.Format("PaymentDate 不是 8 位數字，PaymentDate:{0}", PaymentDate);
                return false;
            }
            #endregion

            #region 所得總額
            // IncomeAmount may not be blank: it must be exactly 12 digits, e.g. "000000005000".
            if (!(Regex.Match(IncomeAmount, @"^\d{12}$").Success))
            {
                cause = string.Format("IncomeAmount 不是 12 位數字，IncomeAmount:{0}", IncomeAmount);
                return false;
            }
            #endregion

            #region Language
            // Language is compared untrimmed, so " 1" fails here.
            if (!(Language.Equals("1")) && !(Language.Equals("")))
            {
                cause = string.Format("Language 不是 1 或空白，Language:{0}", Language);
                return false;
            }
            #endregion

            return true;
        }

        #endregion


        #region 私有Method
        /// <summary>
        /// 清空值
        /// </summary>
        public void ResetParameter()
        {
            // Only fields declared in this class are cleared. Inherited values such as Stan,
            // TxnNo, TxnAmount and Rcode keep whatever the previous call left.
            QueryKey = null;
            QueryReqXml = null;
            TxnKey = null;
            QueryRepXml = null;
            m_TraAccount = null;
            m_TraBank = null;
            m_SN = null;
            m_TAC = null;
            TxnReqXml = null;
            TxnRepXml = null;
        }

        /// <summary>
        /// The 85 characters the card signs for its TAC and the 7020 transfer sends: Stan(10)
        /// TxnNo(7) PaymentType(5) IdnBan(10) PaymentDeadline(8) TaxNo(9) TaxMonth(6)
        /// TxnAmount(11) Bank(3) Account(16).
        /// </summary>
        internal string GenTxnData()
        {
            StringBuilder bDATA = new StringBuilder();
            // Padding never truncates, so the record has its fixed width only when every value
            // fits; e.g. TxnAmount "12345" becomes "00000012345". m_TraBank and m_TraAccount must
            // be non-null by now, because PayTax nulls them at its start.
            bDATA.Append(Stan.PadLeft(10, '0'));
            bDATA.Append(TxnNo.PadLeft(7, '0'));
            bDATA.Append(PaymentType.PadLeft(5, '0'));
            bDATA.Append(IdnBan.PadRight(10, ' '));
            bDATA.Append(PaymentDeadline.PadLeft(8, '0'));
            bDATA.Append(TaxNo.PadRight(9, ' '));
            bDATA.Append(TaxMonth.PadLeft(6, '0'));
            bDATA.Append(TxnAmount.PadLeft(11, '0'));
            bDATA.Append(m_TraBank.PadLeft(3, '0'));
            bDATA.Append(m_TraAccount.PadRight(16, ' '));
            return Convert.ToString(bDATA);
        }
        #endregion


        #region 公用Method

        /// <summary>
        /// 進行晶片卡繳稅作業
        /// </summary>
        public int PayTax()
        {
            // Returns 0 when Rcode is RCODE_4001 after the result dialog and 1 on failure or
            // exception. It returns 2 on a cancel, 3 when the query confirmation is cancelled with
            // RCODE_9998, and -1 when that dialog returns Ignore. The steps below run in the order
            // of the payment.
            try
            {
                if (Language.Trim() != "1")
                {
                    Language = "";
                }

                // Results are cleared so that the finally block and callers only see messages from
                // this call.
                MessageCode = 0;
                ErrorMessage = string.Empty;
                RcodeDesc = string.Empty;

                #region 選擇讀卡機

                if (m_Reader != null)
                {
                    m_Reader.Dispose();
                }
                m_Reader = new ICCardReader(this);
                ResetParameter();  //此為清空屬性欄位值

                using (frmReader frmReader1 = new frmReader(this))
                {
                    //初始化讀卡機
                    if (m_Reader == null)  //完全沒任何卡機資訊
                    {
                        MessageCode = m_Reader.uErrCode;
                        ErrorMessage = m_Reader.sErrMessage;
                        return 1;
                    }
                    // A zero ContextHandle means there is no reader context yet. InitialReader
                    // must succeed before ReaderNames can be offered, and its error code and
                    // message become the result.
                    if (m_Reader.ContextHandle == IntPtr.Zero)
                    {
                        if (m_Reader.InitialReader() != 0)  //如果InitialReader失敗進入這判斷式
                        {
                            MessageCode = m_Reader.uErrCode;
                            ErrorMessage = m_Reader.sErrMessage;
                            return 1;
                        }
                    }
                    // The reader list dialog is shown only while no reader is selected. A
                    // SetReaderName failure shows a message box and returns 1 with MessageCode
                    // still 0 and ErrorMessage empty, so RcodeDesc also ends empty.
                    if (m_Reader.SelectedReaderName == null)   //帶入自定義型別SetReader開啟畫面
                    {
                        if (frmReader1.SetReaderName(m_Reader.ReaderNames) != 0)
                        {
                            MessageBox.Show(@"SelectedReaderName Error");
                            return 1;
                        }
                        //如果操作者按下取消按
                        if (frmReader1.ShowDialog() == DialogResult.Cancel)
                        {
                            MessageCode = ErrorCode.URERROR_USER_CANCELED;
                            ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_USER_CANCELED, Language);
                            return 2;
                        }
                    }
                }
                #endregion

                #region 檢查晶片卡置入

                // A cancel at this check or at the query PIN step returns 2 with
                // URERROR_OTHER_CANCELED; the finally block copies the cancel text into RcodeDesc.
                using (frmChkCardInsert frmChkCardInsert1 = new frmChkCardInsert(this))
                {
                    if (frmChkCardInsert1.ShowDialog() == DialogResult.Cancel)
                    {
                        MessageCode = ErrorCode.URERROR_OTHER_CANCELED;
                        ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_CANCELED, Language);
                        return 2;
                    }
                }
                #endregion

                #region 查詢晶片卡轉帳帳號

                using (frmQryVerifyPIN frmQryVerifyPIN1 = new frmQryVerifyPIN(this))
                {
                    if (frmQryVerifyPIN1.ShowDialog() == DialogResult.Cancel)
                    {
                        MessageCode = ErrorCode.URERROR_OTHER_CANCELED;
                        ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_CANCELED, Language);
                        return 2;
                    }
                }
                #endregion

                #region 交易資料確認

                string msg = string.Empty;
                // A validation failure returns 1 with its message before any wait or confirmation
                // dialog opens.
                if (!(CheckTxnData(out msg)))
                {
                    ErrorMessage = msg;
                    MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                    return 1;
                }
                using (frmWaitIC1 frmWaitIC11 = new frmWaitIC1(this))
                {
                    // Ignore from either wait dialog returns 1 without setting MessageCode or
                    // ErrorMessage here, so the result carries whatever is already in them.
                    if (frmWaitIC11.ShowDialog() == DialogResult.Ignore)
                    {
                        return 1;
                    }
                }
                using (frmQryConfirmIC frmQryConfirmIC1 = new frmQryConfirmIC(this))
                {
                    // Cancel depends on Rcode. A query that did not end in RCODE_4001 is a failure
                    // (3 for RCODE_9998, otherwise 1), while a cancel after RCODE_4001 returns 2.
                    // Ignore returns -1 with no messages set here, and any other result continues.
                    switch (frmQryConfirmIC1.ShowDialog())
                    {
                        case DialogResult.Cancel:
                            if (Rcode != ErrorCode.RCODE_4001)
                            {
                                MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                                if (Rcode == ErrorCode.RCODE_9998)
                                {
                                    ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_VERSION_ERROR, Language);
                                    return 3;
                                }
                                ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_TRANSACTION_ERROR, Language);
                                return 1;
                            }
                            MessageCode = ErrorCode.URERROR_OTHER_CANCELED;
                            ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_CANCELED, Language);
                            RcodeDesc = ErrorMessage;
                            return 2;
                        case DialogResult.Ignore:
                            return -1;
                    }
                }

                using (frmTxnConfirmIC frmTxnConfirmIC1 = new frmTxnConfirmIC(this))
                {
                    if (frmTxnConfirmIC1.ShowDialog() == DialogResult.Cancel)
                    {
                        MessageCode = ErrorCode.URERROR_OTHER_CANCELED;
                        ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_CANCELED, Language);
                        RcodeDesc = ErrorMessage;
                        return 2;
                    }
                }
                #endregion

                #region 轉帳交易

                using (frmTxnVerifyPIN frmTxnVerifyPIN1 = new frmTxnVerifyPIN(this))
                {
                    // Ignore and None both end with 1; OK or any other result goes on to the
                    // second wait dialog.
                    switch (frmTxnVerifyPIN1.ShowDialog())
                    {
                        case DialogResult.Cancel:
                            MessageCode = ErrorCode.URERROR_OTHER_CANCELED;
                            ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_CANCELED, Language);
                            RcodeDesc = ErrorMessage;
                            return 2;
                        case DialogResult.Ignore:
                        case DialogResult.None:
                            return 1;
                    }
                }
                using (frmWaitIC2 frmWaitIC21 = new frmWaitIC2(this))
                {
                    if (frmWaitIC21.ShowDialog() == DialogResult.Ignore)
                    {
                        return 1;
                    }
                }
                // The result dialog's own DialogResult is ignored; success depends only on Rcode
                // being RCODE_4001 after it closes.
                using (frmResultIC frmResultIC1 = new frmResultIC(this))
                {
                    frmResultIC1.ShowDialog();
                    if (Rcode != ErrorCode.RCODE_4001)
                    {
                        MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                        ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_FAILURE, Language);
                        return 1;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Only RcodeDesc takes the exception text. MessageCode and ErrorMessage keep what
                // they held when the exception was thrown.
                if (RcodeDesc == string.Empty)
                {
                    RcodeDesc = ex.Message;
                }
                return 1;
            }
            finally
            {
                // finally runs on every return above, so RcodeDesc falls back to ErrorMessage on
                // each early exit as well. For example, a cancel at the card-insert check leaves
                // the cancel text in both fields.
                if (RcodeDesc == string.Empty)
                {
                    RcodeDesc = ErrorMessage;
                }

                if (m_Reader != null)
                {
                    m_Reader.Dispose();
                }

                m_Reader = null;
            }
            return 0;
        }


        /// <summary>
        /// 鎖卡
        /// </summary>
        public int LockCard()
        {
            // Returns -1 when the reader cannot be initialized, 1 when connecting to a card fails,
            // and 0 when every listed reader connected. A card and context that an earlier
            // LockCard holds are released, then the context is reset to zero, which forces a new
            // initialization.
            uint dwActiveProtocol = 0;
            string sMessage = string.Empty;
            try
            {
                MessageCode = 0;
                ErrorMessage = string.Empty;

                if (m_Reader == null)
                    m_Reader = new ICCardReader(this);

                if (m_Reader.ContextHandle != IntPtr.Zero)
                    m_Reader.DisconnectCard(m_Reader.CardHandle, ref dwActiveProtocol, ref sMessage);
                m_Reader.ContextHandle = IntPtr.Zero;

                //初始化讀卡機裝置
                MessageCode = m_Reader.InitialReader();
                // On failure the InitialReader code stays in MessageCode and ErrorMessage is left
                // empty.
                if (MessageCode != 0)
                {
                    return -1;
                }

                //列舉讀卡機連接卡片
                long result;
                // CardHandle and ActiveProtocol are overwritten for each reader in ReaderNames, so
                // after the loop they hold the last reader's values. The first failing reader
                // stops the loop and its message becomes ErrorMessage.
                foreach (string sReaderName in m_Reader.ReaderNames)
                {
                    MessageCode = result = m_Reader.ConnectCard(
                        m_Reader.ContextHandle,
                        sReaderName,
                        out m_Reader.CardHandle,
                        out m_Reader.ActiveProtocol,
                        ref dwActiveProtocol,
                        ref sMessage);
                    if (result != 0)
                    {
                        ErrorMessage = sMessage;
                        return 1;
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                // An exception also gives 1, the same value as a failed connection, with
                // MessageCode left at its last value.
                if (ErrorMessage == string.Empty)
                {
                    ErrorMessage = ex.Message;
                }
            }
            return 1;
        }

        /// <summary>
        /// 解鎖
        /// </summary>
        public int UnLockCard()
        {
            // Returns 0 after DisconnectCard succeeds. It returns 1 when the disconnect fails,
            // when ContextHandle is zero, or when an exception is thrown.
            uint dwActiveProtocol = 0;
            string sMessage = string.Empty;
            try
            {
                MessageCode = 0;
                ErrorMessage = string.Empty;

                if (m_Reader == null)
                    m_Reader = new ICCardReader(this);

                if (m_Reader.ContextHandle != IntPtr.Zero)
                {
                    MessageCode = m_Reader.DisconnectCard(
                        m_Reader.CardHandle,
                        ref dwActiveProtocol,
                        ref sMessage);
                    if (MessageCode != 0)
                    {
                        ErrorMessage = sMessage;
                        return 1;
                    }

                }
                else
                {
                    // URERROR_OTHER_NOT_USED is one of the codes for which GetMessage returns
                    // ErrorMessage, so callers get "No connection" back from it.
                    MessageCode = ErrorCode.URERROR_OTHER_NOT_USED;
                    ErrorMessage = @"No connection";
                    return 1;
                }

                return 0;
            }
            catch (Exception ex)
            {
                if (ErrorMessage == string.Empty)
                {
                    ErrorMessage = ex.Message;
                }
            }
            return 1;
        }
        
        /// <summary>
        /// Uses the same mapping as CardApi.GetMessage: the three generic codes return the current
        /// ErrorMessage, and any other code goes through CultureInfo.GetUIMessage with the current
        /// Language.
        /// </summary>
        public string GetMessage(long errCode)
        {
            try
            {
                string rtnMessage = string.Empty;
                if (errCode == ErrorCode.URERROR_OTHER_FAILURE ||
                    errCode == ErrorCode.URERROR_OTHER_NOT_USED ||
                    errCode == ErrorCode.URERROR_OTHER_INVALID_PARM)
                {
                    rtnMessage = ErrorMessage;
                }
                else
                {
                    rtnMessage = CultureInfo.GetUIMessage(errCode, Language);
                }
                return rtnMessage;
            }
            catch (Exception ex)
            {
                throw new Exception("ICApi.GetMessage(" + errCode.ToString() + ") Error: "+ ex.Message);
            }
        }
        #endregion
    }
}
