/*
 * Queries the catalogue methods of ZentatorWs over SOAP through Soap.Call and checks the answers
 * against the hotel data: room and board types, agencies, prices, availability, contracts,
 * discounts and revenue codes. Each test builds its parameters as an anonymous object, and Soap
 * turns each property into an element of the same name. The property names must therefore match
 * the method's parameter names exactly. Every call here only reads data, and the checks depend on
 * rows such as the ONLINE agency and the room types DBL, SNG and SUI.
 */
using static Soap;

public class CatalogueTests
{
    /// <summary>
    /// HotelId 0 and 1 each pick their own catalogue. Most catalogue methods take the password as
    /// UserPassword, while GetAgencyList and the revenue methods take UserPass.
    /// </summary>
    static readonly object Login = new { HotelId = 0, UserName = User, UserPassword = Password };

    [Fact]
    public void GetRoomTypesListsEachTypeWithItsPersonOptions()
    {
        var types = Call("GetRoomTypes", Login).Items("RoomTypes");
        var suite = types.Single(t => t.Get("HotelRoomTypeCode") == "SUI");
        // Each room type lists the person counts it can be sold for as plain values: the suite
        // takes 2 to 4 people, the single room only 1.
        Assert.Equal(new[] { "2", "3", "4" }, suite.Items("HotelRoomOptions").Select(o => o.Value));
        Assert.Equal(new[] { "1" }, types.Single(t => t.Get("HotelRoomTypeCode") == "SNG").Items("HotelRoomOptions").Select(o => o.Value));
        Assert.Equal("Suite", suite.Get("HotelRoomTypeName"));
    }

    [Fact]
    public void GetBoardTypesListsTheBoardTypes()
    {
        Assert.Equal(new[] { "BB", "HB", "AI" }, Call("GetBoardTypes", Login).Items("BoardTypes").Select(b => b.Value));
    }

    [Fact]
    public void GetAgencyListAnswersTheAgenciesAsADataSet()
    {
        // GetAgencyList answers a DataSet, so its rows are read with Rows() rather than Items().
        var agencies = Call("GetAgencyList", new { HotelId = 0, UserName = User, UserPass = Password }).Rows();
        Assert.Equal(new[] { "ONLINE", "TUI", "WALKIN" }, agencies.Select(a => a.Get("KODU")));
        Assert.Equal("res@tui.example", agencies[1].Get("EMAIL"));
    }

    [Fact]
    public void AWrongPasswordAnswers01()
    {
        var answer = Call("GetRoomTypes", new { HotelId = 0, UserName = User, UserPassword = "wrong" });
        // A rejected login still answers a normal result with code 01 under Error, not a SOAP
        // fault, and its list stays empty.
        Assert.Equal("01", answer.Get("Error/ErrorCode"));
        Assert.Empty(answer.Items("RoomTypes"));
    }

    [Fact]
    public void HotelIdPicksItsCatalogAndAnUnknownOneFails()
    {
        Assert.Equal(3, Call("GetRoomTypes", new { HotelId = 1, UserName = User, UserPassword = Password }).Items("RoomTypes").Count);
        // An unknown hotel id is a SOAP fault, which Soap.Call turns into an
        // InvalidOperationException carrying the fault string.
        var fault = Assert.Throws<InvalidOperationException>(() => Call("GetRoomTypes", new { HotelId = 2, UserName = User, UserPassword = Password }));
        Assert.Contains("2 Idli Otel için bağlantı tanımlı değil.", fault.Message);
    }

    [Fact]
    public void GetRoomPricesAnswersTheOnlineAgencysContractsPerPerson()
    {
        var prices = Call("GetRoomPrices", Login).Items("RoomPrices");
        // Order() is applied because the order in which room types are answered is not part of the
        // check.
        Assert.Equal(new[] { "1", "2", "3" }, prices.Select(p => p.Get("HotelRoomTypeId")).Order());
        var dbl = prices.Single(p => p.Get("HotelRoomTypeId") == "1");
        // These are the ONLINE agency's per-person prices for the double room;
        // OdaMusaitlikveFiyatOku below builds its stay prices from them.
        Assert.Equal(("100", "150", "30", "40", "50"), (dbl.Get("Price"), dbl.Get("Single"), dbl.Get("Child1Price"), dbl.Get("Child2Price"), dbl.Get("ExtraBedPrice")));
        Assert.Equal("EUR", dbl.Get("PriceUnit"));
        Assert.Equal(new DateOnly(2031, 12, 31), dbl.DateOf("EndDate"));
    }

