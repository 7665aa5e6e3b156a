/*
 * Tests the account tax payment. PayTaxID asks for an account on frmQryConfirmID, shows
 * frmResultID and ends with a message box, and Pay answers all three. A second payment of the same
 * tax finds nothing owed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Xunit;
using static TalvoZo.Tests.Ui;

namespace TalvoZo.Tests
{
    public class IDApiTests
    {
        /// <summary>Pays from account 0012345678901 of the first bank and keeps the receipt.</summary>
        static int Pay(IDApi api)
        {
            return Run(() => api.PayTaxID(),
                Enter("frmQryConfirmID", "txtAccount", "0012345678901", "btnOK"),
                Click("frmResultID", "btnOK"),
                Answer(DialogResult.Yes));
        }

        [Fact]
        public void PaysFromAnAccountThenFindsNothingOwed()
        {
            IDApi api = NewTax(new IDApi(), "1500");
            Assert.Equal(0, Pay(api));
            Assert.Equal("4001", api.Rcode);
            Assert.Equal("004", api.bankID);
            Assert.Equal("1500", api.TxnAmount);
            // PayedAmount is padded to 11 digits, while TxnAmount keeps the "1500" as given.
            Assert.Equal("00000001500", api.PayedAmount);
            Assert.Matches("^[0-9]{10}$", api.Stan);
            Assert.Matches("^[0-9]{7}$", api.TxnNo);
            Assert.Contains("Receipt", api.TxnReportHTML);
            Assert.Contains("account 0012345678901", api.TxnReportHTML);
            Assert.Contains("Account: 0012345678901", api.Dump());

            bool okEnabled = true;
            // When nothing is owed, btnOK is disabled; cancelling returns 2 and leaves TxnAmount
            // at "0".
            Assert.Equal(2, Run(() => api.PayTaxID(), new Step("frmQryConfirmID", f =>
            {
                okEnabled = Find<Button>(f, "btnOK").Enabled;
                Find<Button>(f, "btnCancel").PerformClick();
            })));
            Assert.False(okEnabled);
            Assert.Equal("0", api.TxnAmount);
        }

        [Fact]
        public void PaysAnAmountGivenWithLeadingSpaces()
        {
            IDApi api = NewTax(new IDApi(), "        1500");
            Assert.Equal(0, Pay(api));
            // Leading spaces are dropped before padding, so "        1500" becomes "00000001500".
            Assert.Equal("00000001500", api.PayedAmount);
        }

        [Fact]
        public void AnAccountWithLettersIsRefusedAndTheDialogStays()
        {
            IDApi api = NewTax(new IDApi(), "800");
            List<string> shown = new List<string>();
            // The account 12AB is refused with a message box and frmQryConfirmID shows again,
            // where cancelling returns 2.
            Assert.Equal(2, Run(() => api.PayTaxID(),
                Enter("frmQryConfirmID", "txtAccount", "12AB", "btnOK"),
                Answer(DialogResult.OK, shown),
                Click("frmQryConfirmID", "btnCancel")));
            Assert.Equal(new[] { "Invalid Account Format" }, shown);
            Assert.Equal("User Cancellation", api.GetMessage(api.MessageCode));
        }
    }
}
