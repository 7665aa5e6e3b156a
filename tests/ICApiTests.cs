/*
 * Tests the chip card tax payment and the ICCardReader calls behind it. PayTax walks through a
 * reader choice, a PIN, a query confirmation, a payment confirmation, a second PIN and a result
 * form, and Run answers these dialogs in order with the Steps given. WINSCARD_CARD names the card
 * data file, and tests that change it reset it in a finally block because the variable is
 * process-wide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static TalvoZo.Tests.Ui;

namespace TalvoZo.Tests
{
    public class ICApiTests
    {
        static Step Pin(string form, string pin)
        {
            // Serves both the query and the payment PIN forms, typing into txtPassword before
            // clicking btnOK.
            return Enter(form, "txtPassword", pin, "btnOK");
        }

        [Fact]
        public void PaysWithTheChipCardThenFindsNothingOwed()
        {
            // The amount is given as 11 digits, and TxnAmount and PayedAmount keep that padded
            // form.
            ICApi api = NewTax(new ICApi(), "00000001500");
            Assert.Equal(0, Run(() => api.PayTax(),
                Click("frmReader", "btnOK"),
                Pin("frmQryVerifyPIN", "123456"),
                Click("frmQryConfirmIC", "btnOK"),
                Click("frmTxnConfirmIC", "btnOK"),
                Pin("frmTxnVerifyPIN", "123456"),
                Click("frmResultIC", "btnOK"),
                Answer(DialogResult.Yes)));
            Assert.Equal("4001", api.Rcode);
            Assert.Equal("00000001500", api.TxnAmount);
            Assert.Equal("00000001500", api.PayedAmount);
            Assert.Matches("^[0-9]{10}$", api.Stan);
            Assert.Matches("^[0-9]{7}$", api.TxnNo);
            // The receipt names the first account of record 1001, which is the fourth entry
            // ReadEF1001 returns for the default card.
            Assert.Contains("account 0041234567890123", api.TxnReportHTML);

            // Paying the same tax again stops after the query confirmation and returns -1, with
            // the message checked below.
            Assert.Equal(-1, Run(() => api.PayTax(),
                Click("frmReader", "btnOK"),
                Pin("frmQryVerifyPIN", "123456"),
                Click("frmQryConfirmIC", "btnOK")));
            Assert.Equal("Do not need to pay tax", api.ErrorMessage);
        }

        [Fact]
        public void AWrongPinShowsTheCardsReasonAndARightOneGoesOn()
        {
            ICApi api = NewTax(new ICApi(), "00000000900");
            List<string> shown = new List<string>();
            // The wrong PIN 654321 opens a message box, and then the query PIN dialog shows again.
            // The right PIN leads on to the query confirmation, where cancelling returns 2.
            Assert.Equal(2, Run(() => api.PayTax(),
                Click("frmReader", "btnOK"),
                Pin("frmQryVerifyPIN", "654321"),
                Answer(DialogResult.OK, shown),
                Pin("frmQryVerifyPIN", "123456"),
                Click("frmQryConfirmIC", "btnCancel")));
            Assert.Contains("6608", shown[0]);
            Assert.Contains("Password Authentication Error!!!", shown[0]);
            Assert.Equal("4001", api.Rcode);
        }

        [Fact]
        public void CancelOnTheReaderListOrWhileWaitingForTheCardReturnsTwo()
        {
            ICApi api = NewTax(new ICApi(), "00000000900");
            Assert.Equal(2, Run(() => api.PayTax(), Click("frmReader", "btnCancel")));
            Assert.Equal("The user cancels the selection card reader", api.GetMessage(api.MessageCode));

            // Without the card file the reader stand-in is empty.
            string waiting = null;
            // With a path to no file there is no card to find, so PayTax stops at frmChkCardInsert
            // and waits.
            Environment.SetEnvironmentVariable("WINSCARD_CARD", "/nonexistent/card.txt");
            try
            {
                // The Ready check holds the cancel until progressBar1 reaches 2, so the dialog has
                // been waiting for a card before it is answered.
                Assert.Equal(2, Run(() => api.PayTax(), Click("frmReader", "btnOK"), new Step("frmChkCardInsert", f =>
                {
                    waiting = Find<Label>(f, "lblMessage").Text;
                    Find<Button>(f, "btnCancel").PerformClick();
                }, f => Find<ProgressBar>(f, "progressBar1").Value >= 2)));
            }
            finally
            {
                // Resetting in finally keeps the missing path from reaching later tests even when
                // an assertion fails.
                Environment.SetEnvironmentVariable("WINSCARD_CARD", null);
            }
            Assert.StartsWith("To enhance security of online transactions", waiting);
            Assert.Equal("User Cancellation", api.GetMessage(api.MessageCode));
        }

        [Fact]
        public void LockCardHoldsTheCardUntilUnLockCard()
        {
            ICApi api = new ICApi { Language = "1" };
            ICApi other = new ICApi { Language = "1" };
            // LockCard keeps the card connected, so a second object's LockCard returns 1 with an
            // SCardConnect error.
            Assert.Equal(0, api.LockCard());
            Assert.Equal(1, other.LockCard());
            Assert.StartsWith("SCardConnect() Error", other.ErrorMessage);
            Assert.Equal(0, api.UnLockCard());

            Assert.Equal(1, new ICApi().UnLockCard());

            // A payment on the object that holds the lock releases it first, and the card is
            // free once the payment ends.
            ICApi payer = NewTax(new ICApi(), "00000000900");
            Assert.Equal(0, payer.LockCard());
            Assert.Equal(2, Run(() => payer.PayTax(), Click("frmReader", "btnOK"), Click("frmQryVerifyPIN", "btnCancel")));
            // Locking now succeeds, which shows that PayTax released payer's lock and that the
            // card was free once it returned.
            Assert.Equal(0, other.LockCard());
            Assert.Equal(0, other.UnLockCard());
        }

        [Fact]
        public void ReadRecord1001TakesTheBankKeyAndAccountsFromTheCard()
        {
            // The first entry counts the entries after it: here 4, followed by 004, the
            // 32-hex-digit key and two accounts.
            Assert.Equal(new[] { "4", "004", "0123456789ABCDEFFEDCBA9876543210", "0041234567890123", "0049876543210987" }, ReadEF1001());

            // A card with fewer records answers 6602 past its last one.
            string card = Path.GetTempFileName();
            // The file's first line, 123456, is not part of the record; the other three lines come
            // back after a count of 3.
            File.WriteAllLines(card, new[] { "123456", "004", "0123456789ABCDEFFEDCBA9876543210", "0041234567890123" });
            Environment.SetEnvironmentVariable("WINSCARD_CARD", card);
            try
            {
                Assert.Equal(new[] { "3", "004", "0123456789ABCDEFFEDCBA9876543210", "0041234567890123" }, ReadEF1001());
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINSCARD_CARD", null);
                File.Delete(card);
            }
        }

        static string[] ReadEF1001()
        {
            using (ICCardReader reader = new ICCardReader(new ICApi()))
            {
                uint code = 0;
                string message = "", recv = "", sw = "";
                // Each call is asserted to return 0 in turn. InitialReader fills ReaderNames and
                // ContextHandle, and ConnectCard fills CardHandle and ActiveProtocol through its
                // out arguments.
                Assert.Equal(0, reader.InitialReader());
                reader.SelectedReaderName = reader.ReaderNames[0];
                Assert.Equal(0, reader.ConnectCard(reader.ContextHandle, reader.SelectedReaderName, out reader.CardHandle, out reader.ActiveProtocol, ref code, ref message));
                Assert.Equal(0, reader.SelectAID(ICCardReader.CYBERIO_AID, ref recv, ref sw, ref code, ref message));
                Assert.Equal(0, reader.VerifyPIN("123456", ref recv, ref sw, ref code, ref message));

                Assert.Equal(0, reader.ReadRecord_1001(ref code, ref message));
                return reader.EF1001;
            }
        }
    }
}
