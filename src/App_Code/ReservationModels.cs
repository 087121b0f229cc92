/*Request ve Response için kullanılan Reservation veri yapıları
 */
public struct ReservationRequest
{
    public int HotelId;
    /// <summary>
    /// The booking itself travels in Reservation, while contact details go separately in
    /// ResContact.
    /// </summary>
    public Reservation Reservation;
    public ResContact ResContact;
}
public struct ReservationResp
{
    public int HotelId;
    public WsError Error;
    public int ResKno;
}
public struct Reservation
{
    public string AgencyCode;
    public string RoomTypeCode;
    public wsDate ArrivalDate;
    public wsDate DepartureDate;
    /// <summary>
    /// An array of ResGuest that stays null unless assigned; each guest has its own Nation beside
    /// the reservation-level Nation.
    /// </summary>
    public ResGuest[] Guests;
    public string VoucherNo;
    public string BoardType;
    public string Note;
    public double Price;
    public string Nation;
    public string BedType;
}

public struct ResGuest
{
    public string Name;
    public string Surname;
    public string Nation;
    /// <summary>
    /// Defaults to E, the first GenderType member, when it is not set.
    /// </summary>
    public GenderType Gender;
    public string IdentifierID;
    public string PassportNo;
    public int Age;
}
