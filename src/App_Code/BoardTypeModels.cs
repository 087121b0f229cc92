/*Request ve Response için kullanılan BoardType veri yapıları
 */

public struct BoardTypeResponse
{
    public int HotelId;
    public int HotelConceptId;
    public WsError Error;
    /// <summary>
    /// Null when unassigned, like every array field of a struct.
    /// </summary>
    public string[] BoardTypes;
}
