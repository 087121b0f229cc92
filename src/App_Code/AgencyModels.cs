using System.Data;

/*Request ve Response için kullanılan Agency veri yapıları
 */


public struct AgencyListResponse
{
    /// <summary>
    /// Plain DataSet, so its table and column layout is not fixed by this type.
    /// </summary>
    public WsError Error;
    public DataSet AgencyList;
}
