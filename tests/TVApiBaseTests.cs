/*
 * Tests the amount rules of CheckTxnData on TaxAmount, using a CardApi for the shared base class
 * TVApiBase.
 */
using Xunit;

namespace TalvoZo.Tests
{
    public class TVApiBaseTests
    {
        [Fact]
        public void CheckTxnDataRefusesAnAmountThatIsNoNumberOrNotAboveZero()
        {
            CardApi api = new CardApi { Language = "1" };
            string msg;
            api.TaxAmount = "12a";
            Assert.False(api.CheckTxnData(out msg));
            Assert.Equal("Payment amount format error", msg);

            api.TaxAmount = "0";
            Assert.False(api.CheckTxnData(out msg));
            Assert.Equal("Payment Amount shall not be less than or equal 0", msg);

            // A leading space is accepted, as in the payment tests that pass padded amounts.
            api.TaxAmount = " 1500";
            Assert.True(api.CheckTxnData(out msg));
        }
    }
}
