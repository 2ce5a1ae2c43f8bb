/*
 * Wraps the Google product-purchase lookup: SetBodyData puts productId and purchaseToken into the
 * JSON body, the constructor installs the typed response, and no playerId or zat header is sent.
 */
using System;

public class SydeRex_GoogleValidate : SydeRexBase
{
    public SydeRex_GoogleValidate() : base(false, false)
    {
        // 응답 초기화
        m_response = new KGResponse_GoogleReceiptValidation();
    }

    protected override string GetAPIName()
    {
        return "purchase/google/product/get";
    }

    /// <summary>
    /// 응답 객체
    /// </summary>
    public new KGResponse_GoogleReceiptValidation GetResponse()
    {
        return m_response as KGResponse_GoogleReceiptValidation;
    }

    public bool SetBodyData(string productId, string purchaseToken)
    {
        // Both values are required; if either is empty nothing is added to the body.
        if (String.IsNullOrEmpty(productId) || String.IsNullOrEmpty(purchaseToken))
            return false;

        AddBody("productId", productId);
        AddBody("purchaseToken", purchaseToken);
        return true;
    }
}
