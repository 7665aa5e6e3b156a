// STAND-IN: the tax host. Not part of the product: a small HttpListener program on 127.0.0.1
// that lets the three payment jobs run on this machine. It decrypts each request with
// EBTAX.TripleDES, checks it, remembers what was paid for each tax and answers from that.
//
//   mono TaxHost.exe PORT            listens on http://127.0.0.1:PORT/
//
// Request (POST): <MSG_REQ><KEY/><PCODE/><DATA/><MAC/></MSG_REQ>
//   KEY  = session key encrypted with CreateCDkey(); DATA = [2-byte length][ASCII fields]
//   encrypted with the session key; MAC = version + "\0" encrypted with the session key.
// Reply: <MSG_REP><NKEY/><PCODE/><DATA/><RCODE/><RCODE_DESC/><DISPLAY/></MSG_REP>
//   DATA = [2-byte length][ASCII fields] and DISPLAY = UTF-16LE HTML, both encrypted with the
//   request's session key; RCODE_DESC = hex of UTF-16LE text; NKEY = the key of the next
//   request of the pair (7020 after 7010, 7060 after 7050) encrypted with CreateCDkey().
// GET .../BankList: the bank list, UTF-8 text, one bank a line: code (3) then name.
//
// RCODE: 4001 success; 9998 MAC version is not 2.0.0.2; 0101 card expired; 4002 the request
// does not match what the host has (another card or amount for a paid tax, a transfer of
// another amount than the query named or for no query).
//
// Fields, fixed width, in order (width in brackets):
//   tax fields (74), the start of 7010, 7050 and 7060 requests:
//     PaymentType(5) IdnBan(10) PaymentDeadline(8) TaxNo(9) TaxMonth(6) CityID(1) OrgID(2)
//     TownID(2) TaxAmount(11) PaymentDate(8) IncomeAmount(12)
//   7040 request (104): the first nine tax fields (54), CardIdn(10) CardNo(16) ExpiredDate(4,
//     YYMM) PaymentDate(8) IncomeAmount(12)
//   7040 reply (140): Stan(10) AuthCode(14) TxnNo(7) spare(4) LastStan(10) LastTxnAmount(11)
//     LastCardNo(16) LastAuthCode(6) LastAuthDatetime(14) Stan(10) TxnNo(7) TxnAmount(11)
//     AuthCode(6) AuthDatetime(14); for 0101: Stan(10) TxnNo(7) AuthCode(14)
//   7010 reply (118): Stan(10) TxnNo(7) QueryDatetime(14) spare(4) LastStan(10)
//     LastDatetime(14) amount still owed in cents(16) PaymentType(5) PaymentDeadline(8)
//     PaymentDate(8) TaxAmount in cents(14) spare(4) spare(4)
//   7050 reply (38): Stan(10) TxnNo(7) TxnAmount still owed(11) LastStan(10)
//   TAC data (85), what the chip card signs: Stan(10) TxnNo(7) PaymentType(5) IdnBan(10)
//     PaymentDeadline(8) TaxNo(9) TaxMonth(6) TxnAmount(11) Bank(3) Account(16)
//   7020 request (117): TAC data(85) SN(16 hex) TAC(16 hex)
//   7060 request (121): tax fields(74) Stan(10) TxnNo(7) TxnAmount(11) Bank(3) Account(16)
//   7020 and 7060 reply (39): Stan(10) TxnNo(7) TxnAmount paid now(11) PayedAmount paid in
//     all for the tax(11)
//   short reply (17): Stan(10) TxnNo(7); for 9998 to any PCODE, and for any RCODE other
//     than 4001 to 7010, 7020, 7050 and 7060
// Stan and TxnNo of a query are the ones its transfer must quote.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using EBTAX;

namespace TaxHostStub
{
    public class TaxHost
    {
        /// <summary>What was paid for one tax, and its last payment.</summary>
        class Payment
        {
            public long Total;
            public string Stan, TxnAmount, CardNo, AuthCode, Datetime;
        }

        /// <summary>A query a transfer may still quote by its Stan and TxnNo.</summary>
        class Query
        {
            public string Tax, NextKey;
            public long Owed;
        }

        static readonly string[] Banks = { "004臺灣銀行", "005土地銀行", "006合作金庫銀行", "700中華郵政" };

        readonly Dictionary<string, Payment> paid = new Dictionary<string, Payment>();
        readonly Dictionary<string, Query> queries = new Dictionary<string, Query>();
        HttpListener listener;
        long stanCount, txnCount;

