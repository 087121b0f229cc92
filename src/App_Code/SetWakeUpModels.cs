/*Request ve Response için kullanılan SetWakeUp veri yapıları
 */

public struct WakeUpResp
{
    public int HotelId;
    /// <summary>
    /// An unset State reads as OK, the default StateType.
    /// </summary>
    public StateType State;
    public WsError Error;
}
