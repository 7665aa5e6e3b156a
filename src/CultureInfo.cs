/*
 * Holds the two-language text table used for on-screen messages, and the numeric result codes that
 * select part of it. The static constructor fills the public msg dictionary once. It keys a
 * two-element string array by each UI enum member, with traditional Chinese text at index 0 and
 * English text at index 1. GetLanMessage picks one of the two strings from a language code.
 * GetUIMessage first turns one of the 0x8011xxxx result codes into its UI member and then calls
 * GetLanMessage. The class also carries the PCODE strings that TVApiSpec compares against when
 * choosing how to get its session key.
 */
using System;
using System.Collections.Generic;

namespace TalvoZo
{
    public class CultureInfo
    {
        /// <summary>
        /// Keys into msg. Numbering starts at 1, so a UI variable left at its default value 0
        /// matches no member and has no entry in msg. Passing it to GetLanMessage would throw
        /// KeyNotFoundException.
        /// </summary>
        public enum UI:int
        {
            sOK = 1,
            sCancel,
            sClear,
            sPrint,
            sExport,
            sCYBERIO,
            sWaitValidation,
            sWaitTransaction,
            sProcess,
            sReader,
            sPasswordPrompt,
            sPassword,
            sQueryConfirm,
            sSelectAccount,
            /// <summary>
            /// Members from sERROR_OTHER_CONFIRM_TRA down to sERROR_OTHER_NDP_VERSION, and the two
            /// card-transaction members after them, have no result code in GetUIMessage. Their text
            /// is reached only by passing the member to GetLanMessage.
            /// </summary>
            sTraBank,
            sTraAccount,
            sSelectBank,
            sInputAccount,
            sAccountLength,
            sAccountFormat,
            sCardNo,
            sExpiredDate,
            sTaxAmount,
            sTaxResult,
            sERROR_OTHER_CONFIRM_TRA,
            sERROR_OTHER_TRANSACTION_OK,
            sERROR_OTHER_PRINT_OK,
            sERROR_OTHER_EXPORT_OK,
            sERROR_OTHER_NO_NEED,
            sERROR_OTHER_TRANSACTION_ERROR,
            sERROR_OTHER_VERSION_ERROR,
            sERROR_OTHER_ZERO_ERROR,
            sERROR_OTHER_AMOUNT_ERROR,
            sERROR_OTHER_FAILURE,
            sERROR_OTHER_HOST_QUERY,
            sERROR_OTHER_HOST_TRANS,
            sERROR_OTHER_INTERNET_IE,
            sERROR_OTHER_INTERNET,
            sERROR_OTHER_CONNECTION,
            sERROR_OTHER_PROTOCOL,
            sERROR_OTHER_NDP_VERSION,
            sERROR_CARD_TXN_EXIST,
            sERROR_CARD_TXN_EXIST_1,
            sDESC_CARD_STOP,
            sDESC_CONFIRM_CLOSE,
            sDESC_ATTENTION,
            sDESC_PASSWD_INCORRECT,
            sDESC_PASSWD_INCORRECT_LENGTH,
            sDESC_AUTHENTICATION_ERROR,
            sDESC_PASSWD_LOCKED,
            sDESC_PASSWD_ERROR,
            sDESC_GENTAC_ERROR,
            sDESC_REINSERT,
            /// <summary>
            /// sERROR_PCODE_LEN through sERROR_OTHER_CANCELED match the ERROR_* long constants
            /// below one for one. GetUIMessage is the only place in this class that links the two,
            /// so adding a code means adding a member, a constant, a switch case and a msg entry.
            /// </summary>
            sERROR_PCODE_LEN,
            sERROR_SMARTCARD_RESOURCE,
            sERROR_GENTAC_PCODE,
            sERROR_GENTAC_OUTACNO,
            sERROR_GENTAC_STR,
            sERROR_USER_CANCELED,
            sERROR_MASTER_FILE,
            sERROR_PIN_CODE,
            sERROR_ATM_ACCOUNT,
            sERROR_USER_DATA,
            sERROR_USERDATA_CANCELED,
            sERROR_GENTAC,
            sERROR_KEY,
            sERROR_KEYLEN,
            sERROR_PIN_CANCELED,
            sERROR_CARD_DIFF,
            sERROR_SESSION_DIFF,
            sERROR_OTHER,
            sERROR_OTHER_AP_CLIENT,
            sERROR_OTHER_AP_SERVER,
            sERROR_OTHER_CANCELED,
            /// <summary>
            /// These last four members have no matching long constant, so GetUIMessage cannot
            /// return their text; GetLanMessage can.
            /// </summary>
            ERROR_OTHER_TIMER,
            ERROR_OTHER_QURY_DATA_CREATE,
            ERROR_OTHER_QURY_DATA_FORMAT,
            ERROR_OTHER_QURY_DATA_ACCEPT,
        }
        
