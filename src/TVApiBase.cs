using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace TalvoZo
{
    /// <summary>
    /// Base of CardApi, ICApi and IDApi: the properties the page sets and reads, the checks the
    /// payment calls share, and the request to the tax host.
    /// </summary>
    public abstract class TVApiBase
    {
        /// <summary>
        /// Result codes kept in MessageCode. The two cancel codes are CultureInfo's, so
        /// GetMessage(MessageCode) after a cancel gives the cancel text.
        /// </summary>
        public class ErrorCode
        {
            public const long URERROR_OTHER_CANCELED = CultureInfo.ERROR_OTHER_CANCELED;
            public const long URERROR_USER_CANCELED = CultureInfo.ERROR_USER_CANCELED;
            public const long URERROR_OTHER_FAILURE = 0x80110016L;
            public const long URERROR_OTHER_NOT_USED = 0x80110017L;
            public const long URERROR_OTHER_INVALID_PARM = 0x80110018L;
            public const uint ERROR_OTHER_NO_NEED = 0x80110019;
            public const string RCODE_4001 = "4001";
            public const string RCODE_9998 = "9998";
        }

        /// <summary>
        /// One request/reply pair at a time; IDApi's 7060 and the chip card's 7020 take the key
        /// that the reply before them carried in NKEY.
        /// </summary>
        protected internal TVApiSpec apiSpec = new TVApiSpec();

        public string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string PaymentType { get; set; } = string.Empty;
        public string CityID { get; set; } = string.Empty;
        public string OrgID { get; set; } = string.Empty;
        public string TownID { get; set; } = string.Empty;
        public string IdnBan { get; set; } = string.Empty;
        public string TaxNo { get; set; } = string.Empty;
        public string TaxMonth { get; set; } = string.Empty;
        public string PaymentDeadline { get; set; } = string.Empty;
        public string TaxAmount { get; set; } = string.Empty;
        public string CardIdn { get; set; } = string.Empty;
        public string CardNo { get; set; } = string.Empty;
        public string ExpiredDate { get; set; } = string.Empty;
        public string PaymentDate { get; set; } = string.Empty;
        public string IncomeAmount { get; set; } = string.Empty;
        public string Language { get; set; } = string.Empty;
        public string TaxUrl { get; set; } = string.Empty;

        public string PayedAmount { get; set; } = string.Empty;
        public string TxnAmount { get; set; } = string.Empty;
        public string Stan { get; set; } = string.Empty;
        public string LastStan { get; set; } = string.Empty;
        public string TxnNo { get; set; } = string.Empty;
        public string Rcode { get; set; } = string.Empty;
        public string RcodeDesc { get; set; } = string.Empty;
        public string LastTxnAmount { get; set; } = string.Empty;
        public string LastCardNo { get; set; } = string.Empty;
        public string LastAuthCode { get; set; } = string.Empty;
        public string LastAuthDatetime { get; set; } = string.Empty;
        public string AuthCode { get; set; } = string.Empty;
        public string AuthDatetime { get; set; } = string.Empty;
        public string TxnReportHTML { get; set; } = string.Empty;

        public long MessageCode { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;

        public abstract string Dump();

        /// <summary>
        /// TaxAmount must be a whole number above zero; msg gets the localized reason otherwise.
        /// </summary>
        public bool CheckTxnData(out string msg)
        {
            msg = string.Empty;
            long amount;
            if (!long.TryParse(TaxAmount.Trim(), out amount))
            {
                msg = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_AMOUNT_ERROR, Language);
                return false;
            }
            if (amount <= 0)
            {
                msg = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_ZERO_ERROR, Language);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The whole reply; empty when there is none.
        /// </summary>
        public bool Validate_StreamReader(StreamReader reader, out string message)
        {
            message = reader.ReadToEnd() ?? string.Empty;
            return message != string.Empty;
        }

        /// <summary>
        /// False when the control's text is blank; otherwise true with the text trimmed.
        /// </summary>
        public bool Validate_Text(Control control, out string text)
        {
            text = string.Empty;
            if (string.IsNullOrWhiteSpace(control.Text))
            {
                return false;
            }
            text = control.Text.Trim();
            return true;
        }

        /// <summary>
        /// The text the dialogs show, passed through; null becomes empty.
        /// </summary>
        public string validate(string text)
        {
            return text ?? string.Empty;
        }

        /// <summary>
        /// The file name that the save dialog chose.
        /// </summary>
        public bool Validate_FileName(SaveFileDialog dialog, out string fileName)
        {
            fileName = dialog.FileName;
            return true;
        }

        /// <summary>
        /// The tax fields that the 7010 and 7050 queries send and the 7060 transfer repeats:
        /// 5+10+8+9+6+1+2+2+11+8+12 = 74 characters, padded as CardApi.GenCardTxnData pads them.
        /// </summary>
        protected internal string GenTaxData()
        {
            StringBuilder bDATA = new StringBuilder();
            bDATA.Append(PaymentType.PadLeft(5, '0'));
            bDATA.Append(IdnBan.PadRight(10, ' '));
            bDATA.Append(PaymentDeadline.PadLeft(8, '0'));
            bDATA.Append(TaxNo.PadRight(9, ' '));
            bDATA.Append(TaxMonth.PadLeft(6, '0'));
            bDATA.Append(CityID.PadLeft(1, ' '));
            bDATA.Append(OrgID.PadLeft(2, ' '));
            bDATA.Append(TownID.PadLeft(2, ' '));
            bDATA.Append(TaxAmount.TrimStart(' ').PadLeft(11, '0'));
            bDATA.Append(PaymentDate.PadLeft(8, ' '));
            bDATA.Append(IncomeAmount.Trim() == string.Empty ? IncomeAmount.PadLeft(12, ' ') : IncomeAmount.PadLeft(12, '0'));
            return Convert.ToString(bDATA);
        }

        /// <summary>
        /// Posts a request message to TaxUrl as CardApi.CardTxn does and returns the reply,
        /// empty when the host sent none.
        /// </summary>
        protected internal string SendRequest(string requestMessage)
        {
            byte[] requestArray = Encoding.Default.GetBytes(requestMessage);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(TaxUrl);
            request.ContentType = "text/html; charset=big5";
            request.KeepAlive = true;
            request.Method = "POST";
            request.ContentLength = requestArray.Length;

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(requestArray, 0, requestArray.Length);
            }

            string responseMessage = string.Empty;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.Default))
                    {
                        Validate_StreamReader(reader, out responseMessage);
                    }
                }
            }
            return responseMessage;
        }
    }
}
