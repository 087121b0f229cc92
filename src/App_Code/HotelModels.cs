/*Request ve Response veri yapıları
 */

public struct Hotel
{
    /// <summary>
    /// No WsError field, so this struct cannot report a failure itself.
    /// </summary>
    public int HotelId;
    public string HotelName;
}
