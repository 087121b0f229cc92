/// <summary>
/// Pairs a WsError with an array of Department code and description entries.
/// </summary>
public struct GetPaymentListResponse
{
    public WsError Error;
    public Department[] Department;
}
