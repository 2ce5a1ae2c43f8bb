/*
 * Wraps the Apple receipt-verify API: the constructor installs the typed response, SetBodyData
 * stores the receipt under receiptData, and the base class sends it without playerId or zat
 * headers.
 */
using System;

public class SydeRex_AppleValidate : SydeRexBase
{
    public SydeRex_AppleValidate() : base(false, false)
    {
        // 응답 초기화
        m_response = new KGResponse_AppleReceiptValidation();
    }

    protected override string GetAPIName()
    {
        return "purchase/apple/receipt/verify";
    }

    /// <summary>
    /// 응답 객체
    /// </summary>
    public new KGResponse_AppleReceiptValidation GetResponse()
    {
        return m_response as KGResponse_AppleReceiptValidation;
    }

    public bool SetBodyData(string receiptData)
    {
        if (String.IsNullOrEmpty(receiptData)) return false;

        AddBody("receiptData", receiptData);
        return true;
    }
}