        public  const uint SCARD_ATTR_ATR_STRING = 0x00090303;  /* Answer to Reset (ATR) string. */
        /// <summary>
        /// The result codes share the 0x8011 high word and run in sequence from 0x80110001 to
        /// 0x80110015. As long constants they are positive, so callers must pass the positive
        /// 64-bit value. For example, 0x80110008 is 2148597768; a negative int with the same bits
        /// widened to long would fall to the default case in GetUIMessage.
        /// </summary>
        public const long ERROR_PCODE_LEN = 0x80110001L;       /* PCode length error */
        public const long ERROR_SMARTCARD_RESOURCE = 0x80110002L;       /* The establishment of smart card resource error */
        public const long ERROR_GENTAC_PCODE = 0x80110003L;       /* gentac string unable to find PCode13 string */
        public const long ERROR_GENTAC_OUTACNO = 0x80110004L;       /* gentac string unable to find PCode OutAcno string in */
        public const long ERROR_GENTAC_STR = 0x80110005L;       /* gentac string format error */
        public const long ERROR_USER_CANCELED = 0x80110006L;       /* User cancel select card reader */
        public const long ERROR_MASTER_FILE = 0x80110007L;       /* Choose MASTER FILE failed */
        public const long ERROR_PIN_CODE = 0x80110008L;       /* User password authentication failed */
        public const long ERROR_ATM_ACCOUNT = 0x80110009L;       /* Can not obtain financial card account information */
        public const long ERROR_USER_DATA = 0x8011000AL;       /* Unable to set the user profile */
        public const long ERROR_USERDATA_CANCELED = 0x8011000BL;       /* User canceled data confirmation */
        public const long ERROR_GENTAC = 0x8011000CL;       /* Transaction serial number and the TAC values of failure to produce */
        public const long ERROR_KEY = 0x8011000DL;       /* Can not generate the key */
        public const long ERROR_KEYLEN = 0x8011000EL;       /* Key length error */
        public const long ERROR_PIN_CANCELED = 0x8011000FL;       /* User cancel password verification */
        public const long ERROR_CARD_DIFF = 0x80110010L;       /* Not a login using a card */
        public const long ERROR_SESSION_DIFF = 0x80110011L;       /* Not a login using the Session */
        public const long ERROR_OTHER = 0x80110012L;       /* Other errors */
        /// <summary>
        /// These three have no L suffix, but each hex literal is larger than int.MaxValue, so it is
        /// typed uint and widened to long. They end up as the same kind of positive value as the
        /// constants above.
        /// </summary>
        public const long ERROR_OTHER_AP_CLIENT = 0x80110013;   /* AP Client expression error */
        public const long ERROR_OTHER_AP_SERVER = 0x80110014;   /* AP Server transaction failure */
        public const long ERROR_OTHER_CANCELED = 0x80110015;   /* normal cancel */

        /// <summary>
        /// Processing codes sent in the PCODE element. TVApiSpec.GenerateRequest treats PCODE_ICTXN
        /// and PCODE_IDTXN differently from the others: for those two it derives the session key
        /// from the NKEY of the previous response instead of generating a new one.
        /// </summary>
        public const string PCODE_ICQRY = "7010";
        public const string PCODE_ICTXN = "7020";
        public const string PCODE_IDQRY = "7050";
        public const string PCODE_IDTXN = "7060";
        public const string PCODE_CARDTXN = "7040";
        public const int CARDTXN_LEN = 140;

        /// <summary>
        /// Filled by the static constructor. Because it is a public, writable field, any entry
        /// replaced elsewhere changes what both lookup methods return. Each array must hold at
        /// least two elements, since GetLanMessage reads index 1 for English.
        /// </summary>
        public static Dictionary<UI, string[]> msg;
        /// <summary>
        /// Returns index 0 (traditional Chinese) or index 1 (English) of Key's entry. Only the
        /// language value "1" selects English; the empty string and every other value, including
        /// null, reach index 0. Example: GetLanMessage(UI.sCancel, "1") returns "Cancel", while
        /// "en" returns the Chinese string. A Key with no entry throws KeyNotFoundException.
        /// </summary>
        public static string GetLanMessage(UI Key, string Language)
        {

            switch (Language)
            {
                case ""://繁體
                    return msg[Key][0];
                case "1"://英文
                    return msg[Key][1];
                default:
                    return msg[Key][0];
            }

        }

