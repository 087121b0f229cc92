/// <summary>
/// Returns a hotel's in-house guests as an array of InHouse records together with a WsError.
/// </summary>
public struct InHouseResp
{
    public int HotelId;
    public WsError Error;
    public InHouse[] InHouseList;
}

public struct InHouse
{
    public int ResKno;
    public string RoomNumber;
    public string GuestName;
    /// <summary>
    /// Unset wsDate fields stay at Day, Month and Year zero, which is not a calendar date.
    /// </summary>
    public wsDate ArrivalDate;
    public wsDate BirthDate;
    public wsDate DepartureDate;
    public string LandCode;
    public string VideoRight;
    public int Adult;
    public int Child;
    public int Baby;
    public string InternalNumber;
    public string PasaportNo;
    public string TCKNo;
    public string GuestFName;
    public string GuestLName;
}
