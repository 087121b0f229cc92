/*Request ve Response için kullanılan Department veri yapıları
 */

public struct GetDepartmentListResponse
{
    public WsError Error;
    public Department[] Department;
}

/// <summary>
/// Code and Desc pair, also reused by GetPaymentListResponse for its entries.
/// </summary>
public struct Department
{
    public string Code;
    public string Desc;
}
