/*Request ve Response için kullanılan CheckIn veri yapıları
 */

public struct CheckInResp
{
    public int HotelId;
    /// <summary>
    /// StateType defaults to OK, so an unset State reads as success.
    /// </summary>
    public StateType State;
    public WsError Error;
}
