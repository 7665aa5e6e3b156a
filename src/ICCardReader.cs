using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TalvoZo
{
    public class ICCardReader : IDisposable
    {
        private ICApi m_ICApi { get; set; }
        private bool disposed;

        #region 參數定義
        public List<string> ReaderNames;
        public SCARD_READERSTATE[] rs;
        public string SelectedReaderName { get; set; }
        public IntPtr ContextHandle = System.IntPtr.Zero;
        public IntPtr CardHandle = System.IntPtr.Zero;
        public int ActiveProtocol;
        /// <summary>
        /// Select this AID before file or PIN commands that depend on it. It is 16 hex characters,
        /// matching the Lc 08 that SelectAID sends.
        /// </summary>
        public const string CYBERIO_AID = "A000000172950001"; // JCOP--"A00000000454435030322E31"; 稅機代收--"A000000172950001";
        public bool ifCardInserted = false;
        public uint uErrCode;
        public string sErrMessage = string.Empty;
        public string[] EF1001;

        #region constant
        public const uint SCARD_SCOPE_USER = 0x00000000;
        public const uint SCARD_SCOPE_TERMINAL = 0x00000001;
        public const uint SCARD_SCOPE_SYSTEM = 0x00000002;
        /// <summary>
        /// The application is unaware of the current state, and would like to know
        /// the current state. This value causes the function to return immediately.
        /// </summary>
        public const int SCARD_STATE_UNAWARE = 0x00000000;
        /// <summary>
        /// The application requested that this reader be ignored.
        /// </summary>
        public const int SCARD_STATE_IGNORE = 0x00000001;
        /// <summary>
        /// This implies that there is a difference between the state believed by the
        /// application, and the state known by the  Service Manager. When this bit is
        /// set, the application may assume a significant state change has occurred on
        /// this reader.
        /// </summary>
        public const int SCARD_STATE_CHANGED = 0x00000002;
        /// <summary>
        /// This implies that the given reader name is not recognized by the Service Manager.
        /// If this bit is set, then SCARD_STATE_CHANGED and SCARD_STATE_IGNORE will also be set.
        /// </summary>
        public const int SCARD_STATE_UNKNOWN = 0x00000004;
        /// <summary>
        /// This implies that the actual state of this reader is not available.
        /// If this bit is set, then all the following bits are clear.
        /// </summary>
        public const int SCARD_STATE_UNAVAILABLE = 0x00000008;
        /// <summary>
        /// This implies that there is not card in the reader.
        /// If this bit is set, all the following bits will be clear.
        /// </summary>
        public const int SCARD_STATE_EMPTY = 0x00000010;
        /// <summary>
        /// This implies that there is a card is presented in the reader.
        /// </summary>
        public const int SCARD_STATE_PRESENT = 0x00000020;
        /// <summary>
        /// These state flags are bits; EventState can carry several at once, so test them with a
        /// bitwise AND rather than equality.
        /// </summary>
        public const int SCARD_STATE_ATRMATCH = 0x00000040;
        public const int SCARD_STATE_EXCLUSIVE = 0x00000080;
        public const int SCARD_STATE_INUSE = 0x00000100;
        public const int SCARD_STATE_MUTE = 0x00000200;
        public const int SCARD_STATE_UNPOWERED = 0x00000400;

        /// <summary>
        /// the monitor will release from  SCardGetStatusChange only when timeout expire.
        /// When call SCardGetStatusChange
        /// </summary>
        public const int INFINITE = -1;               // Wait forever

        /// <summary>
        /// This application is not willing to share this card with other applications.
        /// </summary>
        public const uint SCARD_SHARE_EXCLUSIVE = 0x00000001;
        /// <summary>
        /// This application is willing to share this card with other applications.
        /// </summary>
        public const uint SCARD_SHARE_SHARED = 0x00000002;
        /// <summary>
        /// This application demands direct control of the reader, so it is not available to other applications.
        /// </summary>
        public const uint SCARD_SHARE_DIRECT = 0x00000003;

        /// <summary>
        ///  T=0 as the active protocol.
        /// </summary>
        public const uint SCARD_PROTOCOL_T0 = 0x00000001;
        /// <summary>
        ///  T=1 as the active protocol.
        /// </summary>
        public const uint SCARD_PROTOCOL_T1 = 0x00000002;
        /// <summary>
        ///  Raw as the active protocol.
        /// </summary>
        public const uint SCARD_PROTOCOL_RAW = 0x00010000;

        /// <summary>
        /// Do nothing on close.
        /// </summary>
        public const int SCARD_LEAVE_CARD = 0;
        /// <summary>
        /// Eject on close.
        /// </summary>
        public const int SCARD_EJECT_CARD = 3;

        public const uint SCARD_CLASS_ICC_STATE = 0x00000009;

        /// <summary>
        /// ICC ATR string.
        /// </summary>
        public const uint SCARD_ATTR_ATR_STRING = 0x00090303;


        // Smart Card Return Code
        public const uint SCARD_S_SUCCESS = 0x00000000;

        public const uint SCARD_E_CANCELLED = 0x80100002;
        public const uint SCARD_E_INVALID_HANDLE = 0x80100003;
        public const uint SCARD_E_INVALID_PARAMETER = 0x80100004;
        public const uint SCARD_E_INVALID_TARGET = 0x80100005;
        public const uint SCARD_E_NO_MEMORY = 0x80100006;
        public const uint SCARD_F_WAITED_TOO_LONG = 0x80100007;
        public const uint SCARD_E_INSUFFICIENT_BUFFER = 0x80100008;
        public const uint SCARD_E_UNKNOWN_READER = 0x80100009;
        public const uint SCARD_E_TIMEOUT = 0x8010000A;
        public const uint SCARD_E_SHARING_VIOLATION = 0x8010000B;
        public const uint SCARD_E_NO_SMARTCARD = 0x8010000C;
        public const uint SCARD_E_UNKNOWN_CARD = 0x8010000D;
        public const uint SCARD_E_CANT_DISPOSE = 0x8010000E;
        public const uint SCARD_E_PROTO_MISMATCH = 0x8010000F;
        public const uint SCARD_E_NOT_READY = 0x80100010;
        public const uint SCARD_E_INVALID_VALUE = 0x80100011;
        public const uint SCARD_E_SYSTEM_CANCELLED = 0x80100012;
        public const uint SCARD_E_INVALID_ATR = 0x80100015;
        public const uint SCARD_E_NOT_TRANSACTED = 0x80100016;
        public const uint SCARD_E_READER_UNAVAILABLE = 0x80100017;
        public const uint SCARD_E_PCI_TOO_SMALL = 0x80100019;
        public const uint SCARD_E_READER_UNSUPPORTED = 0x8010001A;
        public const uint SCARD_E_DUPLICATE_READER = 0x8010001B;
        public const uint SCARD_E_CARD_UNSUPPORTED = 0x8010001C;
        public const uint SCARD_E_NO_SERVICE = 0x8010001D;
        public const uint SCARD_E_SERVICE_STOPPED = 0x8010001E;
        public const uint SCARD_E_UNEXPECTED = 0x8010001F;
        public const uint SCARD_E_ICC_INSTALLATION = 0x80100020;
        public const uint SCARD_E_ICC_CREATEORDER = 0x80100021;
        public const uint SCARD_E_DIR_NOT_FOUND = 0x80100023;
        public const uint SCARD_E_FILE_NOT_FOUND = 0x80100024;
        public const uint SCARD_E_NO_DIR = 0x80100025;
        public const uint SCARD_E_NO_FILE = 0x80100026;
        public const uint SCARD_E_NO_ACCESS = 0x80100027;
        public const uint SCARD_E_WRITE_TOO_MANY = 0x80100028;
        public const uint SCARD_E_BAD_SEEK = 0x80100029;
        public const uint SCARD_E_INVALID_CHV = 0x8010002A;
        public const uint SCARD_E_UNKNOWN_RES_MNG = 0x8010002B;
        public const uint SCARD_E_NO_SUCH_CERTIFICATE = 0x8010002C;
        public const uint SCARD_E_CERTIFICATE_UNAVAILABLE = 0x8010002D;
        public const uint SCARD_E_NO_READERS_AVAILABLE = 0x8010002E;
        public const uint SCARD_E_COMM_DATA_LOST = 0x8010002F;
        public const uint SCARD_E_NO_KEY_CONTAINER = 0x80100030;
        public const uint SCARD_E_SERVER_TOO_BUSY = 0x80100031;
        public const uint SCARD_E_UNSUPPORTED_FEATURE = 0x8010001F;
        public const uint SCARD_F_INTERNAL_ERROR = 0x80100001;
        public const uint SCARD_F_COMM_ERROR = 0x80100013;
        public const uint SCARD_F_UNKNOWN_ERROR = 0x80100014;

        public const uint SCARD_W_UNSUPPORTED_CARD = 0x80100065;       /* The reader cannot communicate with the card, due to ATR string configuration conflicts. */
        public const uint SCARD_W_UNRESPONSIVE_CARD = 0x80100066;      /* The smart card is not responding to a reset. */
        public const uint SCARD_W_UNPOWERED_CARD = 0x80100067;         /* Power has been removed from the smart card, so that further communication is not possible. */
        public const uint SCARD_W_RESET_CARD = 0x80100068;             /* The smart card has been reset, so any shared state information is invalid. */
        public const uint SCARD_W_REMOVED_CARD = 0x80100069;           /* The smart card has been removed, so that further communication is not possible. */
        public const uint SCARD_W_SECURITY_VIOLATION = 0x8010006A;     /* Access was denied because of a security violation. */
        public const uint SCARD_W_WRONG_CHV = 0x8010006B;              /* The card cannot be accessed because the wrong PIN was presented. */
        public const uint SCARD_W_CHV_BLOCKED = 0x8010006C;            /* The card cannot be accessed because the maximum number of PIN entry attempts has been reached. */
        public const uint SCARD_W_EOF = 0x8010006D;                    /* The end of the smart card file has been reached. */
        public const uint SCARD_W_CANCELLED_BY_USER = 0x8010006E;      /* The action was cancelled by the user. */
        public const uint SCARD_W_CARD_NOT_AUTHENTICATED = 0x8010006F; /* No PIN was presented to the smart card. */
        public const uint SCARD_W_INSERTED_CARD = 0x8010006A;
        #endregion

        #region struct
        /// <summary>
        /// The SCARD_IO_REQUEST structure begins a protocol control information structure.
        /// Any protocol-specific information then immediately follows this structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SCARD_IO_REQUEST
        {
            /// <summary>
            /// The protocol in use
            /// </summary>
            public int Protocol;

            /// <summary>
            /// Length, in bytes, of the SCARD_IO_REQUEST structure plus any following
            /// PCI-specific information.
            /// </summary>
            public int PciLength;
        }

        /// <summary>
        /// This structure is used by the SCardGetStatusChange function for tracking
        /// smart cards within readers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SCARD_READERSTATE
        {
            /// <summary>
            /// Reader name.
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            public string ReaderName;

            /// <summary>
            /// Application defined context to use when return.
            /// </summary>
            public IntPtr UserData;

            /// <summary>
            /// Current state of this reader, as seen by the application.
            /// </summary>
            public int CurrentState;

            /// <summary>
            /// Current state of this reader, as known by the service.
            /// </summary>
            public int EventState;

            /// <summary>
            /// Number of valid bytes in the following ATR array.
            /// </summary>
            public int cbAtr;

            /// <summary>
            /// Current ATR string of the card in this reader.
            /// Taken from the card interface.
            /// If no card is present, some of the elements contain invalid data.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
            public byte[] rgbAtr;
        }
        #endregion
        #endregion

        #region Function wrapper
        public ICCardReader(ICApi icapi)
        {
            this.m_ICApi = icapi;
            ReaderNames = new List<string>();
            // Only one reader state is tracked. It is filled from SelectedReaderName by
            // InitialReaderState.
            rs = new SCARD_READERSTATE[1];
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Releases PC/SC resources.
                    if (ContextHandle != System.IntPtr.Zero)
                    {
                        // Disconnect card
                        if (CardHandle != System.IntPtr.Zero)
                        {
                            // Disposal disconnects with eject, while DisconnectCard leaves the
                            // card in place.
                            uErrCode = SCardDisconnect(CardHandle, SCARD_EJECT_CARD);
                            if (uErrCode != SCARD_S_SUCCESS)
                            {
                                sErrMessage = GetErrorMessage(uErrCode);
                                // On failure this returns before the handles are cleared and
                                // before disposed is set, so a later Dispose call tries the
                                // release again.
                                return;
                            }
                        }
                        // Releases PC/SC resources.
                        uErrCode = SCardReleaseContext(ContextHandle);
                        if (uErrCode != SCARD_S_SUCCESS)
                        {
                            sErrMessage = GetErrorMessage(uErrCode);
                            return;
                        }
                    }
                    CardHandle = System.IntPtr.Zero;
                    ContextHandle = System.IntPtr.Zero;
                    ActiveProtocol = 0;
                    ifCardInserted = false;
                    // After disposal EF1001 is a new array of 20 null entries, not the records
                    // last read.
                    EF1001 = new string[20];
                }
            }
            disposed = true;
        }
        public string GetErrorMessage(uint uErrorCode)
        {
            StringBuilder msgBuffer = new StringBuilder(100);
            string[] Arguments = new string[] { "aa" };
            // 0x3000 sets FORMAT_MESSAGE_FROM_SYSTEM (0x1000) and FORMAT_MESSAGE_ARGUMENT_ARRAY
            // (0x2000), so the text comes from the system table. A message longer than the
            // 100-character buffer is not returned, and the result is then empty.
            FormatMessage(0x00003000,
                          IntPtr.Zero,
                          uErrorCode,
                          0x00000000,
                          msgBuffer,
                          100,
                          Arguments);
            return msgBuffer.ToString();
        }

        /// <summary>
        /// 建立智慧卡應用程式的PC/SC資源設定之連線(Context)
        /// </summary>
        /// <param name="pContextHandle">會帶出PC/SC Resource 的 Context 識別碼</param>
        /// <param name="uErrCode">當函式發生錯誤時，此參數會帶出錯誤碼供debug用</param>
        /// <param name="sErrMessage">當函式發生錯誤時，此參數會帶出錯誤訊息供debug用</param>
        /// <returns></returns>
        public int EstablishContext(out IntPtr pContextHandle, ref uint uErrCode, ref string sErrMessage)
        {
            // System scope is used so the context covers readers known system-wide.
            uint ulScope = SCARD_SCOPE_SYSTEM;
            uErrCode = SCardEstablishContext(ulScope, IntPtr.Zero, IntPtr.Zero, out pContextHandle);
            if (uErrCode != SCARD_S_SUCCESS)
            {
                sErrMessage = GetErrorMessage(uErrCode);
                return -1;
            }
            return 0;
        }

        public int InitialReaderState()
        {
            rs[0].ReaderName = SelectedReaderName;
            rs[0].UserData = IntPtr.Zero;
            // UNAWARE makes SCardGetStatusChange return the reader's present state at once instead
            // of waiting for a change.
            rs[0].CurrentState = SCARD_STATE_UNAWARE;
            return 0;
        }
        public int GetEventState()
        {
            return rs[0].EventState;
        }
        public int GetCurrentState()
        {
            return rs[0].CurrentState;
        }

        public int InitialReader()
        {
            // On success ContextHandle and ReaderNames are filled. Any failure returns -1, with
            // the reason in sErrMessage when the PC/SC call reported one.
            if (EstablishContext(out ContextHandle, ref uErrCode, ref sErrMessage) == 0)
            {
                if (ListReaders(ContextHandle, ref uErrCode, ref sErrMessage, out ReaderNames) == 0)
                {
                    if (ReaderNames.Count == 0)
                    {
                        sErrMessage = "No Reader Found";
                        return -1;
                    }
                }
                else
                    return -1;
            }
            else
                return -1;
            return 0;
        }

        /// <summary>
        /// 取得目前PC所連接智慧卡讀卡機
        /// </summary>
        /// <param name="ContextHandle"></param>
        /// <param name="uErrCode"></param>
        /// <param name="sErrMessage"></param>
        /// <param name="ReaderList"></param>
        /// <returns></returns>
        public int ListReaders(IntPtr ContextHandle, ref uint uErrCode, ref string sErrMessage,
                                out List<string> ReaderList)
        {
            uint uReaderListLen = 0;
            byte[] ReadersList = null;
            ReaderList = new List<string>();

            // Without an established context there is nothing to query. ReaderList is still set to
            // an empty list before this return.
            if (ContextHandle == System.IntPtr.Zero)
            {
                return -1;
            }

            // The first call passes a null buffer, so only the required length comes back in
            // uReaderListLen. The second call fills a buffer of exactly that size.
            uErrCode = SCardListReaders(ContextHandle, null, null, ref uReaderListLen);
            if (uErrCode != SCARD_S_SUCCESS)
            {
                sErrMessage = GetErrorMessage(uErrCode);
                return -1;
            }

            ReadersList = new byte[(int)uReaderListLen];
            uErrCode = SCardListReaders(ContextHandle, null, ReadersList, ref uReaderListLen);

            if (uErrCode != SCARD_S_SUCCESS)
            {
                sErrMessage = GetErrorMessage(uErrCode);
                return -1;
            }

            // The reader list is a multi-string: names end with '\0' and the list ends with an
            // extra '\0'. For example, "A\0B\0\0" yields "A" and "B". The loop stops when the
            // remaining text starts with the final terminator.
            string sReaderList = System.Text.Encoding.ASCII.GetString(ReadersList);
            int sLen = (int)uReaderListLen;
            char sTerminat = '\0';
            int iSeparator = -1;
            // A length of zero skips parsing and returns an empty list with success. InitialReader
            // turns that empty list into "No Reader Found".
            if (sLen > 0)
            {
                while (sReaderList[0] != sTerminat)
                {
                    iSeparator = sReaderList.IndexOf(sTerminat);

                    string s = sReaderList.Substring(0, iSeparator);
                    ReaderList.Add(s);

                    // sLen tracks how many characters are left after removing one name and its
                    // terminator. It keeps the next Substring inside the buffer the driver
                    // reported.
                    sLen -= s.Length + 1;
                    sReaderList = sReaderList.Substring(iSeparator + 1, sLen);
                }
            }
            return 0;
        }


        /// <summary>
        /// 智慧卡應用程式連結到智慧卡讀卡機(Reader)，並用 T0 、 T1 通訊協定成功地連結到智慧卡
        /// </summary>
        /// <param name="pContextHandle"></param>
        /// <param name="sSelectedReaderName"></param>
        /// <param name="pCardHandle"></param>
        /// <param name="iActiveProtocol"></param>
        /// <param name="uErrCode"></param>
        /// <param name="sErrMessage"></param>
        /// <returns></returns>
        public int ConnectCard(IntPtr pContextHandle, string sSelectedReaderName, out IntPtr pCardHandle, out int iActiveProtocol,
                                ref uint uErrCode, ref string sErrMessage)
        {
            // Connect the smart card according to the selected smart card by T=0 and T=1 protocol.
            uint ulProto = SCARD_PROTOCOL_T0 | SCARD_PROTOCOL_T1;
            // Exclusive sharing keeps other applications off the card while connected. The reader
            // chooses T=0 or T=1 and reports its choice in iActiveProtocol, which Transmit then
            // uses.
            uErrCode = SCardConnect(pContextHandle, sSelectedReaderName, SCARD_SHARE_EXCLUSIVE, ulProto, out pCardHandle, out iActiveProtocol);
            if (uErrCode != SCARD_S_SUCCESS)
            {
                sErrMessage = string.Format("SCardConnect() Error. Cause: {0}", GetErrorMessage(uErrCode));
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// 當智慧卡應用程式完成工作後，即關閉至智慧卡的連結
        /// </summary>
        /// <param name="CardHandle"></param>
        /// <param name="uErrCode"></param>
        /// <param name="sErrMessage"></param>
        /// <returns></returns>
        public int DisconnectCard(IntPtr CardHandle, ref uint uErrCode, ref string sErrMessage)
        {
            // The card is left in the reader, unlike Dispose, which ejects it.
            uErrCode = SCardDisconnect(CardHandle, SCARD_LEAVE_CARD);
            if (uErrCode != SCARD_S_SUCCESS)
            {
                sErrMessage = string.Format("SCardDisconnect() Error. Cause: {0}",GetErrorMessage(uErrCode));
                return -1;
            }
            
            // The context is released here as well, so EstablishContext must run again before the
            // next ConnectCard. Both handles are then cleared, so the Zero checks elsewhere see
            // this release.
            uErrCode = SCardReleaseContext(ContextHandle);
            if (uErrCode != SCARD_S_SUCCESS)
            {
                sErrMessage = string.Format("SCardDisconnect() Error. Cause: {0}", GetErrorMessage(uErrCode));
                return -1;
            }
            this.CardHandle = System.IntPtr.Zero;
            ContextHandle = System.IntPtr.Zero;

            return 0;
        }

        public int Transmit(string APDU, ref string RecvBuff, ref string StatusWord, ref uint uErrCode, ref string sErrMessage)
        {
            SCARD_IO_REQUEST ioReq;
            int sendCount;
            int iRecvLen = 1024, n;
            byte[] pbRecvBuffer = new byte[1024];
            byte[] bSendBuffer = new byte[1024];


            // When no card handle is held, the method reconnects to SelectedReaderName with the
            // current context. The result of that call is not checked, so a failed reconnect
            // surfaces as the SCardTransmit error below.
            if (CardHandle == System.IntPtr.Zero)
            {
                //connect card again
                ConnectCard(ContextHandle, SelectedReaderName, out CardHandle, out ActiveProtocol, ref uErrCode, ref sErrMessage);
            }


            // The out values are reset first, so on any early return the caller sees "0000" and an
            // empty buffer rather than the previous response.
            StatusWord = "0000";
            RecvBuff = string.Empty;
            string sSendBuff = APDU.ToUpper();
            sendCount = sSendBuff.Length;
            // The command text must have an even length, because each byte is written as exactly
            // two hex digits.
            if (sSendBuff.Length % 2 != 0)
            {
                sErrMessage = "APDU 長度必須是偶數";
                return -1;
            }
            n = 0;
            // Each pair of hex characters becomes one byte, so "00A4" becomes 0x00 0xA4. A non-hex
            // pair makes Convert.ToByte throw. The send buffer is fixed at 1024 bytes, so an APDU
            // may hold at most 2048 hex characters.
            for (int i = 0; i < sSendBuff.Length; i += 2)
            {
                bSendBuffer[n++] = Convert.ToByte(sSendBuff.Substring(i, 2), 16);
            }

            ioReq.Protocol = ActiveProtocol;
            // 8 is the size of SCARD_IO_REQUEST as declared here (two 4-byte ints), with no
            // protocol-specific data after it. The same struct is passed for both send and
            // receive.
            ioReq.PciLength = 8;

            // The length passed is sendCount >> 1 because sendCount counts hex characters and the
            // card receives bytes; "00A4020002" is 10 characters, so 5 bytes. On return iRecvLen
            // holds the byte count the card actually sent, not the 1024 offered.
            uErrCode = SCardTransmit(CardHandle, ref ioReq, ref bSendBuffer[0], sendCount >> 1, ref ioReq, out pbRecvBuffer[0], ref iRecvLen);
            if (uErrCode != SCARD_S_SUCCESS)
            {
                sErrMessage = string.Format("SCardTransmit() Error. Cause: {0}", GetErrorMessage(uErrCode));
                return -1;
            }

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < iRecvLen; i++)
            {
                sb.AppendFormat("{0:X2}", pbRecvBuffer[i]);
            }
            String sRecvAll = sb.ToString();
            // The last two bytes of every response are the status word (SW1 SW2), so the final 4
            // hex characters go to StatusWord and the rest is data. A 2-byte reply such as 90 00
            // gives StatusWord "9000" and an empty RecvBuff. A reply shorter than 2 bytes makes
            // Substring throw.
            StatusWord = sRecvAll.Substring(sRecvAll.Length - 4);
            RecvBuff = sRecvAll.Substring(0, sRecvAll.Length - 4);

            return 0;
        }

        /// <summary>
        /// EF 1001 密碼檢查
        /// </summary>
        /// <param name="SendBuff"></param>
        /// <param name="RecvBuff"></param>
        /// <param name="StatusWord"></param>
        /// <param name="uErrCode"></param>
        /// <param name="sErrMessage"></param>
        /// <returns></returns>
        public int VerifyPIN(string SendBuff, ref string RecvBuff, ref string StatusWord, ref uint uErrCode, ref string sErrMessage)
        {
            // Only digit strings of at least 6 characters reach the card. The regex also rejects
            // an empty string only because the length check comes first.
            if (SendBuff.Length < 6)
            {
                sErrMessage = string.Format("VerifyPIN() Error.  Cause:{0}", "密碼不可小於6位");
                return -1;
            }
            if (!Regex.IsMatch(SendBuff, "^[0-9]*$"))
            {
                sErrMessage = string.Format("VerifyPIN() Error.  Cause:{0}", "密碼輸入格式有誤");
                return -1;
            }
            // The PIN is padded with 'F' to 16 hex characters, which is 8 bytes to match Lc 08 in
            // the VERIFY header. For example, "123456" is sent as "123456FFFFFFFFFF". Digits are
            // sent as hex nibbles, not as ASCII.
            string sSendBuff = (SendBuff.Length < 16) ? SendBuff.PadRight(16, 'F') : SendBuff;
            
            // VERIFY command with P1 00 and P2 10. The 6602 to 6F00 cases below map the card's
            // refusal codes to messages; only 9000 counts as success.
            string apdu = "0020001008" + sSendBuff;
            if (Transmit(apdu, ref RecvBuff, ref StatusWord, ref uErrCode, ref sErrMessage) != 0)
            {
                return -1;
            }


            switch (StatusWord)
            {
                case "6602":
                    sErrMessage = string.Format("VerifyPIN() Error. StatusWord:{0}, RecvBuff{1}, Cause:{2}",StatusWord, RecvBuff, "Index not found");
                    return -1;
                case "6608":
                    sErrMessage = string.Format("VerifyPIN() Error. StatusWord:{0}, RecvBuff{1}, Cause:{2}", StatusWord, RecvBuff, CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_PASSWD_ERROR, m_ICApi.Language));
                    return -1;
                case "6620":
                    sErrMessage = string.Format("VerifyPIN() Error. StatusWord:{0}, RecvBuff{1}, Cause:{2}", StatusWord, RecvBuff, CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_PASSWD_LOCKED, m_ICApi.Language));
                    return -1;
                case "6640":
                    sErrMessage = string.Format("VerifyPIN() Error. StatusWord:{0}, RecvBuff{1}, Cause:{2}", StatusWord, RecvBuff, "Active secret EF integrity problem");
                    return -1;
                case "6700":
                    sErrMessage = string.Format("VerifyPIN() Error. StatusWord:{0}, RecvBuff{1}, Cause:{2}", StatusWord, RecvBuff, "Command length error");
                    return -1;
                case "6B00":
                    sErrMessage = string.Format("VerifyPIN() Error. StatusWord:{0}, RecvBuff{1}, Cause:{2}", StatusWord, RecvBuff, "P1/P2 parameter error");
                    return -1;
                case "6F00":
                    sErrMessage = string.Format("VerifyPIN() Error. StatusWord:{0}, RecvBuff{1}, Cause:{2}", StatusWord, RecvBuff, "Illegal command");
                    return -1;
                case "9000":
                    return 0;
                default:
                    sErrMessage = string.Format("VerifyPIN() Error. StatusWord:{0}, RecvBuff{1}, Cause:{2}", StatusWord, RecvBuff, CultureInfo.GetLanMessage(CultureInfo.UI.sDESC_AUTHENTICATION_ERROR, m_ICApi.Language));
                    return -1;
            }


        }

        /// <summary>
        /// Select DFI
        /// </summary>
        /// <param name="SendBuff"></param>
        /// <param name="RecvBuff"></param>
        /// <param name="StatusWord"></param>
        /// <param name="uErrCode"></param>
        /// <param name="sErrMessage"></param>
        /// <returns></returns>
        public int SelectAID(string SendBuff, ref string RecvBuff, ref string StatusWord, ref uint uErrCode, ref string sErrMessage)
        {
            // SELECT by name with Lc 08, so SendBuff must be 16 hex characters (8 bytes), as
            // CYBERIO_AID is. The trailing 00 is Le, which asks for the full response.
            string apdu = string.Format("00A4040008{0}00", SendBuff);
            if (Transmit(apdu, ref RecvBuff, ref StatusWord, ref uErrCode, ref sErrMessage) != 0)
            {
                return -1;
            }

            if (!StatusWord.Equals("9000"))
            {
                sErrMessage = string.Format("SelectAID() Error,  apdu:{0}, StatusWord:{1}, RecvBuff, :{2}", apdu, StatusWord, RecvBuff);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// GET REAL CARD NO EF "C015"
        /// </summary>
        /// <param name="SendBuff"></param>
        /// <param name="RecvBuff"></param>
        /// <param name="StatusWord"></param>
        /// <param name="uErrCode"></param>
        /// <param name="sErrMessage"></param>
        /// <returns></returns>
        public int SelectEF(string SendBuff, ref string RecvBuff, ref string StatusWord, ref uint uErrCode, ref string sErrMessage)
        {
            // SELECT with P1 02 and Lc 02, so SendBuff must be a 4-hex-character file ID such as
            // "1001".
            string apdu = "00A4020002" + SendBuff;
            if (Transmit(apdu, ref RecvBuff, ref StatusWord, ref uErrCode, ref sErrMessage) != 0)
            {
                return -1;
            }

            if (!StatusWord.Equals("9000"))
            {
                sErrMessage = string.Format("SelectEF() Error,  apdu:{0}, StatusWord:{1}, RecvBuff, :{2}", apdu, StatusWord, RecvBuff);
                return -1;
            }

            return 0;
        }

        public int ReadRecord(string SendBuff, ref string RecvBuff, ref string StatusWord, ref uint uErrCode, ref string sErrMessage)
        {
            // READ RECORD with P2 04, which takes the record number from P1. Only the first two
            // characters of SendBuff are used, so the number must be given as 2 hex digits, for
            // example "0A" for record 10. Le 00 asks for the whole record.
            string apdu = "00B2" + SendBuff.Substring(0, 2) + "0400";
            if (Transmit(apdu, ref RecvBuff, ref StatusWord, ref uErrCode, ref sErrMessage) != 0)
            { 
                sErrMessage = string.Format("ReadRecord() error. Cause:{0}", sErrMessage);
                return -1;
            }

            if (!StatusWord.Equals("9000"))
            {
                sErrMessage = string.Format("ReadRecord() Error,  apdu:{0}, StatusWord:{1}, RecvBuff, :{2}", apdu, StatusWord, RecvBuff);
                return -1;
            }

            return 0;
        }

        public bool StringEqualsChar(string src, string c)
        {
            // Compares src two characters at a time with c, so "202020" matches "20". An empty src
            // returns true. An odd-length src makes Substring throw on the last step.
            for (int i = 0; i < src.Length; i = i + 2)
            {
                if (!src.Substring(i, 2).Equals(c))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Selects file 1001 and reads records 1 to 10 into EF1001. EF1001[0] holds the count of
        /// stored entries as text, [1] holds the tax ID as ASCII, [2] holds the key as hex, and
        /// later entries hold the ASCII of non-blank records. Returns -2 when two or fewer entries
        /// were stored, 0 otherwise, and -1 on a card error.
        /// </summary>
        public int ReadRecord_1001(ref uint uErrCode, ref string sErrMessage)
        {
            List<string> EF1001_arr = new List<string>();

            string RecvBuff = string.Empty;
            string StatusWord = string.Empty;
            string s = null;
            int ilen = 0, n = 0;


            if (SelectEF("1001", ref RecvBuff, ref StatusWord, ref uErrCode, ref sErrMessage) != 0)
            {
                sErrMessage = string.Format("ReadRecord_1001() error. Cause:{0}", sErrMessage);
                return -1;
            }
            // Index 0 is reserved for the count and is rewritten after each record, so it is valid
            // even if the loop exits early.
            EF1001_arr.Add("0");

            for (int i = 1; i < 11; i++)
            {
                // ReadRecord fails on any status but 9000, so the 6602 that ends a card's records
                // is let through here to the switch.
                if (ReadRecord(string.Format("{0:X2}", i), ref RecvBuff, ref StatusWord, ref uErrCode, ref sErrMessage) == 0
                    || StatusWord.Equals("6602"))
                {
                    switch (StatusWord)
                    {
                        case "9000":
                            break;
                        case "6602":
                            EF1001 = EF1001_arr.ToArray();
                            if (n > 2)
                                return 0;
                            else
                                return -2;
                        default:
                            return -1;
                    }

                    // The second byte of the record is taken as the data length and the data
                    // starts at the third byte. For example, "xx05" followed by ten hex characters
                    // gives ilen 5 and s with those 10 characters. A length larger than what the
                    // card returned makes Substring throw.
                    ilen = Convert.ToInt32(RecvBuff.Substring(2, 2), 16);
                    s = RecvBuff.Substring(4, (ilen * 2));
                    byte[] bArr = new byte[ilen];
                    for (int j = 0, m = 0; j < s.Length; j = j + 2)
                    {
                        bArr[m++] = Convert.ToByte(s.Substring(j, 2), 16);
                    }


                    switch (i)
                    {
                        case 1:
                            //統編
                            EF1001_arr.Add(System.Text.Encoding.ASCII.GetString(bArr));
                            n++;
                            break;
                        case 2:
                            //key
                            EF1001_arr.Add(s);
                            n++;
                            break;
                        default:
                            // Records 3 to 10 that consist only of 00, 20 or 30 bytes are treated
                            // as empty and skipped without counting. The continue also skips the
                            // count update, which is harmless because n did not change.
                            if (StringEqualsChar(s, "00") || StringEqualsChar(s, "20") || StringEqualsChar(s, "30"))
                                continue;
                            else
                            {
                                EF1001_arr.Add(System.Text.Encoding.ASCII.GetString(bArr));
                                n++;
                            }
                            break;
                    }

                    EF1001_arr[0] = n.ToString();

                }
                else
                {
                    sErrMessage = string.Format("ReadRecord_1001() error. Cause:{0}", sErrMessage);
                    return -1;
                }
            }

            
            // EF1001 is replaced even when the -2 result is returned, so callers see whatever
            // entries were read.
            EF1001 = EF1001_arr.ToArray();
            if (n <= 2)
                return -2;
            else
                return 0;

        }
        //////////////////////////////////////////////////////////////////////////
        public int Write_Rec_W_SNUM_TAC(string SendBuff, ref string RecvBuff, ref string StatusWord, ref uint uErrCode, ref string sErrMessage)
        {
            // Input shorter than 16 characters is padded with 'F'. The header still declares Lc
            // 0x55 (85 bytes), so the resulting hex must be exactly 170 characters for the command
            // to match its length.
            string sSendBuff = (SendBuff.Length < 16) ? SendBuff.PadRight(16, 'F') : SendBuff;

            //string apdu  16 0000 0000 W_SNUN TAC
            string apdu = "00E2108055" + sSendBuff + "00";
            if (Transmit(apdu, ref RecvBuff, ref StatusWord, ref uErrCode, ref sErrMessage) != 0)
            {
                sErrMessage = string.Format("Write_Rec_W_SNUM_TAC() error. Cause:{0}", sErrMessage);
                return -1;
            }

            if (!StatusWord.Equals("9000"))
            {
                sErrMessage = string.Format("Write_Rec_W_SNUM_TAC() error. SendBuff:{0},  StatusWord:{1}, RecvBuff{2}", SendBuff, StatusWord, RecvBuff);
                return -1;
            }

            return 0;
        }

        #endregion

        #region DllImport
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern uint FormatMessage(
            uint dwFlags, IntPtr lpSource, uint dwMessageId, uint dwLanguageId, 
            [Out] StringBuilder lpBuffer, uint nSize, string[] Arguments);

        /// <summary>
        /// 建立智慧卡應用程式的PC/SC資源設定之連線(Context)。
        /// The SCardEstablishContext function establishes a resource manager context (the scope) within which database operations are performed.
        /// </summary>
        /// <param name="Scope">
        /// This parameter can be in the following
        /// List Value: SCARD_SCOPE_USER, SCARD_SCOPE_TERMINAL, SCARD_SCOPE_SYSTEM
        /// </param>
        /// <param name="NotUsed1">This parameter is not used and should be set to a NULL pointer.</param>
        /// <param name="NotUsed2">This parameter is not used and should be set to a NULL pointer.</param>
        /// <param name="ContextHandle">Context Handle</param>
        /// <returns>Common error codes SCARD_S_SUCCESS</returns>
        [DllImport("WinScard.dll", CharSet = CharSet.Auto)]
        public static extern uint SCardEstablishContext
                (
                    uint Scope, IntPtr NotUsed1, IntPtr NotUsed2, out IntPtr ContextHandle
                );

        /// <summary>
        /// 關閉智慧卡應用程式的PC/SC資源之連線(Context)。
        /// The SCardReleaseContext function closes an established resource manager context, freeing any resources allocated.
        /// </summary>
        /// <param name="ContextHandle">Context Handle</param>
        /// <returns>Common error codes SCARD_S_SUCCESS</returns>
        [DllImport("WinScard.dll", CharSet = CharSet.Auto)]
        public static extern uint SCardReleaseContext
                (
                    IntPtr ContextHandle
                );

        /// <summary>
        /// 取得目前PC所連接智慧卡讀卡機，將結果回傳到呼叫函式。
        /// The SCardListReaders function provides the list of readers within a set of named reader groups, eliminating duplicates.
        /// </summary>
        /// <param name="ContextHandle">Context Handle</param>
        /// <param name="Groups">This parameter can be NULL. There is no function to create a reader group.</param>
        /// <param name="ReaderList">A pointer to a buffer to receive a list of null-terminated reader names. If this value is NULL, SCardListReaders ignores the buffer length supplied in pcchReaders, writes the length of the buffer that would have been returned if this parameter had not been NULL to pcchReaders, and returns a success code.</param>
        /// <param name="CountOfReader">On input, supplies the length of the readerList buffer in characters, including the length of the terminating multi-zeros. On output, receives the length of the list of reader names, including the terminating null characters.</param>
        /// <returns>Common error codes SCARD_S_SUCCESS</returns>
        [DllImport("WinScard.dll", CharSet = CharSet.Ansi)]
        public static extern uint SCardListReaders
                (
                    IntPtr ContextHandle, byte[] Groups, byte[] ReaderList, ref uint CountOfReader
                );

        /// <summary>
        /// This function blocks execution until the current availability of the cards in a specific set of readers changes.
        /// </summary>
        /// <param name="ContextHandle">Context Handle.</param>
        /// <param name="Timeout">Timeout of waiting for changing }</param>
        /// <param name="ReaderState">An array on input contains the minimum information the calling application must have about the state of interest before the calling application is to be notified of a state change.</param>
        /// <param name="CountOfReader">The count of reader state.</param>
        /// <returns>Common error codes SCARD_S_SUCCESS</returns>
        [DllImport("WinScard.dll", CharSet = CharSet.Auto)]
        public static extern uint SCardGetStatusChange
                (
                    IntPtr ContextHandle, int Timeout, [In, Out]SCARD_READERSTATE[] ReaderState, int CountOfReader
                );

        /// <summary>
        /// 智慧卡應用程式連結到智慧卡讀卡機(Reader)，並用 T0 、 T1 通訊協定成功地連結到智慧卡
        /// The SCardConnect function establishes a connection (using a specific resource manager context) between the calling application and a smart card contained by a specific reader.
        /// </summary>
        /// <param name="ContextHandle">Context Handle</param>
        /// <param name="Reader">名稱 ex. JW-3216H-B 0</param>
        /// <param name="ShareMode">Authority - Exclusive - 獨占的 Shared - 互有的</param>
        /// <param name="PreferredProtocol">Protocol T=0, T=1</param>
        /// <param name="CardHandle">Card Handle</param>
        /// <param name="ActiveProtocol">The protocol of the established communications</param>
        /// <returns>Common error codes SCARD_S_SUCCESS</returns>
        [DllImport("WinScard.dll", CharSet = CharSet.Auto)]
        public static extern uint SCardConnect
                (
                    IntPtr ContextHandle, string Reader, uint ShareMode, uint PreferredProtocol, out IntPtr CardHandle, out int ActiveProtocol
                );

        /// <summary>
        /// 當智慧卡應用程式完成工作後，即關閉至智慧卡的連結
        /// The SCardDisconnect function terminates a connection previously opened between the caller and a smart card in a given reader.
        /// </summary>
        /// <param name="CardHandle">Card Handle</param>
        /// <param name="DisposeAction">The handler for after disconnect handlere</param>
        /// <returns>Common error codes SCARD_S_SUCCESS</returns>
        [DllImport("WinScard.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint SCardDisconnect(
                                                    IntPtr CardHandle, int DisposeAction
                                                );

        /// <summary>
        /// The SCardGetAttrib function retrieves the current reader attributes for the given handle.
        /// </summary>
        /// <param name="CardtHandle">Card Handle</param>
        /// <param name="AttrID">The identifier for the attribute to get.</param>
        /// <param name="Attr">A pointer to a buffer that receives the attribute data. If this value is NULL, the SCardGetAttrib ignores the buffer length supplied in pcbAttrLen, writes the length of the buffer that would have been returned if this parameter had not been NULL to pcbAttrLen, and returns a success code.</param>
        /// <param name="AttrLen">On input, supplies the length of the pbAttr buffer in bytes. On output, receives the length of the attribute. If this call fails with SCARD_E_INSUFFICIENT_BUFFER, pcbAttrLen contains the buffer length required.</param>
        /// <returns>Common error codes SCARD_S_SUCCESS</returns>
        [DllImport("WinScard.dll", SetLastError = true)]
        static extern uint SCardGetAttrib
                (
                    IntPtr CardtHandle, uint AttrID, byte[] Attr, ref IntPtr AttrLen
                );

        /// <summary>
        /// 發送APDU指令給IC卡, transmit Application Protocol Data Unit to IC card.
        /// </summary>
        /// <param name="CardHandle">Card Handle</param>
        /// <param name="SendRequest">Send Request.</param>
        /// <param name="SendBuf">Reference to a buffer.</param>
        /// <param name="SendBuffLen">The length, in bytes, of the send buffer.</param>
        /// <param name="RecvRequest">Receive Request.</param>
        /// <param name="RecvBuff">Reference to a buffer.</param>
        /// <param name="RecvBuffLen">On input, supplies the length, in bytes, of the receive buffer. On output, returns the number of bytes of the receive buffer actually used by the smart card.</param>
        /// <returns>Common error codes SCARD_S_SUCCESS</returns>
        [DllImport("WinScard.dll", CharSet = CharSet.Auto)]
        public static extern uint SCardTransmit
                (
                    IntPtr CardHandle, ref SCARD_IO_REQUEST SendRequest, ref byte SendBuf, int SendBuffLen,
                    ref SCARD_IO_REQUEST RecvRequest, out byte RecvBuff, ref int RecvBuffLen
                );
        #endregion

    }

    /// <summary>
    /// Holds a progress count that starts at 0. Increment adds one with no upper bound and no
    /// locking.
    /// </summary>
    internal class ICProgress
    {
        int progress = 0;

        public int GetProgress()
        {
            return progress;
        }

        public void SetProgress(int value)
        {
            this.progress = value;
        }

        public void Increment()
        {
            progress++;
        }
    }
}
