/*
 * Runs one credit-card tax payment. PayTaxCard shows the card details for confirmation, opens a
 * wait dialog, and then maps the shared result fields to a numeric status. CardTxn builds a
 * request from GenCardTxnData's fixed-width record, posts it to TaxUrl, and parses the reply into
 * Stan, TxnNo, the Last* fields and the current result fields. Results travel only through
 * inherited properties such as Rcode, RcodeDesc, ErrorMessage and MessageCode, so PayTaxCard
 * clears them before the dialog runs. GetMessage turns a MessageCode back into text, and Dump
 * lists inputs and results.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using TalvoZo.form;

namespace TalvoZo
{
    /// <summary>
    /// COM callers get no generated class interface, so they see only the members that _CardApi
    /// exposes.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class CardApi : TVApiBase, _CardApi
    {

        public CardApi()
        {
        }


        #region 公用Method

        /// <summary>
        /// Returns 0 on success and 1 on failure or exception. It returns 2 when the confirmation
        /// dialog is cancelled, 3 for RCODE_9998, 4 when a RCODE_4001 reply carries a non-zero
        /// LastStan, and 5 when any other code except "0101" does. Exceptions never escape: they
        /// end as status 1 with the messages filled in.
        /// </summary>
        public int PayTaxCard()
        {
            int rtnV = 0;
            try
            {
                // Only "1", ignoring surrounding spaces, is kept; any other value becomes empty
                // before it is passed to GetLanMessage.
                if (Language.Trim() != "1")
                {
                    Language = "";
                }
                // The result fields are cleared first so that the later checks on an empty
                // ErrorMessage or RcodeDesc only see values set during this call. LastStan starts
                // as all zeros (no earlier payment) for a reply that does not carry it.
                MessageCode = 0;
                ErrorMessage = string.Empty;
                RcodeDesc = string.Empty;
                LastStan = "0000000000";

                #region 確認交易資料
                frmTxnConfirmCard frmTxnConfirmCard1 = new frmTxnConfirmCard(this);
                // CardNo is stored back padded to 16 characters, so the four Substring calls stay
                // inside it. The padded value is also what the request record and Dump see later.
                CardNo = CardNo.PadRight(16);
                frmTxnConfirmCard1.lblCardNoIn.Text = CardNo.Substring(0, 4);
                frmTxnConfirmCard1.lblCardNoIn1.Text = CardNo.Substring(4, 4);
                frmTxnConfirmCard1.lblCardNoIn2.Text = CardNo.Substring(8, 4);
                frmTxnConfirmCard1.lblCardNoIn3.Text = CardNo.Substring(12, 4);
                // The two halves of ExpiredDate are shown swapped, e.g. "0528" shows as "28/05". A
                // value shorter than four characters throws here and ends in the catch with status
                // 1.
                frmTxnConfirmCard1.lblExpiredDateIn.Text = ExpiredDate.Substring(2, 2) + "/"
                                                           + ExpiredDate.Substring(0, 2);
                frmTxnConfirmCard1.lblTaxAmountIn.Text = TaxAmount;
                // A cancel disposes the dialog and returns 2 before any request is sent.
                if (frmTxnConfirmCard1.ShowDialog() == DialogResult.Cancel)
                {
                    frmTxnConfirmCard1.Dispose();
                    MessageCode = ErrorCode.URERROR_OTHER_CANCELED;
                    ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_CANCELED, Language);
                    rtnV = 2;
                    return rtnV;
                }
                frmTxnConfirmCard1.Dispose();
                #endregion

                #region 送交易資料到財金端(透過國庫端)
                // The wait dialog's own result is not checked. The outcome is read afterwards from
                // ErrorMessage, Rcode, LastStan and RcodeDesc, the fields that CardTxn writes.
                frmWaitCard frmWaitCard1 = new frmWaitCard(this);
                frmWaitCard1.ShowDialog();
                frmWaitCard1.Dispose();

                // Any message left from the transfer means failure, whatever Rcode holds.
                // RcodeDesc falls back to that message so the caller still gets a description.
                if (ErrorMessage != string.Empty)
                {
                    MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                    if (RcodeDesc == string.Empty)
                    {
                        RcodeDesc = ErrorMessage;
                    }
                    rtnV = 1;
                    return rtnV;
                }

                // RCODE_4001 is the only code that can return 0, and only while LastStan is still
                // all zeros.
                switch (Rcode)
                {
                    case ErrorCode.RCODE_4001:
                        // A non-zero LastStan, e.g. "0000001234" from a long reply, turns
                        // RCODE_4001 into status 4 with the card-transaction-exists message.
                        if (LastStan != "0000000000")
                        {
                            MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                            ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_CARD_TXN_EXIST, Language);
                            rtnV = 4;
                        }
                        else
                        {
                            rtnV = 0;
                        }
                        break;

                    case ErrorCode.RCODE_9998:
                        MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                        ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_VERSION_ERROR, Language);
                        rtnV = 3;
                        break;
                    default:
                        // Rcode "0101" always takes the plain failure branch, even with a non-zero
                        // LastStan. Any other code with a non-zero LastStan returns 5. A short
                        // reply never sets LastStan, so it stays all zeros and gives 1.
                        if (Rcode != "0101" && LastStan != "0000000000")
                        {
                            MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                            ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_CARD_TXN_EXIST_1, Language);
                            rtnV = 5;
                        }
                        else
                        {
                            MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                            ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_FAILURE, Language);
                            if (RcodeDesc == string.Empty)
                            {
                                RcodeDesc = ErrorMessage;
                            }
                            rtnV = 1;
                        }
                        break;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Messages set before the throw win. The exception text only fills whichever of
                // RcodeDesc and ErrorMessage is still empty, and RcodeDesc gets a fixed prefix.
                if (RcodeDesc == string.Empty)
                {
                    RcodeDesc = "交易失敗，請稍後再試！" + ex.Message;
                }
                MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                if (ErrorMessage == string.Empty)
                {
                    ErrorMessage = ex.Message;
                }
                rtnV = 1;
            }
            return rtnV;
        }

        #endregion


        #region 私有Method

        #region Card轉帳交易
        /// <summary>
        /// Sends one transfer request and stores the reply in shared properties. It never throws:
        /// every failure, including GenCardTxnData's validation errors, ends in the catch with
        /// MessageCode set to URERROR_OTHER_FAILURE and ErrorMessage set.
        /// </summary>
        public void CardTxn()
        {
            try
            {
                #region 送訊息內容
                // GenCardTxnData throws on the first bad field, so nothing is sent for invalid
                // input.
                apiSpec.bDATA = GenCardTxnData();
                apiSpec.PCODE = CultureInfo.PCODE_CARDTXN;
                apiSpec.ClientVersion = Version;
                string S_Request = apiSpec.GenerateRequest();
                // The body is encoded with Encoding.Default, the same encoding used to read the
                // reply and to decode every reply field below.
                byte[] requestArray = Encoding.Default.GetBytes(S_Request);
                #endregion

                #region 送出、回應
                // ServicePointManager.SecurityProtocol is process-wide, so this setting also
                // applies to any later request the process makes.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(TaxUrl);
                request.ContentType = "text/html; charset=big5";
                request.KeepAlive = true;
                request.Method = "POST";
                // ContentLength is the byte count of the encoded body, not the string length, so
                // it matches what is written below.
                request.ContentLength = requestArray.Length;

                // 發送request字串
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(requestArray, 0, requestArray.Length);
                requestStream.Close();

                string responseMessage = string.Empty;

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // Only a 200 status is read. Otherwise responseMessage stays empty and the
                    // else branch below raises the host-transfer error.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Stream responseStream = response.GetResponseStream();

                        using (StreamReader reader = new StreamReader(responseStream, Encoding.Default))
                        {
                            Validate_StreamReader(reader, out responseMessage);
                        }
                    }
                }
                #endregion

                if(responseMessage != string.Empty)
                {
                    // Rcode and RcodeDesc are taken from apiSpec right after ParseResponse, and
                    // the fields below are cut from the bytes it returns; every offset skips its
                    // first two bytes.
                    byte[] responseArray = apiSpec.ParseResponse(responseMessage);
                    Rcode = apiSpec.RepRcode;
                    RcodeDesc = apiSpec.RepDesc;

                    #region 回應交易資料
                    // The first four characters of RepDataStr are read as a hexadecimal length.
                    // For example, "008E" gives 142 and selects the long layout, while "0021"
                    // gives 33 and selects the short one.
                    int bDATALen = Convert.ToInt16(apiSpec.RepDataStr.Substring(0, 4), 16);
                    string stan = string.Empty;
                    string txnNo = string.Empty;
                    string authcode = string.Empty;
                    // A short reply (under 140) only carries Stan, TxnNo and authcode; Stan and
                    // TxnNo are kept. Only the long layout includes the previous transaction
                    // fields and the current result fields.
                    if (bDATALen < CultureInfo.CARDTXN_LEN)
                    {
                        //Stan
                        stan = Encoding.Default.GetString(responseArray, 2, 10);
                        //TxnNo
                        txnNo = Encoding.Default.GetString(responseArray, 12, 7);
                        // A short reply stores only Stan and TxnNo; the Last* fields keep whatever
                        // they held before the call. On RCODE_9998 the method returns before the
                        // authcode read, and PayTaxCard turns that code into status 3.
                        Stan = stan;
                        TxnNo = txnNo;

                        //如果是一般錯誤
                        if (Rcode == ErrorCode.RCODE_9998)
                        {
                            return;
                        }

                        //authcode
                        authcode = Encoding.Default.GetString(responseArray, 19, 14);
                    }
                    else
                    {
                        //Stan
                        stan = Encoding.Default.GetString(responseArray, 2, 10);
                        //authcode
                        authcode = Encoding.Default.GetString(responseArray, 12, 14);
                        //TxnNo
                        txnNo = Encoding.Default.GetString(responseArray, 26, 7);

                        // In the long layout, bytes 37–93 hold the Last* fields and bytes 94–141
                        // the current ones, while bytes 33–36 are not read. The reply must
                        // therefore carry at least 142 bytes, or GetString throws into the catch.
                        // LastCardNo is the only field that is trimmed.
                        LastStan = Encoding.Default.GetString(responseArray, 37, 10);
                        LastTxnAmount = Encoding.Default.GetString(responseArray, 47, 11);
                        LastCardNo = Encoding.Default.GetString(responseArray, 58, 16).Trim();
                        LastAuthCode = Encoding.Default.GetString(responseArray, 74, 6);
                        LastAuthDatetime = Encoding.Default.GetString(responseArray, 80, 14);

                        // The stored Stan and TxnNo come from these later offsets, not from the
                        // values read at offsets 2 and 26.
                        Stan = Encoding.Default.GetString(responseArray, 94, 10);
                        TxnNo = Encoding.Default.GetString(responseArray, 104, 7);
                        TxnAmount = Encoding.Default.GetString(responseArray, 111, 11);
                        AuthCode = Encoding.Default.GetString(responseArray, 122, 6);
                        AuthDatetime = Encoding.Default.GetString(responseArray, 128, 14);
                        long lTXamount = 0;

                        // Parsing normalizes the amount, e.g. "00000012345" becomes "12345". A
                        // non-numeric amount resets it to "0" and throws; the catch below then
                        // replaces MessageCode with URERROR_OTHER_FAILURE but keeps this
                        // ErrorMessage.
                        if (long.TryParse(TxnAmount.Trim(), out lTXamount))
                        {
                            TxnAmount = Convert.ToString(lTXamount);
                        }
                        else
                        {
                            TxnAmount = "0";
                            MessageCode = ErrorCode.URERROR_OTHER_INVALID_PARM;
                            ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_AMOUNT_ERROR, Language);
                            throw new Exception(ErrorMessage);
                        }
                    }
                    #endregion
                }
                else
                {
                    MessageCode = ErrorCode.URERROR_OTHER_INVALID_PARM;
                    ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_HOST_TRANS, Language);
                    throw new Exception(ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // MessageCode always ends as URERROR_OTHER_FAILURE. An ErrorMessage set before the
                // throw, such as a validation or amount error, is kept over the exception text.
                MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                if (ErrorMessage == string.Empty)
                {
                    ErrorMessage = ex.Message;
                }

                // When the exception text matches the protocol error in either language,
                // ErrorMessage becomes that text followed by the version hint in both languages.
                if (ex.Message == CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_PROTOCOL, "") ||
                    ex.Message == CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_PROTOCOL, "1"))
                {
                    ErrorMessage = ex.Message + CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_NDP_VERSION, "") +
                                   CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_NDP_VERSION, "1");
                }
            }
        }


        /// <summary>
        /// CheckTxnData runs first, and each card check below runs only while everything so far has
        /// passed, so the first failing rule's message is the one reported. On failure ErrorMessage
        /// holds the plain message, and the rethrown exception adds "-CardApi.GenCardTxnData".
        /// </summary>
        private byte[] GenCardTxnData()
        {
            try
            {
                string msg = string.Empty;
                bool validate = CheckTxnData(out msg);

                StringBuilder bDATA = new StringBuilder();

                if (validate)
                {
                    // Leading spaces are ignored, so " 12345678901" (11 digits) fails while
                    // "1234567890" passes.
                    if ((TaxAmount.TrimStart(' ').Length) > 10)
                    {
                        msg = "請確認[應納稅額]，須小於10位數";
                        validate = false;
                    }
                }

                if (validate)
                {
                    // The untrimmed length must be exactly 8 or 10 characters; any other length
                    // fails.
                    if (CardIdn.Trim() == string.Empty || (CardIdn.Length != 10 && CardIdn.Length != 8))
                    {
                        msg = "請確認[信用卡持卡人身分證號、統一證號]，長度有誤";
                        validate = false;
                    }
                }

                if (validate)
                {
                    // When called through PayTaxCard, CardNo is already padded to 16, so only a
                    // blank number or one longer than 16 fails here.
                    if (CardNo.Trim() == string.Empty || CardNo.Length > 16)
                    {
                        msg = "請確認[信用卡卡號]，須小於16位數";
                        validate = false;
                    }
                }

                if (validate)
                {
                    if (ExpiredDate.Trim() == string.Empty || ExpiredDate.Length != 4)
                    {
                        msg = "請確認[信用卡有效年月]，長度應為4位";
                        validate = false;
                    }

                }

                // The fields are joined without separators: 5+10+8+9+6+1+2+2+11+10+16+4+8+12 = 104
                // characters when every value fits its width. PadLeft and PadRight never truncate,
                // so a longer value lengthens the record and shifts every later field.
                if (validate)
                {
                    bDATA.Append(PaymentType.PadLeft(5, '0'));
                    bDATA.Append(IdnBan.PadRight(10, ' '));
                    bDATA.Append(PaymentDeadline.PadLeft(8, '0'));
                    bDATA.Append(TaxNo.PadRight(9, ' '));
                    bDATA.Append(TaxMonth.PadLeft(6, '0'));
                    bDATA.Append(CityID.PadLeft(1, ' '));
                    bDATA.Append(OrgID.PadLeft(2, ' '));
                    bDATA.Append(TownID.PadLeft(2, ' '));
                    // Leading spaces are dropped before zero-filling, e.g. " 123" becomes
                    // "00000000123".
                    bDATA.Append(TaxAmount.TrimStart(' ').PadLeft(11, '0'));
                    bDATA.Append(CardIdn.PadLeft(10, '0'));
                    bDATA.Append(CardNo.PadRight(16, ' '));
                    bDATA.Append(ExpiredDate.PadLeft(4, '0'));
                    bDATA.Append(PaymentDate.PadLeft(8, ' '));

                    // A blank IncomeAmount is sent as 12 spaces; otherwise it is zero-filled, e.g.
                    // "5000" becomes "000000005000".
                    if (IncomeAmount.Trim() == string.Empty)
                    {
                        bDATA.Append(IncomeAmount.PadLeft(12, ' '));
                    }
                    else
                    {
                        bDATA.Append(IncomeAmount.PadLeft(12, '0'));
                    }
                }
                else
                {
                    MessageCode = ErrorCode.URERROR_OTHER_FAILURE;
                    ErrorMessage = msg;
                    throw new Exception(ErrorMessage);
                }

                // The byte array returned here is what CardTxn places in apiSpec.bDATA.
                return apiSpec.ConvertReqData(Convert.ToString(bDATA));
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message + "-CardApi.GenCardTxnData");
            }
        }
        #endregion


        /// <summary>
        /// For the three generic failure codes the text is whatever ErrorMessage holds from the
        /// last call. Any other code is looked up through CultureInfo.GetUIMessage for the current
        /// Language. A failed lookup is rethrown with the code in the message.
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
                throw new Exception("CardApi.GetMessage(" + errCode.ToString() + ") Error: " + ex.Message);
            }
        }

        #endregion


        #region Override Interface Method

        /// <summary>
        /// Lists the inputs, a dashed separator, then the Last* and current result fields, one
        /// "Name: value" line each. CardNo appears with any padding PayTaxCard added.
        /// </summary>
        public override string Dump()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("PaymentType: " + PaymentType);
            sb.AppendLine("CityID: " + CityID);
            sb.AppendLine("OrgID: " + OrgID);
            sb.AppendLine("TownID: " + TownID);
            sb.AppendLine("IdnBan: " + IdnBan);
            sb.AppendLine("TaxNo: " + TaxNo);
            sb.AppendLine("TaxMonth: " + TaxMonth);
            sb.AppendLine("PaymentDeadline: " + PaymentDeadline);
            sb.AppendLine("TaxAmount: " + TaxAmount);
            sb.AppendLine("CardIdn: " + CardIdn);
            sb.AppendLine("CardNo: " + CardNo);
            sb.AppendLine("ExpiredDate: " + ExpiredDate);
            sb.AppendLine("PaymentDate: " + PaymentDate);
            sb.AppendLine("IncomeAmount: " + IncomeAmount);
            sb.AppendLine("TaxUrl: " + TaxUrl);
            sb.AppendLine("Language: " + Language);
            sb.AppendLine("------------------------");
            sb.AppendLine("LastStan: " + LastStan);
            sb.AppendLine("LastTxnAmount: " + LastTxnAmount);
            sb.AppendLine("LastCardNo: " + LastCardNo);
            sb.AppendLine("LastAuthCode: " + LastAuthCode);
            sb.AppendLine("Stan: " + Stan);
            sb.AppendLine("TxnNo: " + TxnNo);
            sb.AppendLine("TxnAmount: " + TxnAmount);
            sb.AppendLine("Rcode: " + Rcode);
            sb.AppendLine("RcodeDesc: " + RcodeDesc);
            sb.AppendLine("AuthCode: " + AuthCode);
            sb.AppendLine("AuthDatetime: " + AuthDatetime);
            return Convert.ToString(sb);
        }

        #endregion
    }
}