        /// <summary>
        /// Maps a numeric result code to its UI member, then calls GetLanMessage with the same
        /// language. A code not among the listed constants returns an empty string instead of
        /// throwing. An empty result therefore means the code was not recognized, because no entry
        /// in msg is empty. Example: GetUIMessage(ERROR_KEYLEN, "1") goes through UI.sERROR_KEYLEN
        /// and returns "Key length error".
        /// </summary>
        public static String GetUIMessage(long msgCode, String language)
        {
            UI enumMsg;

            // Case labels in a switch must be compile-time constants. This is why the codes are
            // const; changing them to static readonly would stop this switch from compiling.
            switch (msgCode)
            {
                case ERROR_PCODE_LEN:
                    enumMsg = UI.sERROR_PCODE_LEN;
                    break;
                case ERROR_SMARTCARD_RESOURCE:
                    enumMsg = UI.sERROR_SMARTCARD_RESOURCE;
                    break;
                case ERROR_GENTAC_PCODE:
                    enumMsg = UI.sERROR_GENTAC_PCODE;
                    break;
                case ERROR_GENTAC_OUTACNO:
                    enumMsg = UI.sERROR_GENTAC_OUTACNO;
                    break;
                case ERROR_GENTAC_STR:
                    enumMsg = UI.sERROR_GENTAC_STR;
                    break;
                case ERROR_USER_CANCELED:
                    enumMsg = UI.sERROR_USER_CANCELED;
                    break;
                case ERROR_MASTER_FILE:
                    enumMsg = UI.sERROR_MASTER_FILE;
                    break;
                case ERROR_PIN_CODE:
                    enumMsg = UI.sERROR_PIN_CODE;
                    break;
                case ERROR_ATM_ACCOUNT:
                    enumMsg = UI.sERROR_ATM_ACCOUNT;
                    break;
                case ERROR_USER_DATA:
                    enumMsg = UI.sERROR_USER_DATA;
                    break;
                case ERROR_USERDATA_CANCELED:
                    enumMsg = UI.sERROR_USERDATA_CANCELED;
                    break;
                case ERROR_GENTAC:
                    enumMsg = UI.sERROR_GENTAC;
                    break;
                case ERROR_KEY:
                    enumMsg = UI.sERROR_KEY;
                    break;
                case ERROR_KEYLEN:
                    enumMsg = UI.sERROR_KEYLEN;
                    break;
                case ERROR_PIN_CANCELED:
                    enumMsg = UI.sERROR_PIN_CANCELED;
                    break;
                case ERROR_CARD_DIFF:
                    enumMsg = UI.sERROR_CARD_DIFF;
                    break;
                case ERROR_SESSION_DIFF:
                    enumMsg = UI.sERROR_SESSION_DIFF;
                    break;
                // ERROR_OTHER_CANCELED is tested before ERROR_OTHER here. The order has no effect
                // because every case value is distinct.
                case ERROR_OTHER_CANCELED:
                    enumMsg = UI.sERROR_OTHER_CANCELED;
                    break;
                case ERROR_OTHER:
                    enumMsg = UI.sERROR_OTHER;
                    break;
                // ERROR_OTHER_AP_CLIENT and ERROR_OTHER_AP_SERVER lead to members whose text is
                // the same as sERROR_OTHER's, so all three codes show the same message.
                case ERROR_OTHER_AP_CLIENT:
                    enumMsg = UI.sERROR_OTHER_AP_CLIENT;
                    break;
                case ERROR_OTHER_AP_SERVER:
                    enumMsg = UI.sERROR_OTHER_AP_SERVER;
                    break;
                // An unknown code leaves enumMsg unassigned, so the method returns at once.
                // Falling through to the GetLanMessage call would break C#'s definite-assignment
                // rule and not compile.
                default:
                    return "";
            }
            return GetLanMessage(enumMsg, language);

        }


