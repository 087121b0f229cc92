/*Request ve Response veri yapıları
 */

public struct GetRevenueGroupListResponse
{
    public WsError Error;
    public RevenueGroup[] RevenueGroup;
}

public struct RevenueGroup
{
    public string Code;
    public string Desc;
    /// <summary>
    /// TaxRate is a string, so it must be parsed before any arithmetic.
    /// </summary>
    public string TaxRate;
}
