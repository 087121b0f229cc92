/*Request ve Response için kullanılan RoomType veri yapıları
 */

public struct RoomTypeResponse
{
    public int HotelId;
    public int HotelConceptId;
    public WsError Error;
    public RoomType[] RoomTypes;
}
public struct RoomType
{
    public int HotelRoomTypeId;
    public string HotelRoomTypeCode;
    public string HotelRoomTypeName;
    /// <summary>
    /// Options are bare ints, and the array is null when unassigned.
    /// </summary>
    public int[] HotelRoomOptions;
}
