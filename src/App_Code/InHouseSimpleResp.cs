using System.Data;

/*Request ve Response için kullanılan InHouse veri yapıları
 */

public struct InHouseSimpleResp
{
    public WsError Error;
    /// <summary>
    /// DataSet, so the in-house guest columns are not fixed by this type.
    /// </summary>
    public DataSet InHouseList;
}