        /// <summary>
        /// Runs once, before the first use of any static member, so msg is complete before
        /// GetLanMessage or GetUIMessage can read it. Entries are set with the indexer rather than
        /// Add, so assigning the same key twice keeps the last array instead of throwing.
        /// </summary>
        static CultureInfo()
        {
            msg = new Dictionary<UI, string[]>();
            try
            {
                
                // Every array below keeps this order and has exactly two elements: Chinese text
                // first, English text second. GetLanMessage depends on both the order and the
                // length.
                msg[UI.sOK] = new String[] { "確認", "OK" };
                msg[UI.sCancel] = new String[] { "取消", "Cancel" };
                msg[UI.sClear] = new String[] { "清除", "Clear" };
                msg[UI.sPrint] = new String[] { "列印", "Print" };
                msg[UI.sExport] = new String[] { "匯出" ,"Export"};
                // Multi-line entries put their line breaks directly in the text. Callers receive
                // them unchanged and must show them in a control that honors \r\n.
                msg[UI.sCYBERIO] = new String[] { "本元件委託範例資訊股份有限公司維運\r\n版權所有2008 Example Corp All Rights Reserved\r\n範例市範例區範例路1號\r\nTEL:0800-000-000或02-0000-0000 #0000",
                                                "Example Information Co., Ltd.\r\nExample Corp All Rights Reserved\r\nNo.1, Example Rd., Example District, Example City\r\nTEL: 0800-000-000 or 02-0000-0000#0000" };
                msg[UI.sWaitValidation] = new String[]{"伺服器進行本次繳稅交易金額驗證中，請稍候！",
                                                       "The tax transaction server for the amount of validation...\r\nPlease wait!"};
                msg[UI.sWaitTransaction] = new String[]{"繳稅交易正在進行中，請稍候！",
                                                        "Tax transaction in progress...\r\nPlease wait!"};
                msg[UI.sProcess] = new String[]{"交易進行中",
                                                "Processing..."};
                msg[UI.sReader] = new String[]{"請選擇讀卡機",
                                                "Please select a reader"};
                msg[UI.sPasswordPrompt] = new String[]{"請輸入密碼",
                                                "Please enter your password"};
                // Uses a bare \n rather than \r\n. Whether it breaks onto a new line depends on
                // the control that shows it.
                msg[UI.sPassword] = new String[]{"請輸入密碼\n 〈6-12位〉",
                                                "Password: \n  <6-12 digits> "};
                msg[UI.sQueryConfirm] = new String[]{"請確認繳稅資料",
                                                "Confirm your information"};
                msg[UI.sSelectAccount] = new String[]{"請選擇帳號",
                                                "Please select the account"};
                msg[UI.sSelectBank] = new String[]{"請選擇銀行",
                                                "Please select the bank"};
                msg[UI.sInputAccount] = new String[]{"請輸入帳號",
                                                "Please input the account"};
                msg[UI.sAccountLength] = new String[]{"帳號長度有誤",
                                                "Invalid Account Length"};
                msg[UI.sAccountFormat] = new String[]{"帳號格式有誤",
                                                "Invalid Account Format"};
                msg[UI.sTraBank]=new String[]{"轉出銀行：",
                                                "Bank ID : "};
                msg[UI.sTraAccount] = new String[]{"轉出帳號：",
                                                "Account : "};
                msg[UI.sCardNo] = new String[]{"信用卡卡號：",
                                                "Card Number："};
                msg[UI.sExpiredDate] = new String[]{"有效月年：",
                                                "Good Thru(Month/Year)："};
                msg[UI.sTaxAmount] = new String[]{"本次應納稅額：",
                                                "Tax Amount："};
                msg[UI.sTaxResult] = new String[]{"繳稅結果",
                                                "Result"};
                // Entries are keyed by member, not by position, so the order of these assignments
                // does not matter. This one comes before sERROR_OTHER_CONFIRM_TRA even though the
                // enum lists it later.
                msg[UI.sERROR_OTHER_NO_NEED] = new String[]{"本次無須繳納稅額",
                                                "Do not need to pay tax"};
                msg[UI.sERROR_OTHER_CONFIRM_TRA] = new String[]{"請確認轉出帳號資訊",
                                                "Please confirm account information"};
                msg[UI.sERROR_OTHER_TRANSACTION_OK] = new String[]{"交易成功",
                                                "Transaction OK"};
                msg[UI.sERROR_OTHER_PRINT_OK] = new String[]{"列印成功",
                                                "Print OK"};
                msg[UI.sERROR_OTHER_EXPORT_OK] = new String[]{"存檔成功",
                                                "Save OK"};
                msg[UI.sERROR_OTHER_TRANSACTION_ERROR] = new String[]{"交易不正確",
                                                "Incorrect transaction"};
                msg[UI.sERROR_OTHER_VERSION_ERROR] = new String[]{"版本不符合要求，造成交易失敗。",
                                                "Version does not meet the requirements, resulting in failed transactions."};
                msg[UI.sERROR_OTHER_ZERO_ERROR] = new String[]{"繳費金額不得小於等於 0",
                                                "Payment Amount shall not be less than or equal 0"};
                msg[UI.sERROR_OTHER_AMOUNT_ERROR] = new String[]{"繳費金額格式錯誤",
                                                "Payment amount format error"};
                msg[UI.sERROR_OTHER_FAILURE] =new String[]{"交易失敗",
                                                "Transaction failure"};
                msg[UI.sERROR_OTHER_HOST_QUERY] = new String[]{"主機查詢異常",
                                                "Host query exception"};
                msg[UI.sERROR_OTHER_HOST_TRANS] = new String[]{"主機交易異常",
                                                "Host transaction anomaly"};
                msg[UI.sERROR_OTHER_INTERNET_IE] = new String[]{"無法連線到要求的網路或 Internet 伺服器，或請確認您電腦中 IE 的語言設定部分不為空白。",
                                                "Unable to connect to the Internet] = make sure your IE language setting is not blank"};
                msg[UI.sERROR_OTHER_INTERNET] = new String[]{"無法連線到要求的網路或 Internet 伺服器。",
                                                "Unable to connect to the Internet"};
                msg[UI.sERROR_OTHER_CONNECTION] = new String[]{"連線異常",
                                                "Connection Exception"};
                msg[UI.sERROR_OTHER_PROTOCOL] = new String[]{"不支援要求的安全性通訊協定。",
                                                "The requested security protocol is not supported."};
                msg[UI.sERROR_OTHER_NDP_VERSION] = new String[]{"請更新.NET Framework至4.5.2以上之版本。",
                                                "Please update to the .NET Framework 4.5.2 or later versions."};
                msg[UI.sDESC_CARD_STOP] = new String[]{"卡片無法啟動!!!<BR>請確認晶片金融卡插入方向是否正確!!!",
                                                "Card can not start!!!\r\nPlease confirm whether the direction of the financial chip card is inserted correctly!!!"};
                msg[UI.sDESC_CONFIRM_CLOSE] = new String[]{"請確認單據是否已匯出或列印!\r\n是否關閉視窗?",
                                                "Please confirm that a document has been exported or printed!\r\nWhether to close the window?"};
               msg[UI.sDESC_ATTENTION] = new String[]{"注意",
                                                "Attention"};
               msg[UI.sDESC_PASSWD_INCORRECT] = new String[]{"密碼驗證錯誤!!!",
                                                "Card password is incorrect!!!"};
               msg[UI.sDESC_PASSWD_INCORRECT_LENGTH] = new String[]{"密碼長度錯誤!!!",
                                                "Password length error!!!"};
               msg[UI.sDESC_AUTHENTICATION_ERROR] = new String[]{"系統無法執行密碼驗證!!",
                                                "The system can not perform password authentication!!"};
               msg[UI.sDESC_PASSWD_LOCKED] = new String[]{"密碼已鎖住(LOCKED)!!!",
                                                "Password has been locked!!!"};
               msg[UI.sDESC_PASSWD_ERROR] = new String[]{"卡片密碼有誤!!!",
                                                "Password Authentication Error!!!"};
               msg[UI.sDESC_GENTAC_ERROR] = new String[]{"系統無法執行密碼驗證及產生簽章!!!",
                                                "The system can not perform password authentication and generate signatures"};
               msg[UI.sDESC_REINSERT] = new String[]{"為加強網路交易安全，請重新插入晶片金融卡！",
                                                "To enhance security of online transactions, \r\nplease re-insert the financial chip card!"};
               msg[UI.sERROR_CARD_TXN_EXIST] = new String[]{"已有信用卡成功交易",
                                                "There already exists a successful transaction."};
               msg[UI.sERROR_CARD_TXN_EXIST_1] = new String[]{"已有信用卡成功交易，但查詢條件(卡號或金額)不符",
                                                "There already exists a successful transaction with different card number or tax amount."};
               // Text for the members GetUIMessage can reach starts here and runs through
               // sERROR_OTHER_CANCELED. The three sERROR_OTHER entries at the end of the block
               // complete that set.
               msg[UI.sERROR_PCODE_LEN] = new String[]{"PCode 長度錯誤，資料長度大於 3",
                                                "PCode length of the error, data length greater than 3"};
               msg[UI.sERROR_SMARTCARD_RESOURCE] = new String[]{"建立智慧卡資源錯誤",
                                                "The establishment of smart card resource error"};
               msg[UI.sERROR_GENTAC_PCODE] = new String[]{"GenTAC字串中無法找到PCode字串",
                                                "GenTAC string string can not be found PCode"};
               msg[UI.sERROR_GENTAC_OUTACNO] = new String[]{"GenTAC字串中無法找到OutAcno字串",
                                                "GenTAC string string can not be found OutAcno"};
               msg[UI.sERROR_GENTAC_STR] = new String[]{"GenTAC 字串格式錯誤",
                                                "GenTAC string format error"};
               msg[UI.sERROR_USER_CANCELED] = new String[]{"用戶取消選擇讀卡機",
                                                "The user cancels the selection card reader"};
               msg[UI.sERROR_MASTER_FILE] = new String[]{"選擇 MASTER FILE 失敗",
                                                "Choose MASTER FILE failed"};
               msg[UI.sERROR_PIN_CODE] = new String[]{"用戶密碼驗證失敗",
                                                "User Password Authentication Failed"};
               msg[UI.sERROR_ATM_ACCOUNT] = new String[]{"無法取得金融卡帳號資料",
                                                "Unable to obtain the card account information"};
               msg[UI.sERROR_USER_DATA] = new String[]{"無法設定用戶資料",
                                                "Can not set the user information"};
               msg[UI.sERROR_USERDATA_CANCELED] = new String[]{"用戶取消確認資料",
                                                "The user cancels the confirmation of information"};
                msg[UI.sERROR_GENTAC] = new String[]{"交易序號及TAC值產生失敗",
                                                "Transaction number and the TAC values of failure"};
                msg[UI.sERROR_KEY] = new String[]{"無法產生金鑰",
                                                "Can not generate the key"};
                msg[UI.sERROR_KEYLEN] = new String[]{"金鑰長度錯誤",
                                                "Key length error"};
                msg[UI.sERROR_PIN_CANCELED] = new String[]{"用戶取消密碼驗證",
                                                "The user cancels the Password Authentication"};
                msg[UI.sERROR_CARD_DIFF] = new String[]{"非登入時所使用卡片",
                                                "Not the same card"};
                msg[UI.sERROR_SESSION_DIFF] = new String[]{"非登入時所使用Session",
                                                "Not the same Session"};
                msg[UI.sERROR_OTHER_CANCELED] = new String[]{"使用者取消",
                                                "User Cancellation"};
                // Text for the four members without the s prefix; only a direct GetLanMessage call
                // returns it.
                msg[UI.ERROR_OTHER_TIMER] = new String[]{"Timer 錯誤",
                                                "Timer Error"};
                msg[UI.ERROR_OTHER_QURY_DATA_CREATE] = new String[]{"產生查詢交易資料時發生錯誤",
                                                "Error on Generate Query data"};
                msg[UI.ERROR_OTHER_QURY_DATA_FORMAT] = new String[]{"查詢交易資料格式不符",
                                                "Format Error on  Query  data"};
                msg[UI.ERROR_OTHER_QURY_DATA_ACCEPT] = new String[]{"接收查詢交易資料時發生錯誤",
                                                "Accept Error for  Query  data"};

                // These three entries share one pair of strings, so ERROR_OTHER,
                // ERROR_OTHER_AP_CLIENT and ERROR_OTHER_AP_SERVER all show "Other Error" or its
                // Chinese form.
                msg[UI.sERROR_OTHER] = new String[]{"其他錯誤",
                                                "Other Error"};
                msg[UI.sERROR_OTHER_AP_CLIENT] = new String[]{"其他錯誤",
                                                "Other Error"};
                msg[UI.sERROR_OTHER_AP_SERVER] = new String[]{"其他錯誤",
                                                "Other Error"};


            }
            catch (System.Exception ex)
            {
                // Only the message survives, with "-CultureInfo" appended; the original type and
                // stack are not kept. Because the exception leaves a static constructor, callers
                // see a TypeInitializationException carrying it, and the type cannot be used again
                // in that application domain.
                throw new System.Exception(ex.Message + "-CultureInfo");
            }
        }
    }
}
