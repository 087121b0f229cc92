/*Request ve Response için kullanılan CheckOut veri yapıları
 */

public struct CheckOutResp
{
    public int HotelId;
    /// <summary>
    /// An unset State is OK, the first StateType member, not NOK.
    /// </summary>
    public StateType State;
    public WsError Error;
}
