using System.Data;

/*Request ve Response için kullanılan GuestList veri yapıları
 */

public struct AllResGuest
{
    public WsError Error;
    /// <summary>
    /// DataSet rather than a typed array, so the columns are not fixed here.
    /// </summary>
    public DataSet GuestList;
}
