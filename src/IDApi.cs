/*
 * Pays a tax from a bank account in two host exchanges made on one object. PayTaxID checks the
 * amount, sets pcode and shows a wait dialog for the 7050 query, then a confirm dialog, then sets
 * pcode again for the 7060 transfer and shows the result dialog. Each dialog is handed this
 * object, and Query and Txn report only through its fields. Query stores the Stan, TxnNo and
 * amount that Txn sends back, so Txn needs a successful Query first. Exchange does the request and
 * reply for both steps.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using TalvoZo.form;

namespace TalvoZo
{
    /// <summary>
    /// COM-visible class for tax payment from a bank account: amount query, bank and account
    /// choice, transfer and receipt, all through a chain of dialogs.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class IDApi : TVApiBase, _IDApi
    {
        /// <summary>
        /// The PCODE frmWaitID runs next: 7050 query or 7060 transfer.
        /// </summary>
        public string pcode = string.Empty;
        /// <summary>
        /// Taken from TaxUrl in PayTaxID, since the page gives no other address.
        /// </summary>
        public string bankListURL = string.Empty;
        /// <summary>
        /// [i, 0] bank code, [i, 1] bank name, as GetBankList read them.
        /// </summary>
        public string[,] bankList;
        /// <summary>
        /// Sent padded with leading zeros to three characters in the 7060 request; Dump prints it
        /// with bankName.
        /// </summary>
        public string bankID = string.Empty;
        public string bankName = string.Empty;
        /// <summary>
        /// Sent padded on the right with spaces to 16 characters in the 7060 request.
        /// </summary>
        public string bankAccount = string.Empty;
        /// <summary>
        /// Display text apiSpec held after the 7050 reply; txnRepDisplay keeps the 7060 one, which
        /// is also copied to TxnReportHTML.
        /// </summary>
        public string qryRepDisplay = string.Empty;
        public string txnRepDisplay = string.Empty;


        public IDApi()
        {
        }


        #region 公用Method

        /// <summary>
        /// Returns 0 when the transfer went through, 1 on failure, 2 when the user cancels, and 3
        /// on a version error (Rcode 9998).
        /// </summary>
        public int PayTaxID()
        {
            try
            {
                // Any value but "1" becomes empty, and that empty value is what the messages and
                // Dump then get.
                if (Language.Trim() != "1")
                {
                    Language = "";
                }

                MessageCode = 0;
                ErrorMessage = string.Empty;
                RcodeDesc = string.Empty;
                // Clears the results of an earlier call on the same object, so a failed run
                // reports nothing left over from before.
                bankID = bankName = bankAccount = string.Empty;
                qryRepDisplay = txnRepDisplay = string.Empty;
                // Trailing slashes are removed first, so a TaxUrl with or without one gives a
                // single slash before BankList.
                bankListURL = TaxUrl.TrimEnd('/') + "/BankList";

                string msg = string.Empty;
                if (!(CheckTxnData(out msg)))
                {
                    ErrorMessage = msg;
                    MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                    return 1;
                }

                #region 查詢應繳稅額
                // The wait dialog runs Query, which reports only through the fields, so a
                // non-empty ErrorMessage means the exchange itself failed.
                pcode = CultureInfo.PCODE_IDQRY;
                using (frmWaitID frmWaitID1 = new frmWaitID(this))
                {
                    frmWaitID1.ShowDialog();
                }
                if (ErrorMessage != string.Empty)
                {
                    MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                    return 1;
                }

                using (frmQryConfirmID frmQryConfirmID1 = new frmQryConfirmID(this))
                {
                    // Only Cancel is tested; any other result goes on to the transfer.
                    if (frmQryConfirmID1.ShowDialog() == DialogResult.Cancel)
                    {
                        // As in ICApi.PayTax: Cancel after a failed query is the query's failure.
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
                    }
                }
                #endregion

                #region 轉帳交易
                // Stan, TxnNo and TxnAmount from the query are still in the properties here and go
                // into the 7060 request.
                pcode = CultureInfo.PCODE_IDTXN;
                using (frmWaitID frmWaitID2 = new frmWaitID(this))
                {
                    frmWaitID2.ShowDialog();
                }
                if (ErrorMessage != string.Empty)
                {
                    MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                    return 1;
                }

                using (frmResultID frmResultID1 = new frmResultID(this))
                {
                    frmResultID1.ShowDialog();
                }
                // The result dialog is shown whatever the outcome; only after it does a non-4001
                // Rcode turn the call into a failure.
                if (Rcode != ErrorCode.RCODE_4001)
                {
                    MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                    ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_FAILURE, Language);
                    return 1;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Keeps a host description already set and falls back to the exception text;
                // MessageCode keeps whatever the failing step set.
                if (RcodeDesc == string.Empty)
                {
                    RcodeDesc = ex.Message;
                }
                return 1;
            }
            finally
            {
                // Runs on every return, so a failure without host text still leaves RcodeDesc
                // holding the error message, while a host description, when there is one, stays.
                if (RcodeDesc == string.Empty)
                {
                    RcodeDesc = ErrorMessage;
                }
            }
            return 0;
        }

        /// <summary>
        /// 7050: asks the host what is still owed for the tax. Never throws; failures end in
        /// MessageCode and ErrorMessage.
        /// </summary>
        public void Query()
        {
            try
            {
                // Exchange sets Rcode from the reply before these fields are read; an empty reply
                // throws with the host query message already in ErrorMessage.
                byte[] responseArray = Exchange(CultureInfo.PCODE_IDQRY, GenTaxData(), CultureInfo.UI.sERROR_OTHER_HOST_QUERY);
                qryRepDisplay = apiSpec.RepDisplay;

                //Stan, TxnNo
                Stan = Encoding.Default.GetString(responseArray, 2, 10);
                TxnNo = Encoding.Default.GetString(responseArray, 12, 7);
                if (Rcode != ErrorCode.RCODE_4001)
                {
                    // Other replies stop after TxnNo.
                    return;
                }
                // Reply layout from offset 0: two bytes not read here, Stan 2-11, TxnNo 12-18,
                // amount owed 19-29, LastStan 30-39.
                TxnAmount = ReadAmount(responseArray, 19);
                LastStan = Encoding.Default.GetString(responseArray, 30, 10);
                // What was already paid is the tax amount minus what is still owed, zero-padded to
                // 11 digits: TaxAmount 1500 and TxnAmount 1200 give 00000000300.
                PayedAmount = string.Format("{0:D11}", Convert.ToInt64(TaxAmount.Trim()) - Convert.ToInt64(TxnAmount));
            }
            catch (Exception ex)
            {
                // MessageCode becomes the general failure even when Exchange or ReadAmount set the
                // parameter code, but their more specific ErrorMessage is kept.
                MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                if (ErrorMessage == string.Empty)
                {
                    ErrorMessage = ex.Message;
                }
            }
        }

        /// <summary>
        /// 7060: transfers the amount the query named from the chosen bank and account, on the
        /// key the query's reply carried. Never throws.
        /// </summary>
        public void Txn()
        {
            try
            {
                // With each field at its width this is the 74-character tax data plus 10+7+11+3+16
                // = 47, so 121 characters; padding never shortens, so a longer value shifts every
                // field after it.
                string data = GenTaxData() + Stan.PadLeft(10, '0') + TxnNo.PadLeft(7, '0') + TxnAmount.PadLeft(11, '0')
                              + bankID.PadLeft(3, '0') + bankAccount.PadRight(16, ' ');
                byte[] responseArray = Exchange(CultureInfo.PCODE_IDTXN, data, CultureInfo.UI.sERROR_OTHER_HOST_TRANS);
                txnRepDisplay = apiSpec.RepDisplay;
                // Set before the Rcode test, so a refused transfer still leaves its display text
                // here.
                TxnReportHTML = txnRepDisplay;
                if (Rcode != ErrorCode.RCODE_4001)
                {
                    return;
                }
                // Same offsets as the query reply, except that 30-40 is taken as the paid amount
                // as sent, with no trimming or parsing.
                Stan = Encoding.Default.GetString(responseArray, 2, 10);
                TxnNo = Encoding.Default.GetString(responseArray, 12, 7);
                TxnAmount = ReadAmount(responseArray, 19);
                PayedAmount = Encoding.Default.GetString(responseArray, 30, 11);
            }
            catch (Exception ex)
            {
                MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                if (ErrorMessage == string.Empty)
                {
                    ErrorMessage = ex.Message;
                }
            }
        }

        /// <summary>
        /// Reads the bank list at url, one bank a line: a 3-character code, then the name.
        /// Returns how many banks bankList holds, 0 when none could be read.
        /// </summary>
        public int GetBankList(string url)
        {
            try
            {
                // The list comes from the given url with a plain GET, not through SendRequest.
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "GET";
                string responseMessage = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    Validate_StreamReader(reader, out responseMessage);
                }

                // Both CR and LF split, and empty entries are dropped, so CRLF endings and blank
                // lines add no banks.
                string[] lines = responseMessage.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                bankList = new string[lines.Length, 2];
                for (int i = 0; i < lines.Length; i++)
                {
                    // A line shorter than three characters throws here, which the catch turns into
                    // 0; bankList then holds the new, partly filled array.
                    bankList[i, 0] = lines[i].Substring(0, 3);
                    bankList[i, 1] = lines[i].Substring(3).Trim();
                }
                return lines.Length;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public string GetMessage(long errCode)
        {
            try
            {
                string rtnMessage = string.Empty;
                // For these three codes the text is whatever the last call stored in ErrorMessage,
                // where failures keep their specific reason; other codes are looked up in
                // CultureInfo for Language.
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
                throw new Exception("IDApi.GetMessage(" + errCode.ToString() + ") Error: " + ex.Message);
            }
        }

        #endregion


        #region 私有Method

        /// <summary>
        /// Sends one request of the pair and returns the reply's data, with Rcode and RcodeDesc
        /// set. An empty reply throws with the given host error.
        /// </summary>
        private byte[] Exchange(string reqPcode, string data, CultureInfo.UI hostError)
        {
            // apiSpec serves both steps, so all three fields are set before GenerateRequest builds
            // the message from them.
            apiSpec.bDATA = apiSpec.ConvertReqData(data);
            apiSpec.PCODE = reqPcode;
            apiSpec.ClientVersion = Version;
            string responseMessage = SendRequest(apiSpec.GenerateRequest());
            if (responseMessage == string.Empty)
            {
                MessageCode = ErrorCode.URERROR_OTHER_INVALID_PARM;
                ErrorMessage = CultureInfo.GetLanMessage(hostError, Language);
                throw new Exception(ErrorMessage);
            }
            byte[] responseArray = apiSpec.ParseResponse(responseMessage);
            // Rcode and RcodeDesc are set before callers read anything from responseArray, so
            // PayTaxID sees a host refusal even when Query returns early.
            Rcode = apiSpec.RepRcode;
            RcodeDesc = apiSpec.RepDesc;
            return responseArray;
        }

        /// <summary>
        /// An 11-character amount with its leading zeros removed, as CardTxn treats TxnAmount.
        /// </summary>
        private string ReadAmount(byte[] responseArray, int index)
        {
            // Eleven characters from index, trimmed: 00000001200 becomes 1200, and a blank or
            // non-numeric field throws with the amount error.
            string amount = Encoding.Default.GetString(responseArray, index, 11).Trim();
            long lAmount = 0;
            if (!long.TryParse(amount, out lAmount))
            {
                MessageCode = ErrorCode.URERROR_OTHER_INVALID_PARM;
                ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_AMOUNT_ERROR, Language);
                throw new Exception(ErrorMessage);
            }
            return Convert.ToString(lAmount);
        }

        #endregion


        #region Override Interface Method

        /// <summary>
        /// Labels are English when Language is "1" and Chinese otherwise; card-only inputs such as
        /// CardNo are not printed.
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
            sb.AppendLine("Bank: " + bankID + " " + bankName);
            sb.AppendLine("Account: " + bankAccount);
            sb.AppendLine("PayedAmount: " + PayedAmount);
            sb.AppendLine("TxnAmount: " + TxnAmount);
            sb.AppendLine("Stan: " + Stan);
            sb.AppendLine("LastStan: " + LastStan);
            sb.AppendLine("TxnNo: " + TxnNo);
            sb.AppendLine("Rcode: " + Rcode);
            sb.AppendLine("RcodeDesc: " + RcodeDesc);
            sb.Append("TxnReportHTML: ");
            // A report longer than 100 characters is cut to its first 100, followed by a note in
            // the chosen language.
            sb.AppendLine((TxnReportHTML.Length > 100) ?
                               TxnReportHTML.Substring(0, 100) + "...\r\n" + ((Language.Equals("1")) ? "(Too long, Bypass)" : "(略)") : TxnReportHTML);
            return sb.ToString();
        }

        #endregion
    }
}
