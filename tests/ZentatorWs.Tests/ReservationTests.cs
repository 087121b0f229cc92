/*
 * Books reservations through SaveReservation and checks the search methods that front-desk and
 * guest interfaces use to find in-house guests, guests and reservations. Book always sends one DBL
 * bed at price 250 for a TR guest, varying only the hotel, agency, room type, board and dates.
 * Each booking test uses its own month of 2031, so its checks on that month see only its own
 * booking. Reservations and DoubleRooms read results back through getAllResByHotelId and the
 * availability of room type 1. The booking tests and MisafirUpdate write to the shared database;
 * the rest only read.
 */
using System.Xml.Linq;
using static Soap;

public class ReservationTests
{
    static readonly object Login = new { HotelId = 0, UserName = User, UserPassword = Password };

    static XElement Book(int hotelId, string agency, string roomType, string board, DateOnly arrival, DateOnly departure) =>
        Call("SaveReservation", new
        {
            HotelId = hotelId, UserName = User, UserPassword = Password,
            ResReq = new
            {
                Reservation = new
                {
                    AgencyCode = agency, RoomTypeCode = roomType, ArrivalDate = WsDate(arrival.Year, arrival.Month, arrival.Day),
                    DepartureDate = WsDate(departure.Year, departure.Month, departure.Day), BoardType = board, Price = 250, Nation = "TR", BedType = "DBL",
                },
            },
        });

    /// <summary>
    /// WhereCond is applied to the reservation rows of the given hotel; HotelId defaults to 0.
    /// </summary>
    static List<XElement> Reservations(string where, int hotelId = 0) =>
        Call("getAllResByHotelId", new { UserName = User, UserPass = Password, WhereCond = where, HotelId = hotelId }).Rows();

    /// <summary>
    /// Answers the double room's availability ranges as start day, end day and quota. Only day
    /// numbers are kept, so the asked span must stay within one month.
    /// </summary>
    static List<(int, int, string)> DoubleRooms(DateOnly start, DateOnly end) =>
        Call("GetAvailability", new { HotelId = 0, UserName = User, UserPassword = Password, StartDate = WsDate(start.Year, start.Month, start.Day), EndDate = WsDate(end.Year, end.Month, end.Day) })
            .Items("RoomAvaliabilities").Where(r => r.Get("HotelRoomTypeId") == "1")
            .Select(r => (r.DateOf("StartDate").Day, r.DateOf("EndDate").Day, r.Get("Quota"))).ToList();

    [Fact]
    public void SaveReservationBooksANewReservationThatShowsAndTakesARoom()
    {
        // Before the booking, all ten double rooms are free from 1 to 3 March.
        Assert.Equal(new[] { (1, 3, "10") }, DoubleRooms(new(2031, 3, 1), new(2031, 3, 3)));
        var answer = Book(0, "ONLINE", "DBL", "BB", new(2031, 3, 1), new(2031, 3, 3));
        Assert.Equal("00", answer.Get("Error/ErrorCode"));
        // The new reservation number comes back as ResKno and finds exactly one row.
        var booked = Assert.Single(Call("getAllRes", new { UserName = User, UserPass = Password, WhereCond = "KNO=" + answer.Get("ResKno") }).Rows());
        // A new booking gets status R, and the codes sent come back as ODATIPI, PAN and ACENTA.
        Assert.Equal(("R", "DBL", "BB", "ONLINE"), (booked.Get("DURUM"), booked.Get("ODATIPI"), booked.Get("PAN"), booked.Get("ACENTA")));
        // Arrival on the 1st and departure on the 3rd take a room on the 1st and 2nd only. Quota
        // drops to 9 there, while the departure day stays at 10.
        Assert.Equal(new[] { (1, 2, "9"), (3, 3, "10") }, DoubleRooms(new(2031, 3, 1), new(2031, 3, 3)));
    }

