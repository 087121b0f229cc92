using System.Data;

/*Request ve Response için kullanılan POS veri yapıları
 */

public struct POSItemResp
{
    /// <summary>
    /// Items and open tables both come back as untyped DataSets.
    /// </summary>
    public WsError Error;
    public DataSet tItems;
}

public struct POSOpenTable
{
    public WsError Error;
    public DataSet tTables;
}
