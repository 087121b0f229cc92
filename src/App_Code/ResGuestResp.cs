using System.Data;

/*Request ve Response için kullanılan RezGuest veri yapıları
 */

public struct RezGuestResp
{
    public WsError Error;
    /// <summary>
    /// Untyped DataSet, so the table layout is not fixed by this struct.
    /// </summary>
    public DataSet RezList;
}
