namespace TalvoZo
{
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Sends the 7020 transfer while it is open, as frmWaitIC1 sends the query. Closes with OK
    /// on success and with Ignore on a failure already recorded in MessageCode and ErrorMessage.
    /// </summary>
    public class frmWaitIC2 : frmWaitIC1
    {
        public frmWaitIC2(ICApi icapi)
            : base(icapi)
        {
            this.Name = "frmWaitIC2";
        }

        protected override CultureInfo.UI WaitText
        {
            get { return CultureInfo.UI.sWaitTransaction; }
        }

        protected override bool Work()
        {
            TVApiSpec apiSpec = this.m_ICApi.apiSpec;
            apiSpec.bDATA = apiSpec.ConvertReqData(this.m_ICApi.GenTxnData() + this.m_ICApi.m_SN + this.m_ICApi.m_TAC);
            apiSpec.PCODE = CultureInfo.PCODE_ICTXN;
            apiSpec.ClientVersion = this.m_ICApi.Version;
            // For 7020 the session key is the NKEY of the 7010 reply that frmWaitIC1 parsed.
            string req = apiSpec.GenerateRequest();
            this.m_ICApi.TxnKey = apiSpec.SessionKey;
            this.m_ICApi.TxnReqXml = new XmlDocument();
            this.m_ICApi.TxnReqXml.XmlResolver = null;
            this.m_ICApi.TxnReqXml.LoadXml(req);

            string rep = this.m_ICApi.SendRequest(req);
            if (string.IsNullOrEmpty(rep))
            {
                this.m_ICApi.MessageCode = ICApi.ErrorCode.URERROR_OTHER_INVALID_PARM;
                this.m_ICApi.ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_OTHER_HOST_TRANS, this.m_ICApi.Language);
                return false;
            }

            this.m_ICApi.TxnRepXml = new XmlDocument();
            this.m_ICApi.TxnRepXml.XmlResolver = null;
            this.m_ICApi.TxnRepXml.LoadXml(rep);

            byte[] responseArray = apiSpec.ParseResponse(rep);
            this.m_ICApi.Rcode = apiSpec.RepRcode;
            this.m_ICApi.RcodeDesc = apiSpec.RepDesc;
            this.m_ICApi.TxnReportHTML = apiSpec.RepDisplay;

            // Other codes carry only the short reply; PayTax judges Rcode after the result
            // dialog, so they are not a failure here.
            if (this.m_ICApi.Rcode == ICApi.ErrorCode.RCODE_4001)
            {
                this.m_ICApi.Stan = Encoding.Default.GetString(responseArray, 2, 10);
                this.m_ICApi.TxnNo = Encoding.Default.GetString(responseArray, 12, 7);
                this.m_ICApi.TxnAmount = Encoding.Default.GetString(responseArray, 19, 11);
                this.m_ICApi.PayedAmount = Encoding.Default.GetString(responseArray, 30, 11);
            }
            return true;
        }
    }
}
