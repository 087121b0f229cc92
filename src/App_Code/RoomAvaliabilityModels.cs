/*Request ve Response için kullanılan RoomAvaliability veri yapıları
 */

public struct RoomAvaliabilityResponse
{
    public int HotelId;
    public WsError Error;
    public RoomAvaliability[] RoomAvaliabilities;
}

public struct RoomAvaliability
{
    public int HotelRoomTypeId;
    public wsDate StartDate;
    public wsDate EndDate;
    public int Quota;
}
