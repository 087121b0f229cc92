/*
 * Drives the methods the hotel's in-room and billing interfaces call: per-interface in-house
 * lists, check-in and check-out marks, wake-up calls, call routing, folio postings, phone charges,
 * card sales and guest PINs. Most of these calls write to the shared database, and tests run one
 * at a time because Soap disables parallelization. Some tests put the state back, as CheckIn
 * followed by CheckOut does; others assert only on lines they add themselves. InHouse, Mark, Bill
 * and Post wrap the SOAP calls with the fixed login and HotelId 0.
 */
using System.Xml.Linq;
using static Soap;

public class InterfaceTests
{
    static List<string> InHouse(string interfaceType) =>
        Call("GetInHouseList", new { HotelId = 0, UserName = User, UserPassword = Password, Interface = interfaceType }).Items("InHouseList").Select(g => g.Get("ResKno")).ToList();

    /// <summary>
    /// CheckIn and CheckOut take the same parameters. The interface name decides whose list the
    /// reservation leaves or rejoins.
    /// </summary>
    static XElement Mark(string method, string interfaceType, int resKno) =>
        Call(method, new { HotelId = 0, UserName = User, UserPassword = Password, Interface = interfaceType, ResKno = resKno });

    [Fact]
    public void CheckInTakesAReservationOffItsInterfacesListAndCheckOutPutsItBack()
    {
        Assert.Equal("00", Mark("CheckIn", "PayTV", 1).Get("Error/ErrorCode"));
        // Checking reservation 1 in on PayTV takes it off the PayTV list only; Santral still lists
        // it.
        Assert.Equal(new[] { "2" }, InHouse("PayTV"));
        Assert.Equal(new[] { "1", "2" }, InHouse("Santral"));
        // CheckOut answers a State of OK rather than an error code.
        Assert.Equal("OK", Mark("CheckOut", "PayTV", 1).Get("State"));
        Assert.Equal(new[] { "1", "2" }, InHouse("PayTV"));
        Mark("CheckIn", "Santral", 2);
        Assert.Equal(new[] { "1" }, InHouse("Santral"));
        Mark("CheckOut", "Santral", 2);
        Assert.Equal(new[] { "1", "2" }, InHouse("Santral"));
        // Reservation 4 is not in-house, so CheckIn answers 02.
        Assert.Equal("02", Mark("CheckIn", "PayTV", 4).Get("Error/ErrorCode"));
    }

    [Fact]
    public void WakeUpTakesACallOffTheWakeUpList()
    {
        var login = new { HotelId = 0, UserName = User, UserPassword = Password };
        var calls = Call("GetWakeUpList", login).Items("WakeUpList");
        Assert.Equal(new[] { "1", "2" }, calls.Select(c => c.Get("WupId")));
        // Time comes back as separate Hour and Minute elements, so a 7 o'clock call reads as 7 and
        // 0.
        Assert.Equal(("101", "7", "0"), (calls[0].Get("RoomNumber"), calls[0].Get("Time/Hour"), calls[0].Get("Time/Minute")));
        // WakeUp marks call 2 done, which takes it off the list; an unknown id such as 9 answers
        // 02.
        Assert.Equal("00", Call("WakeUp", new { HotelId = 0, UserName = User, UserPassword = Password, WupId = 2 }).Get("Error/ErrorCode"));
        Assert.Equal(new[] { "1" }, Call("GetWakeUpList", login).Items("WakeUpList").Select(c => c.Get("WupId")));
        Assert.Equal("02", Call("WakeUp", new { HotelId = 0, UserName = User, UserPassword = Password, WupId = 9 }).Get("Error/ErrorCode"));
    }

    [Fact]
    public void GetInternalNumberRoutesACallerToWhoeverBookedTheirLatestReservation()
    {
        string Route(string phone) => Call("GetInternalNumber", new { HotelId = 0, UserName = User, UserPassword = Password, PhoneNumber = phone }).Value;
        // The same caller, written with or without its leading digits, routes to extension 2002. A
        // number with no reservation routes to an empty string.
        Assert.Equal(new[] { "2002", "2002", "2002" }, new[] { "905321112233", "05321112233", "5321112233" }.Select(Route));
        Assert.Equal("2001", Route("7700900123"));
        Assert.Equal("", Route("5559998877"));
        // A bad login answers the error text as the result's value, not as an error code.
        Assert.Equal("* Kullanıcı Adı ya da Şifre geçersiz!", Call("GetInternalNumber", new { HotelId = 0, UserName = User, UserPassword = "wrong", PhoneNumber = "905321112233" }).Value);
    }

    /// <summary>
    /// Amount and Balance on a bill are whole numbers in hundredths, so 25.5 TL shows as 2550.
    /// </summary>
    static List<XElement> Bill(int resKno) => Call("GetBill", new { HotelId = 0, UserName = User, UserPassword = Password, ResKno = resKno }).Items("BillList");

    /// <summary>
    /// TLTutar is sent as 0 and the amount goes in DovizTutar with its currency code, so the
    /// service works out the TL amount itself.
    /// </summary>
    static XElement Post(int folio, string department, string revenueGroup, string currency, float amount, string note) =>
        Call("SaveTransaction", new
        {
            HotelId = 0, UserName = User, UserPassword = Password,
            Trans = new
            {
                FolyoNo = folio, DeptKodu = department, GelirGrupKodu = revenueGroup, EvrakNo = "T1", Note = note, KisiNo = "1",
                Tarih = WsDate(2026, 12, 10), Saat = new { Hour = 14, Minute = 5, Second = 0 }, TLTutar = 0, DovizTutar = amount, DovizKodu = currency, StokId = 0, StokAdet = 0,
            },
        });