    [Fact]
    public void GetAvailabilityMergesEqualDaysAndSplitsWhereAReservationStays()
    {
        // Quota is answered as ranges of equal days, and both ends of each range are inclusive.
        // The double room has 10 rooms but one is taken from the 10th to the 12th, so 8 to 15 June
        // splits into 8–9 at 10, 10–12 at 9 and 13–15 at 10.
        var ranges = Call("GetAvailability", new { HotelId = 0, UserName = User, UserPassword = Password, StartDate = WsDate(2030, 6, 8), EndDate = WsDate(2030, 6, 15) })
            .Items("RoomAvaliabilities");
        var dbl = ranges.Where(r => r.Get("HotelRoomTypeId") == "1").Select(r => (r.DateOf("StartDate").Day, r.DateOf("EndDate").Day, r.Get("Quota")));
        Assert.Equal(new[] { (8, 9, "10"), (10, 12, "9"), (13, 15, "10") }, dbl);
        var suite = ranges.Where(r => r.Get("HotelRoomTypeId") == "3").Select(r => (r.DateOf("StartDate").Day, r.DateOf("EndDate").Day, r.Get("Quota")));
        Assert.Equal(new[] { (8, 10, "2"), (11, 11, "1"), (12, 15, "2") }, suite);
    }

    [Fact]
    public void KontratOkuListsOnlyCurrentContractsOfSendingAgencies()
    {
        var contracts = Call("KontratOku", Login).Items("KontratList");
        // Only contracts 4 and 5 qualify, both of agency 2. UYRUKLAR holds the nationalities as
        // one comma-separated string.
        Assert.Equal(new[] { "4", "5" }, contracts.Select(c => c.Get("ID")));
        Assert.All(contracts, c => Assert.Equal("2", c.Get("ACENTAID")));
        Assert.Equal("DE,AT", contracts[0].Get("UYRUKLAR"));
    }

    [Fact]
    public void IndirimOkuListsOnlyTheOnlineAgencysCurrentDiscounts()
    {
        var discounts = Call("IndirimOku", Login).Items("IndirimList");
        Assert.Equal(new[] { "ERKEN", "UZUN" }, discounts.Select(d => d.Get("KODU")));
        Assert.Equal("15", discounts[0].Get("IND"));
    }

    [Fact]
    public void OdaMusaitlikveFiyatOkuPricesEachDayAndRoomTypeForThePeopleStaying()
    {
        object Stay(int adults, int children) => new { HotelId = 0, Bas = WsDate(2030, 6, 10), Bitis = WsDate(2030, 6, 12), Kisi = adults, Cocuk = children, Cocuk2 = 0, UserName = User, UserPassword = Password };
        var couple = Call("OdaMusaitlikveFiyatOku", Stay(2, 0)).Items("MusaitlikFiyatList");
        // The couple gets six rows, one per day and room type, each priced for the people staying.
        Assert.Equal(6, couple.Count);
        var dbl = couple.First(d => d.Get("ODATIPI") == "DBL");
        // For two adults the double room costs twice its per-person Price of 100, so 200.
        Assert.Equal(("200", "9", "EUR", "3"), (dbl.Get("PRICE"), dbl.Get("ROOM"), dbl.Get("DOVIZKODU"), dbl.Get("MAXKISI")));
        // One adult pays the Single rate of 150. One adult with one child pays 150 plus
        // Child1Price 30, so 180.
        Assert.Equal("150", Call("OdaMusaitlikveFiyatOku", Stay(1, 0)).Items("MusaitlikFiyatList").First(d => d.Get("ODATIPI") == "DBL").Get("PRICE"));
        Assert.Equal("180", Call("OdaMusaitlikveFiyatOku", Stay(1, 1)).Items("MusaitlikFiyatList").First(d => d.Get("ODATIPI") == "DBL").Get("PRICE"));
    }

    [Fact]
    public void OdaTipOkuListsRoomTypesWithCountsAndDescriptions()
    {
        var dbl = Call("OdaTipOku", Login).Items("OdaTipList").First();
        Assert.Equal(("DBL", "10", "3", "Sea view"), (dbl.Get("ODATIP"), dbl.Get("SAYISI"), dbl.Get("YATAKSAYISI"), dbl.Get("WEBOZELLIK")));
    }

    [Fact]
    public void RevenueGroupsCarryTheirTaxRateAndDepartmentsSplitIntoRevenueAndPayment()
    {
        var login = new { UserName = User, UserPass = Password };
        var groups = Call("GetListRevenueGroup", login).Items("RevenueGroup");
        // The revenue and department methods take no HotelId. Departments and payment codes come
        // from two methods that both answer Department elements.
        Assert.Equal(new[] { ("12", "20"), ("20", "20"), ("36", "10") }, groups.Select(g => (g.Get("Code"), g.Get("TaxRate"))));
        Assert.Equal(new[] { "07", "10", "11", "56" }, Call("GetListDepartCode", login).Items("Department").Select(d => d.Get("Code")));
        Assert.Equal(new[] { "60", "63" }, Call("GetListPaymentCode", login).Items("Department").Select(d => d.Get("Code")));
    }
}
