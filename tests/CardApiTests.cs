/*
 * Tests the card tax payment by running PayTaxCard on the shared UI thread of Ui and answering its
 * frmTxnConfirmCard dialog. Each test builds a fresh CardApi with NewCard and checks the results
 * in its properties. The return value gives the outcome: 0 for paid, 1 for refused input, 2 for
 * cancelled, and 4 or 5 when the same tax is paid again.
 */
using System.Windows.Forms;
using Xunit;
using static TalvoZo.Tests.Ui;

namespace TalvoZo.Tests
{
    public class CardApiTests
    {
        static CardApi NewCard()
        {
            CardApi api = NewTax(new CardApi(), "1500");
            api.CardIdn = "A123456789";
            api.CardNo = "4311951234567890";
            // ExpiredDate is read as YYMM, so the dialog shows "3012" as "12/30".
            api.ExpiredDate = "3012";
            return api;
        }

        static int Pay(CardApi api, string button = "btnOK")
        {
            // Clicks btnOK by default; passing "btnCancel" ends the payment at the confirmation
            // dialog.
            return Run(() => api.PayTaxCard(), Click("frmTxnConfirmCard", button));
        }

        [Fact]
        public void PaysTheTaxAndReportsASecondPayment()
        {
            CardApi api = NewCard();
            string stan = null;
            Assert.Equal(0, Run(() => api.PayTaxCard(), new Step("frmTxnConfirmCard", f =>
            {
                // The dialog splits the card number, showing the first four digits here and the
                // last four in lblCardNoIn3.
                Assert.Equal("4311", Find<Label>(f, "lblCardNoIn").Text);
                Assert.Equal("7890", Find<Label>(f, "lblCardNoIn3").Text);
                Assert.Equal("12/30", Find<Label>(f, "lblExpiredDateIn").Text);
                Find<Button>(f, "btnOK").PerformClick();
            })));
            Assert.Equal("4001", api.Rcode);
            Assert.Equal("1500", api.TxnAmount);
            // LastStan stays all zeros while this tax has no earlier payment.
            Assert.Equal("0000000000", api.LastStan);
            Assert.Matches("^[0-9]{10}$", stan = api.Stan);
            Assert.Matches("^[0-9]{7}$", api.TxnNo);
            Assert.Matches("^[0-9]{6}$", api.AuthCode);
            Assert.Matches("^[0-9]{14}$", api.AuthDatetime);
            Assert.Contains("Stan: " + stan, api.Dump());

            // The same card and amount again: the host names the first payment.
            Assert.Equal(4, Pay(api));
            Assert.Equal(stan, api.LastStan);
            Assert.Equal("4311951234567890", api.LastCardNo);
            // The error text is looked up by its code, so both paths give the same message.
            Assert.Equal(api.ErrorMessage, api.GetMessage(api.MessageCode));

            api.CardNo = "5500000000000004";
            // A different card on the same tax returns 5, yet LastStan still names the first
            // payment.
            Assert.Equal(5, Pay(api));
            Assert.Equal(stan, api.LastStan);
        }

        [Fact]
        public void PaysAnAmountGivenWithLeadingSpaces()
        {
            CardApi api = NewCard();
            api.TaxAmount = "        1500";
            Assert.Equal(0, Pay(api));
            Assert.Equal("1500", api.TxnAmount);
        }

        [Fact]
        public void RefusesAWrongCardIdnAndAnExpiredCard()
        {
            CardApi api = NewCard();
            // Six characters instead of the ten set in NewCard fail the length check, and Pay
            // returns 1.
            api.CardIdn = "A12345";
            Assert.Equal(1, Pay(api));
            Assert.Contains("請確認[信用卡持卡人身分證號、統一證號]，長度有誤", api.ErrorMessage);
            Assert.Equal(api.ErrorMessage, api.GetMessage(api.MessageCode));

            api = NewCard();
            // Read as YYMM, like "3012" above, "2001" is a month already past.
            api.ExpiredDate = "2001";
            Assert.Equal(1, Pay(api));
            Assert.Equal("0101", api.Rcode);
        }

        [Fact]
        public void CancelOnTheConfirmDialogReturnsTwo()
        {
            CardApi api = NewCard();
            Assert.Equal(2, Pay(api, "btnCancel"));
            Assert.Equal("User Cancellation", api.GetMessage(api.MessageCode));
            // Nothing was paid, so Rcode is left empty.
            Assert.Equal(string.Empty, api.Rcode);
        }
    }
}