        public static void Main(string[] args)
        {
            new TaxHost().Start(int.Parse(args[0]));
            Console.WriteLine("tax host stand-in on http://127.0.0.1:{0}/", args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                byte[] body;
                try
                {
                    if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath.EndsWith("/BankList"))
                    {
                        body = Encoding.UTF8.GetBytes(string.Join("\r\n", Banks));
                    }
                    else
                    {
                        string request = new StreamReader(context.Request.InputStream, Encoding.ASCII).ReadToEnd();
                        body = Encoding.ASCII.GetBytes(Answer(request));
                    }
                }
                catch (Exception ex)
                {
                    context.Response.StatusCode = 500;
                    body = Encoding.UTF8.GetBytes(ex.Message);
                }
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        string Answer(string request)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(request);
            string sKey = TripleDES.Decrypt3DES2HexString(Node(doc, "KEY"), TripleDES.CreateCDkey());
            string pcode = Node(doc, "PCODE");
            byte[] plain = TripleDES.FromHexString(TripleDES.Decrypt3DES2HexString(Node(doc, "DATA"), sKey));
            string data = Encoding.ASCII.GetString(plain, 2, (plain[0] << 8) + plain[1]);
            string mac = Encoding.ASCII.GetString(TripleDES.FromHexString(TripleDES.Decrypt3DES2HexString(Node(doc, "MAC"), sKey)));

            if (mac != "2.0.0.2\0")
            {
                return Reply(pcode, sKey, "9998", Zeros(17), "Version " + mac.TrimEnd('\0'), null);
            }
            switch (pcode)
            {
                case "7040":
                    return Card(data, sKey);
                case "7010":
                case "7050":
                    return Ask(pcode, data, sKey);
                case "7020":
                    return Transfer(pcode, sKey, data.Substring(0, 10), data.Substring(10, 7), data.Substring(17, 15) + data.Substring(40, 15),
                                    data.Substring(55, 11), data.Substring(66, 3), data.Substring(69, 16),
                                    "SN " + data.Substring(85, 16) + " TAC " + data.Substring(101, 16));
                case "7060":
                    return Transfer(pcode, sKey, data.Substring(74, 10), data.Substring(84, 7), TaxKey(data),
                                    data.Substring(91, 11), data.Substring(102, 3), data.Substring(105, 16), string.Empty);
                default:
                    throw new Exception("Unknown PCODE " + pcode);
            }
        }

        /// <summary>7040: a credit card pays the whole tax, unless it was paid before.</summary>
        string Card(string data, string sKey)
        {
            string tax = TaxKey(data);
            string amount = data.Substring(43, 11);
            string cardNo = data.Substring(64, 16).Trim();
            string stan = NextStan(), txnNo = NextTxnNo(), now = Now();

            if (string.CompareOrdinal(data.Substring(80, 4), now.Substring(2, 4)) < 0)
            {
                return Reply("7040", sKey, "0101", stan + txnNo + Zeros(14), "Card expired " + data.Substring(80, 4), null);
            }

            Payment last;
            if (paid.TryGetValue(tax, out last))
            {
                string rcode = (last.CardNo == cardNo && last.TxnAmount == amount) ? "4001" : "4002";
                string lastFields = last.Stan + last.TxnAmount + last.CardNo.PadRight(16) + last.AuthCode + last.Datetime;
                return Reply("7040", sKey, rcode, Zeros(10) + Zeros(14) + Zeros(7) + "    "
                             + lastFields + Zeros(48), "Paid before, Stan " + last.Stan, null);
            }

            string authCode = (Math.Abs((long)(cardNo + stan).GetHashCode()) % 1000000).ToString("D6");
            paid[tax] = new Payment { Total = long.Parse(amount), Stan = stan, TxnAmount = amount, CardNo = cardNo, AuthCode = authCode, Datetime = now };
            return Reply("7040", sKey, "4001", stan + authCode.PadLeft(14, '0') + txnNo + "    "
                         + Zeros(10) + Zeros(11) + new string(' ', 16) + Zeros(6) + Zeros(14)
                         + stan + txnNo + amount + authCode + now,
                         "Card " + cardNo + " paid " + long.Parse(amount) + ", Stan " + stan, null);
        }

