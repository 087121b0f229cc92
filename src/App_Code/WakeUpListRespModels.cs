/*Request ve Response için kullanılan WakeUp veri yapıları
 */

public struct WakeUpListResp
{
    public int HotelId;
    public WsError Error;
    public WakeUp[] WakeUpList;
}
public struct WakeUp
{
    public int WupId;
    public wsDate Date;
    /// <summary>
    /// Date and Time are separate fields and are 0/0/0 and 0:00:00 when unset.
    /// </summary>
    public wsTime Time;
    public string RoomNumber;
    public string Description;
}
