using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TalvoZo
{
    #region Interface _CardApi
    /// <summary>
    /// interface for FCCardTaxControl
    /// </summary>
    [Guid("55C86FE1-A1ED-4EEB-8D62-08AEDFC131C5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface _CardApi
    {

        /// <summary>
        /// version
        /// </summary>
        string Version { get; }
        /// <summary>
        /// payment type
        /// </summary>
        string PaymentType { set; get; }
        /// <summary>
        /// cityid
        /// </summary>
	    string CityID { set; get; }
        /// <summary>
        /// orgid
        /// </summary>
	    string OrgID { set; get; }
        /// <summary>
        /// townid
        /// </summary>
	    string TownID { set; get; }
        /// <summary>
        /// id/ban
        /// </summary>
        string IdnBan { set; get; }
        /// <summary>
        /// tax no
        /// </summary>
        string TaxNo { set; get; }
        /// <summary>
        /// tax month
        /// </summary>
        string TaxMonth { set; get; }
        /// <summary>
        /// payment deadline
        /// </summary>
        string PaymentDeadline { set; get; }
        /// <summary>
        /// tax amount
        /// </summary>
        string TaxAmount { set; get; }
        /// <summary>
        /// description mes5 of card
        /// </summary>
        string CardIdn { set; get; }
        /// <summary>
        /// description mes1 of card
        /// </summary>
	    string CardNo { set; get; }
        /// <summary>
        /// description mes3 of card
        /// </summary>
        string ExpiredDate { set; get; }
        /// <summary>
        /// payment date
        /// </summary>
        string PaymentDate { set; get; }
        /// <summary>
        /// income amount
        /// </summary>
        string IncomeAmount { set; get; }
        /// <summary>
        /// language
        /// </summary>
        string Language { set; get; }
        /// <summary>
        /// Secure Url for tax report
        /// </summary>
        string TaxUrl { set; get; }
        /// <summary>
        /// payed amount
        /// </summary>
        string TxnAmount { get; }
        /// <summary>
        /// stan
        /// </summary>
        string Stan { get; }
        /// <summary>
        /// last stan
        /// </summary>
        string LastStan { get; }
        /// <summary>
        /// txn no
        /// </summary>
        string TxnNo { get; }
        /// <summary>
        /// 繳稅的rcode(0000)
        /// </summary>
        string Rcode { get; }
        /// <summary>
        /// 財金的rcode對應的中文訊息
        /// </summary>
        string RcodeDesc { get; }
        /// <summary>
        /// 上次繳稅(已完成)的交易金額
        /// </summary>
	    string LastTxnAmount { get; }
        /// <summary>
        /// 上次繳稅(已完成)的卡號
        /// </summary>
	    string LastCardNo { get; }
        /// <summary>
        /// 上次繳稅(已完成)呼叫財金端的AuthCode回傳值
        /// </summary>
        string LastAuthCode { get; }
        /// <summary>
        /// 上次繳稅(已完成)呼叫財金端的AuthDatetime回傳值
        /// </summary>
        string LastAuthDatetime { get; }
        /// <summary>
        /// 本次繳稅按下確定後呼叫財金端的AuthCode回傳值
        /// </summary>
        string AuthCode { get; }
        /// <summary>
        /// 本次繳稅按下確定後呼叫財金端的AuthDatetime回傳值
        /// </summary>
        string AuthDatetime { get; }

        /// <summary>
        /// 卡機有多台時,進行繳稅,同時控制只能一台能繳稅！
        /// </summary>
        /// <returns>0:成功;-1:失敗;-2:卡機未插入!-3:智慧卡card status not equal A!-4:卡機不支援PBOC交易!-5:卡片不支援PBOC交易！-999:其他錯誤，請檢查網路是否不通！ -1003 L1 tag設定錯誤,-9001 繳稅進行中!,-9002 繳稅逾時! </returns>
        int PayTaxCard();
        /// <summary>
        /// err code
        /// </summary>
        long MessageCode { get; }
        /// <summary>
        /// err message
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// error message by errCode,errorMessage(errCode)
        /// </summary>
        /// <param name="errCode">long</param>
        /// <returns>string</returns>
        string GetMessage(long errCode);
    }
    #endregion

    #region Interface _ICApi
    /// <summary>
    /// interface for FCIcTaxControl
    /// </summary>
    [Guid("0C2A1ADC-5896-43DE-AC3B-9A3658A3DDE5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface _ICApi
    {
        /// <summary>
        /// version
        /// </summary>
        string Version { get; }
        /// <summary>
        /// payment type
        /// </summary>
        string PaymentType { set; get; }
        /// <summary>
        /// cityid
        /// </summary>
	    string CityID { set; get; }
        /// <summary>
        /// orgid
        /// </summary>
	    string OrgID { set; get; }
        /// <summary>
        /// townid
        /// </summary>
	    string TownID { set; get; }
        /// <summary>
        /// id/ban
        /// </summary>
        string IdnBan { set; get; }
        /// <summary>
        /// tax no
        /// </summary>
        string TaxNo { set; get; }
        /// <summary>
        /// tax month
        /// </summary>
        string TaxMonth { set; get; }
        /// <summary>
        /// payment deadline
        /// </summary>
        string PaymentDeadline { set; get; }
        /// <summary>
        /// tax amount
        /// </summary>
        string TaxAmount { set; get; }
        /// <summary>
        /// payment date
        /// </summary>
        string PaymentDate { set; get; }
        /// <summary>
        /// income amount
        /// </summary>
        string IncomeAmount { set; get; }
        /// <summary>
        /// language
        /// </summary>
        string Language { set; get; }
        /// <summary>
        /// Secure Url for tax report
        /// </summary>
        string TaxUrl { set; get; }
        /// <summary>
        /// payed amount
        /// </summary>
        string PayedAmount { get; }
        /// <summary>
        /// payed amount
        /// </summary>
        string TxnAmount { get; }
        /// <summary>
        /// stan
        /// </summary>
        string Stan { get; }
        /// <summary>
        /// last stan
        /// </summary>
        string LastStan { get; }
        /// <summary>
        /// txn no
        /// </summary>
        string TxnNo { get; }
        /// <summary>
        /// 繳稅的rcode(0000)
        /// </summary>
        string Rcode { get; }
        /// <summary>
        /// 財金的rcode對應的中文訊息
        /// </summary>
        string RcodeDesc { get; }
        /// <summary>
        /// 傳回繳稅交易完畢Html，報稅網站可以直接顯示  0000:成功;-1004找不到納稅義務人;-1005:欠稅還沒繳;-999:其他錯誤，請檢查網路是否不通；-2001鎖卡機 -2002 解鎖卡機
        /// </summary>
        string TxnReportHTML { get; }
        /// <summary>
        /// 卡機有多台時,進行繳稅
        /// </summary>
        /// <returns>0:成功（含有驗證是否做過繳稅）;-1:失敗;-3:請刷入正確金額的繳稅卡進行繳稅！-1003 L1 tag設定錯誤;-9001 繳稅進行中!,-9002 繳稅逾時!</returns>
        int PayTax();
        /// <summary>
        /// 卡片鎖定，繳稅進行中;應該可以不用支援跨網頁，只要能在同一個網頁上卡機連呼2個方法【PayTax、LockCard】進行控制,避免按完繳稅按鈕時,提醒使用者,不要碰到卡機
        /// </summary>
        /// <returns>0:成功 ;-1:失敗</returns>
        int LockCard();
        /// <summary>
        /// 解開卡片鎖定，繳稅完成
        /// </summary>
        /// <returns>0:成功 ;-1:失敗</returns>
        int UnLockCard();
        /// <summary>
        /// err code
        /// </summary>
        long MessageCode { get; }
        /// <summary>
        /// err message
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// error message by errCode,errorMessage(errCode)
        /// </summary>
        /// <param name="errCode">long</param>
        /// <returns>string</returns>
        string GetMessage(long errCode);
    }
    #endregion

    #region Interface _IDApi
    /// <summary>
    /// Interface for FCIDTaxControl
    /// </summary>
    [Guid("472AC1EA-32AF-4618-AC9F-BAE8E026C563")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface _IDApi
    {
        /// <summary>
        /// version
        /// </summary>
        string Version { get; }
        /// <summary>
        /// payment type
        /// </summary>
        string PaymentType { set; get; }
        /// <summary>
        /// cityid
        /// </summary>
	    string CityID { set; get; }
        /// <summary>
        /// orgid
        /// </summary>
	    string OrgID { set; get; }
        /// <summary>
        /// townid
        /// </summary>
	    string TownID { set; get; }
        /// <summary>
        /// id/ban
        /// </summary>
        string IdnBan { set; get; }
        /// <summary>
        /// tax no
        /// </summary>
        string TaxNo { set; get; }
        /// <summary>
        /// tax month
        /// </summary>
        string TaxMonth { set; get; }
        /// <summary>
        /// payment deadline
        /// </summary>
        string PaymentDeadline { set; get; }
        /// <summary>
        /// tax amount
        /// </summary>
        string TaxAmount { set; get; }
        /// <summary>
        /// payment date
        /// </summary>
        string PaymentDate { set; get; }
        /// <summary>
        /// income amount
        /// </summary>
        string IncomeAmount { set; get; }
        /// <summary>
        /// language
        /// </summary>
        string Language { set; get; }
        /// <summary>
        /// Secure Url for tax report
        /// </summary>
        string TaxUrl { set; get; }
        /// <summary>
        /// payed amount
        /// </summary>
        string PayedAmount { get; }
        /// <summary>
        /// payed amount
        /// </summary>
        string TxnAmount { get; }
        /// <summary>
        /// stan
        /// </summary>
        string Stan { get; }
        /// <summary>
        /// last stan
        /// </summary>
        string LastStan { get; }
        /// <summary>
        /// txn no
        /// </summary>
        string TxnNo { get; }
        /// <summary>
        /// 繳稅的rcode(0000)
        /// </summary>
        string Rcode { get; }
        /// <summary>
        /// 財金的rcode對應的中文訊息
        /// </summary>
        string RcodeDesc { get; }
        /// <summary>
        /// 傳回繳稅交易完畢Html，報稅網站可以直接顯示，0000:成功;-1004:找不到納稅義務人;-1005:欠稅還沒繳;-999:其他錯誤，請檢查網路是否不通 -2001鎖卡機 -2002 解鎖卡機
        /// </summary>
        string TxnReportHTML { get; }
        /// <summary>
        /// 身份證卡機繳稅
        /// </summary>
        /// <returns>0:成功（含有驗證是否做過繳稅）;-1:失敗;-3:請刷入正確金額的繳稅卡進行繳稅！-1003 L1 tag設定錯誤;-9001 繳稅進行中!,-9002 繳稅逾時!</returns>
        int PayTaxID();
        /// <summary>
        /// err code
        /// </summary>
        long MessageCode { get; }
        /// <summary>
        /// err message
        /// </summary>
        string ErrorMessage { get; }
        /// <summary>
        /// error message by errCode,errorMessage(errCode)
        /// </summary>
        /// <param name="errCode">long</param>
        /// <returns>string</returns>
        string GetMessage(long errCode);
    }
    #endregion


}