    [Fact]
    public void SaveReservationRefusesUnknownRoomTypeAgencyAndBoardType()
    {
        // Each unknown code has its own answer: 02 room type, 03 agency, 04 board type.
        Assert.Equal("02", Book(0, "ONLINE", "XXX", "BB", new(2031, 4, 1), new(2031, 4, 2)).Get("Error/ErrorCode"));
        Assert.Equal("03", Book(0, "NOBODY", "DBL", "BB", new(2031, 4, 1), new(2031, 4, 2)).Get("Error/ErrorCode"));
        Assert.Equal("04", Book(0, "ONLINE", "DBL", "XX", new(2031, 4, 1), new(2031, 4, 2)).Get("Error/ErrorCode"));
        // None of the refused bookings was stored.
        Assert.Empty(Reservations("CITARIHI='2031-04-01'"));
    }

    [Fact]
    public void SaveReservationWithHotelId1BooksInThatHotelsCatalogOnly()
    {
        Assert.Equal("00", Book(1, "TUI", "SNG", "HB", new(2031, 5, 1), new(2031, 5, 4)).Get("Error/ErrorCode"));
        // The hotel 1 booking is found through hotel 1. getAllRes, which takes no HotelId, does
        // not find it and answers 02.
        Assert.Equal("TUI", Assert.Single(Reservations("CITARIHI='2031-05-01'", 1)).Get("ACENTA"));
        Assert.Equal("02", Call("getAllRes", new { UserName = User, UserPass = Password, WhereCond = "CITARIHI='2031-05-01'" }).Get("Error/ErrorCode"));
    }

    /// <summary>
    /// Each interface gets its own list and fields: Wifi adds identity numbers and the room's
    /// extension, and Wifi2 adds the first and last name as separate fields.
    /// </summary>
    static List<XElement> InHouse(string interfaceType) =>
        Call("GetInHouseList", new { HotelId = 0, UserName = User, UserPassword = Password, Interface = interfaceType }).Items("InHouseList");

    [Fact]
    public void GetInHouseListListsWhatEachInterfaceNeeds()
    {
        Assert.Equal(new[] { "1", "2" }, InHouse("Santral").Select(g => g.Get("ResKno")));
        Assert.Equal(new[] { "1", "2" }, InHouse("PayTV").Select(g => g.Get("ResKno")));
        // Other also lists reservation 3, which Santral and PayTV leave out.
        Assert.Equal(new[] { "1", "2", "3" }, InHouse("Other").Select(g => g.Get("ResKno")).Order());
        var wifi = InHouse("Wifi").First(g => g.Get("PasaportNo") == "U1234567");
        Assert.Equal(("12345678901", new DateOnly(1980, 11, 29), "1101"), (wifi.Get("TCKNo"), wifi.DateOf("BirthDate"), wifi.Get("InternalNumber")));
        var wifi2 = InHouse("Wifi2").First(g => g.Get("ResKno") == "2");
        Assert.Equal(("Hans", "Müller"), (wifi2.Get("GuestFName"), wifi2.Get("GuestLName")));
    }

    [Fact]
    public void GetInHouseSimpleListAnswersThePayTvGuestsAsADataSet()
    {
        var guests = Call("GetInHouseSimpleList", Login).Rows();
        Assert.Equal(new[] { ("1", "101", "Ahmet"), ("2", "102", "Hans") }, guests.Select(g => (g.Get("KNO"), g.Get("ODANO"), g.Get("AD"))).Order());
    }

    [Fact]
    public void FindInHouseListFindsAGuestByIdOrPassportNumber()
    {
        // PasaportNo matches either the TCKNo or the passport number of a guest in the room; no
        // match answers 99.
        XElement Find(string number) => Call("FindInHouseList", new { HotelId = 0, UserName = User, UserPassword = Password, RoomNumber = "101", PasaportNo = number });
        Assert.Equal("Ahmet Demir", Assert.Single(Find("12345678901").Items("InHouseList")).Get("GuestName"));
        Assert.Equal("1", Assert.Single(Find("U1234567").Items("InHouseList")).Get("ResKno"));
        Assert.Equal("99", Find("C01X00T47").Get("Error/ErrorCode"));
    }

    [Fact]
    public void FindInHouseListBirthdayFindsAGuestByBirthday()
    {
        // Birthday is sent as a plain yyyy-MM-dd string, not as a wsDate.
        var found = Call("FindInHouseListBirthday", new { HotelId = 0, UserName = User, UserPassword = Password, RoomNumber = "102", Birthday = "1975-07-02" });
        Assert.Equal("Hans Müller", Assert.Single(found.Items("InHouseList")).Get("GuestName"));
    }