        /// <summary>7010 and 7050: what is still owed for the tax, and the key its transfer takes.</summary>
        string Ask(string pcode, string data, string sKey)
        {
            string tax = TaxKey(data);
            long taxAmount = long.Parse(data.Substring(43, 11));
            Payment last;
            paid.TryGetValue(tax, out last);
            long owed = Math.Max(0, taxAmount - (last == null ? 0 : last.Total));
            string stan = NextStan(), txnNo = NextTxnNo();
            string lastStan = last == null ? Zeros(10) : last.Stan;
            string nextKey = TripleDES.GenerateKey();
            queries[stan + txnNo] = new Query { Tax = tax, NextKey = nextKey, Owed = owed };

            string fields = pcode == "7010"
                ? stan + txnNo + Now() + "    " + lastStan + (last == null ? Zeros(14) : last.Datetime)
                  + (owed * 100).ToString("D16") + data.Substring(0, 5) + data.Substring(15, 8) + data.Substring(54, 8)
                  + (taxAmount * 100).ToString("D14") + "        "
                : stan + txnNo + owed.ToString("D11") + lastStan;
            string display = "<html><body><h3>Tax " + Escape(tax) + "</h3><p>Tax amount " + taxAmount + ", paid " + (taxAmount - owed)
                             + ", still owed " + owed + "</p><p>Stan " + stan + " TxnNo " + txnNo + "</p></body></html>";
            return Reply(pcode, sKey, "4001", fields, "Still owed " + owed, display, nextKey);
        }

        /// <summary>7020 and 7060: pays what the quoted query named, on the key that query gave.</summary>
        string Transfer(string pcode, string sKey, string stan, string txnNo, string tax, string amount, string bank, string account, string signature)
        {
            Query query;
            if (!queries.TryGetValue(stan + txnNo, out query) || query.Tax != tax || query.NextKey != sKey
                || query.Owed <= 0 || long.Parse(amount) != query.Owed)
            {
                return Reply(pcode, sKey, "4002", stan + txnNo, "No such amount owed for Stan " + stan, null);
            }
            queries.Remove(stan + txnNo);

            Payment payment;
            if (!paid.TryGetValue(tax, out payment))
            {
                payment = paid[tax] = new Payment();
            }
            string newStan = NextStan(), newTxnNo = NextTxnNo(), now = Now();
            payment.Total += query.Owed;
            payment.Stan = newStan;
            payment.TxnAmount = amount;
            payment.CardNo = string.Empty;
            payment.AuthCode = Zeros(6);
            payment.Datetime = now;

            string display = "<html><body><h3>Receipt</h3><p>Tax " + Escape(tax) + "</p><p>Paid " + query.Owed + " from bank " + bank
                             + " account " + Escape(account.Trim()) + " at " + now + "</p><p>Stan " + newStan + " TxnNo " + newTxnNo
                             + "</p><p>" + signature + "</p></body></html>";
            return Reply(pcode, sKey, "4001", newStan + newTxnNo + amount + payment.Total.ToString("D11"), "Paid " + query.Owed + ", Stan " + newStan, display);
        }

        /// <summary>The tax a request is about: PaymentType, IdnBan, TaxNo and TaxMonth of the tax fields.</summary>
        static string TaxKey(string data)
        {
            return data.Substring(0, 15) + data.Substring(23, 15);
        }

        string Reply(string pcode, string sKey, string rcode, string fields, string desc, string display, string nextKey = null)
        {
            byte[] data = new byte[fields.Length + 2];
            data[0] = (byte)(fields.Length >> 8);
            data[1] = (byte)(fields.Length % 256);
            Encoding.ASCII.GetBytes(fields).CopyTo(data, 2);
            string nkey = nextKey == null ? string.Empty : TripleDES.Encrypt3DES(TripleDES.FromHexString(nextKey), TripleDES.CreateCDkey());
            if (display == null)
            {
                display = "<html><body><p>" + rcode + " " + Escape(desc) + "</p></body></html>";
            }
            return "<MSG_REP><NKEY>" + nkey + "</NKEY><PCODE>" + pcode + "</PCODE><DATA>" + TripleDES.Encrypt3DES(data, sKey)
                   + "</DATA><RCODE>" + rcode + "</RCODE><RCODE_DESC>" + BitConverter.ToString(Encoding.Unicode.GetBytes(rcode + " " + desc)).Replace("-", "")
                   + "</RCODE_DESC><DISPLAY>" + TripleDES.Encrypt3DES(Encoding.Unicode.GetBytes(display), sKey) + "</DISPLAY></MSG_REP>";
        }

        static string Node(XmlDocument doc, string name)
        {
            return doc.GetElementsByTagName(name)[0].InnerText;
        }

        static string Escape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }

        static string Zeros(int length)
        {
            return new string('0', length);
        }

        static string Now()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        string NextStan()
        {
            return (++stanCount).ToString("D10");
        }

        string NextTxnNo()
        {
            return (++txnCount).ToString("D7");
        }
    }
}
