namespace TalvoZo
{
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// The PIN again before the transfer, as frmQryVerifyPIN asks it; the card then signs the
    /// transfer with its serial number and TAC.
    /// </summary>
    public class frmTxnVerifyPIN : frmQryVerifyPIN
    {
        public frmTxnVerifyPIN(ICApi icapi)
            : base(icapi)
        {
            this.Name = "frmTxnVerifyPIN";
        }

        protected override bool AfterPIN()
        {
            // The card signs the 85 ASCII bytes of the transfer, sent as 170 hex digits to match
            // the Lc 0x55 of the command.
            string data = this.m_ICApi.GenTxnData();
            StringBuilder hex = new StringBuilder(data.Length * 2);
            foreach (byte b in Encoding.ASCII.GetBytes(data))
            {
                hex.Append(b.ToString("X2"));
            }

            string recv = "", sw = "";
            if (this.m_Reader.Write_Rec_W_SNUM_TAC(hex.ToString(), ref recv, ref sw,
                    ref this.m_Reader.uErrCode, ref this.m_Reader.sErrMessage) != 0)
            {
                // Ignore makes PayTax return 1 with this message instead of a cancellation.
                this.m_ICApi.MessageCode = CultureInfo.ERROR_GENTAC;
                this.m_ICApi.ErrorMessage = CultureInfo.GetLanMessage(CultureInfo.UI.sERROR_GENTAC, this.m_ICApi.Language)
                    + " " + this.m_Reader.sErrMessage;
                this.DialogResult = DialogResult.Ignore;
                this.Close();
                return false;
            }

            // The reply is the 8-byte serial number followed by the 8-byte TAC, both as hex.
            this.m_ICApi.m_SN = recv.Substring(0, 16);
            this.m_ICApi.m_TAC = recv.Substring(16, 16);
            return true;
        }
    }
}
