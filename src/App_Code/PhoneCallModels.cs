/*Request ve Response için kullanılan PhoneCall veri yapıları
 */

public struct PhoneCall
{
    public wsDate Date;
    public wsTime Time;
    public string InternalNumber;
    public string CallNumber;
    public int Trunk;
    public string Duration;
    /// <summary>
    /// A float Price holds about seven significant digits, while Duration stays text.
    /// </summary>
    public float Price;
    public string Note;
}
public struct SavePhoneCallResp
{
    public int HotelId;
    public StateType State;
    public WsError Error;
}