    [Fact]
    public void FindInHouseListEmailOrRezNoFindsByEitherAndBoth()
    {
        XElement Find(string email, string rezNo) => Call("FindInHouseListEmailOrRezNo", new { HotelId = 0, UserName = User, UserPassword = Password, RoomNumber = "101", Email = email, RezNo = rezNo });
        Assert.Equal("Ahmet Demir", Assert.Single(Find("ahmet@mail.example", "").Items("InHouseList")).Get("GuestName"));
        // A reservation number matches every guest of that reservation, here two. A pair that
        // finds no guest in room 101 answers 99.
        Assert.Equal(2, Find("", "ONL-1001").Items("InHouseList").Count);
        Assert.Equal("99", Find("elif@mail.example", "TUI-2002").Get("Error/ErrorCode"));
    }

    [Fact]
    public void FindGuestCardNumberFindsTheReservationOfACard()
    {
        var found = Call("FindGuestCardNumber", new { HotelId = 0, UserName = User, UserPassword = Password, GuestCardNumber = "4000400040004005" });
        Assert.Equal(("4", "John Smith"), (Assert.Single(found.Items("InHouseList")).Get("ResKno"), found.Items("InHouseList")[0].Get("GuestName")));
    }

    [Fact]
    public void FindRezGuestByRoomNumberAndCardNumberAnswersADataSetOr02()
    {
        XElement Find(string card) => Call("FindRezGuestByRoomNumberAndCardNumber", new { HotelId = 0, UserName = User, UserPassword = Password, RoomNumber = "101", GuestCardNumber = card });
        // This method takes the full card number and answers a DataSet with the guest's row; a
        // card of no guest in room 101 answers 02.
        Assert.Equal("2", Assert.Single(Find("4000100010001002").Rows()).Get("MID"));
        Assert.Equal("02", Find("4000200020002003").Get("Error/ErrorCode"));
    }

    [Fact]
    public void FindGuestByRoomNumberAndCardNumberMatchesTheCardsLastThreeDigits()
    {
        // Only three digits are sent, and they are matched against the end of the card numbers of
        // the guests in room 102.
        var found = Call("FindGuestByRoomNumberAndCardNumber", new { HotelId = 0, UserName = User, UserPassword = Password, RoomNumber = "102", GuestCardNumber = "003" });
        Assert.Equal("Hans Müller", Assert.Single(found.Items("InHouseList")).Get("GuestName"));
    }

    [Fact]
    public void GetAllGuestNarrowsWithItsConditionInEitherHotel()
    {
        Assert.Equal(new[] { "3" }, Call("getAllGuest", new { UserName = User, UserPass = Password, WhereCond = "UYRUK='DE'" }).Rows().Select(g => g.Get("MID")));
        // An empty condition lists every guest, six here.
        Assert.Equal(6, Call("getAllGuest", new { UserName = User, UserPass = Password, WhereCond = "" }).Rows().Count);
        var other = Call("getAllGuestByHotelId", new { UserName = User, UserPass = Password, WhereCond = "MID=5", HotelId = 1 }).Rows();
        Assert.Equal("John", Assert.Single(other).Get("AD"));
    }

    [Fact]
    public void MisafirUpdateChangesAGuestAndAnswers02ForAnUnknownOne()
    {
        // UpdateStr is a column assignment applied to the guest row. The answer carries ErrorCode
        // directly, not under Error.
        var answer = Call("MisafirUpdate", new { UserName = User, UserPassword = Password, Mid = 6, UpdateStr = "EMAIL='anna@new.example'" });
        Assert.Equal("00", answer.Get("ErrorCode"));
        Assert.Equal("anna@new.example", Call("getAllGuest", new { UserName = User, UserPass = Password, WhereCond = "MID=6" }).Rows()[0].Get("EMAIL"));
        // An unknown Mid answers 02.
        Assert.Equal("02", Call("MisafirUpdate", new { UserName = User, UserPassword = Password, Mid = 99, UpdateStr = "EMAIL=''" }).Get("ErrorCode"));
    }
}