    [Fact]
    public void SaveTransactionPostsToTheFolioConvertingForeignCurrencyAtTheCheckInDaysRate()
    {
        // Balance is read before posting, so the check below holds whatever folio 1 already
        // carries.
        var before = int.Parse(Bill(1)[0].Get("Balance"));
        Assert.Equal("00", Post(1, "11", "20", "TL", 25.5f, "Minibar").Get("Error/ErrorCode"));
        Assert.Equal("00", Post(1, "10", "36", "EUR", 10, "Room service").Get("Error/ErrorCode"));
        var bill = Bill(1);
        Assert.Equal(("Bar", "2550"), (bill.Single(l => l.Get("Description") == "Minibar").Get("Depart"), bill.Single(l => l.Get("Description") == "Minibar").Get("Amount")));
        // 10 EUR is booked as 35000, that is 350.00 TL, at the rate of the reservation's check-in
        // day.
        Assert.Equal("35000", bill.Single(l => l.Get("Description") == "Room service").Get("Amount"));
        // Every bill line shows the same Balance, the folio total after both postings.
        Assert.All(bill, l => Assert.Equal((before + 2550 + 35000).ToString(), l.Get("Balance")));
        // The codes show which part was unknown: 02 the folio, 03 the department, 04 the revenue
        // group.
        Assert.Equal("02", Post(4, "11", "20", "TL", 1, "x").Get("Error/ErrorCode"));
        Assert.Equal("03", Post(1, "99", "20", "TL", 1, "x").Get("Error/ErrorCode"));
        Assert.Equal("04", Post(1, "11", "99", "TL", 1, "x").Get("Error/ErrorCode"));
    }

    [Fact]
    public void SavePhoneCallChargesOutsideCallsFromARoomByTariffOrTheDefaultPrice()
    {
        XElement Phone(string number, string duration) => Call("SavePhoneCall", new
        {
            HotelId = 0, UserName = User, UserPassword = Password,
            Call = new { Date = WsDate(2026, 12, 10), Time = new { Hour = 15, Minute = 0, Second = 0 }, InternalNumber = "1102", CallNumber = number, Trunk = 1, Duration = duration, Price = 0, Note = "" },
        });
        Assert.Equal("00", Phone("00491711234567", "00:02:30").Get("Error/ErrorCode"));
        Phone("02125556677", "00:04:00");
        // A call to another extension, 1101, stays inside the hotel and is not charged, which is
        // why only two Telefon lines appear.
        Phone("1101", "00:04:00");
        var calls = Bill(2).Where(l => l.Get("Depart") == "Telefon").ToDictionary(l => l.Get("Description"), l => l.Get("Amount"));
        // Lines are described as extension-->number/duration. The 2:30 call abroad costs 625 and
        // the 4:00 call costs 500, so the price depends on the number called and not on duration
        // alone.
        Assert.Equal("625", calls["1102-->00491711234567/00:02:30"]);
        Assert.Equal("500", calls["1102-->02125556677/00:04:00"]);
        Assert.Equal(2, calls.Count);
    }

    [Fact]
    public void SaveTransactionByCardNumberPostsTheSaleToTheCardHoldersFolio()
    {
        string Sell(string card) => Call("SaveTransactionByCardNumber", new { HotelId = 0, UserName = User, UserPassword = Password, CardNumber = card, ProductCode = "KOLA", Price = 40, Quantity = 2 }).Value;
        // Two KOLA at 40 post 80, shown as 4000, under Mobil Uygulama on the card holder's folio,
        // reservation 3.
        Assert.Equal("OK", Sell("4000300030003004"));
        Assert.Equal(("Mobil Uygulama", "4000"), Bill(3).Select(l => (l.Get("Depart"), l.Get("Amount"))).Single(l => l.Item1 == "Mobil Uygulama"));
        Assert.Equal("* Kart Numarası Tanımsız.", Sell("999"));
    }

    [Fact]
    public void GuestPinIsFoundWrittenAndItsUseListed()
    {
        // The guest is matched by room and the last digits of their card. Digits 003 match no
        // guest of room 101, so that call answers 02.
        var guest = Call("FindGuestByRoomNumberAndCardNumberPIN", new { HotelId = 0, UserName = User, UserPassword = Password, RoomNumber = "101", GuestCardNumber = "002" });
        Assert.Equal(("1", "2", "Elif"), (guest.Get("KNO"), guest.Get("MID"), guest.Get("Ad")));
        Assert.Equal("02", Call("FindGuestByRoomNumberAndCardNumberPIN", new { HotelId = 0, UserName = User, UserPassword = Password, RoomNumber = "101", GuestCardNumber = "003" }).Get("Error/ErrorCode"));

        string Write(int mid) => Call("WriteGuestPIN", new { HotelId = 0, UserName = User, UserPassword = Password, KNO = 1, MID = mid, PIN = "5678" }).Value;
        Assert.Equal("OK", Write(2));
        // The written PIN is read back through the full card number, which finds guest 2 of room
        // 101.
        Assert.Equal("5678", Call("FindRezGuestByRoomNumberAndCardNumber", new { HotelId = 0, UserName = User, UserPassword = Password, RoomNumber = "101", GuestCardNumber = "4000100010001002" }).Rows()[0].Get("MPIN"));
        Assert.Equal("* KNO ve MID Bilgisi Yanlış", Write(3));

        var uses = Call("GetGuestPINUseList", new { HotelId = 0, UserName = User, UserPassword = Password, KNO = 1, MID = 1 }).Items("PINUseList");
        // The use list of guest 1 names each department where the PIN was used, in the order
        // answered.
        Assert.Equal(new[] { ("Restoran", "1234"), ("Bar", "1234") }, uses.Select(u => (u.Get("Departman"), u.Get("PIN"))));
    }
}
