/*
 * Checks the point-of-sale, CRM and online card payment methods. The POS and CRM methods answer
 * DataSets read with Rows() and are narrowed by a WhereCond or an updateDate. The CRM methods log
 * in with their own password, crm123, so the ordinary password answers 01. Payment tests go
 * through BankaOdemeAl, which asks the bank server; Pay tells that server beforehand whether to
 * approve. Deposit and StoredCard then read back what the payment left in the database.
 */
using System.Xml.Linq;
using static Soap;

public class PosCrmPaymentTests
{
    static readonly object CrmLogin = new { UserName = User, Password = "crm123" };

    [Fact]
    public void GetListPosItemsListsProductsPerDepartmentNarrowedByItsCondition()
    {
        // WhereCond is applied as a condition on the item rows; an empty one lists every
        // department's products.
        List<XElement> Items(string where) => Call("GetListPOSItems", new { UserName = User, UserPass = Password, WhereCond = where }).Rows();
        Assert.Equal(new[] { ("10", "CAY"), ("10", "KOFTE"), ("11", "CAY"), ("11", "KOLA") }, Items("").Select(i => (i.Get("DEPKODU"), i.Get("KODU"))).Order());
        Assert.Equal(new[] { "CAY", "KOLA" }, Items("DEPKODU='11'").Select(i => i.Get("KODU")).Order());
        // A condition that matches no product answers 02 instead of an empty DataSet.
        Assert.Equal("02", Call("GetListPOSItems", new { UserName = User, UserPass = Password, WhereCond = "DEPKODU='07'" }).Get("Error/ErrorCode"));
    }

    [Fact]
    public void GetListPosItemGroupListsEachGroupOnce()
    {
        var groups = Call("GetListPOSItemGroup", new { UserName = User, UserPass = Password, WhereCond = "" }).Rows();
        Assert.Equal(new[] { ("ICE", "İçecekler"), ("YEM", "Yemekler") }, groups.Select(g => (g.Get("GRUP"), g.Get("URUNGRUP"))).Order());
    }

    [Fact]
    public void GetListPosOpenTableListsTablesWithTheirOpenChecks()
    {
        var tables = Call("GetListPOSOpenTable", new { UserName = User, UserPass = Password, WhereCond = "DEPART='10'" }).Rows();
        // Table M2 has no open check, so its row carries no ANO element and Get answers null.
        Assert.Equal(new[] { ("M1", "A100 G1"), ("M2", null), ("M3", "A102 G1") }, tables.Select(t => (t.Get("MASANO"), t.Get("ANO"))).Order());
    }

    [Fact]
    public void GetCrmGuestListListsGuestsChangedSinceADateForTheCrmUser()
    {
        // Only guests changed since updateDate are answered, here guests 1 and 3.
        var guests = Call("GetCRMGuestList", new { UserName = User, Password = "crm123", updateDate = "2026-12-01" }).Rows();
        Assert.Equal(new[] { "1", "3" }, guests.Select(g => g.Get("MID")).Order());
        Assert.Equal("Alsancak Mah. No 5", guests.Single(g => g.Get("MID") == "1").Get("ADRES"));
        // An unparsable date answers 03.
        Assert.Equal("03", Call("GetCRMGuestList", new { UserName = User, Password = "crm123", updateDate = "not a date" }).Get("Error/ErrorCode"));
        Assert.Equal("01", Call("GetCRMGuestList", new { UserName = User, Password = Password, updateDate = "2026-12-01" }).Get("Error/ErrorCode"));
    }

    [Fact]
    public void GetCrmRezListListsReservationsChangedSinceADate()
    {
        var recent = Call("GetCRMRezList", new { UserName = User, Password = "crm123", updateDate = "2026-12-01" }).Rows();
        Assert.Contains(recent, r => r.Get("KNO") == "1" && r.Get("MID2") == "2" && r.Get("ACENTA") == "ONLINE");
        Assert.DoesNotContain(recent, r => r.Get("KNO") == "6");
        var all = Call("GetCRMRezList", new { UserName = User, Password = "crm123", updateDate = "2025-01-01" }).Rows();
        // Reservation 6 last changed before 1 December, so only the earlier date finds it; an
        // empty date answers 03.
        Assert.Equal("1", all.Single(r => r.Get("KNO") == "6").Get("FreeStay"));
        Assert.Equal("03", Call("GetCRMRezList", new { UserName = User, Password = "crm123", updateDate = "" }).Get("Error/ErrorCode"));
    }

    [Fact]
    public void GetCrmAgencyListListsTheAgencies()
    {
        var agencies = Call("GetCRMAgencyList", new { UserName = User, UserPass = "crm123" }).Rows();
        Assert.Equal(new[] { ("1", "ONLINE", "Online Satış"), ("2", "TUI", "TUI Travel"), ("3", "WALKIN", "Kapıdan Gelen") },
            agencies.Select(a => (a.Get("AgencyId"), a.Get("AgencyCode"), a.Get("AgencyName"))));
    }

    static XElement Pay(string resKno, bool approve, string password = Password)
    {
        // With approve set, Pay first asks the bank server to answer the very next payment
        // Approved. Otherwise the bank declines with code 05.
        if (approve) new HttpClient().PostAsync("http://127.0.0.1:8099/approve-next", new StringContent("")).Result.EnsureSuccessStatusCode();
        return Call("BankaOdemeAl", new { UserName = User, UserPassword = password, CcNo = "4508034508034509", Exp = "12/30", Cv2 = "000", KNo = resKno });
    }

    /// <summary>The card stored for a reservation, as "KARTNO|KARTSONKULLANMA|KARTCVV2", read with psql.</summary>
    static string StoredCard(string resKno)
    {
        // Reads the card straight from PostgreSQL with psql, unaligned and without headers (-A
        // -t), so the output is the single concatenated value. psql must be on the path and able
        // to log in as that user.
        using var psql = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("psql", new[] { "-h", "127.0.0.1", "-U", "zentator",
            "-d", "zentatorv3_2012", "-Atc", "SELECT kartno || '|' || kartsonkullanma || '|' || coalesce(kartcvv2, '') FROM rezkredikarti WHERE kno = " + resKno })
            { RedirectStandardOutput = true });
        // Output is read to the end before WaitForExit, so psql never blocks on a full output
        // pipe.
        var card = psql.StandardOutput.ReadToEnd().Trim();
        psql.WaitForExit();
        return card;
    }

    /// <summary>
    /// ONODEME is the reservation's deposit column; Get answers null when the row carries none.
    /// </summary>
    static string Deposit(string resKno) =>
        Call("getAllRes", new { UserName = User, UserPass = Password, WhereCond = "KNO=" + resKno }).Rows()[0].Get("ONODEME");

    [Fact]
    public void BankaOdemeAlBooksNothingWhenTheBankDeclines()
    {
        var answer = Pay("5", approve: false);
        // A decline is answered as 99, with the bank's return code and message copied into the
        // text.
        Assert.Equal(("99", "Banka Hata, Kod:05 Mesaj:Do not honour"), (answer.Get("ErrorCode"), answer.Get("ErrorMessage")));
        Assert.Equal("01", Pay("5", approve: false, password: "wrong").Get("ErrorCode"));
        // A declined payment writes no deposit.
        Assert.Null(Deposit("5"));
    }

    [Fact]
    public void BankaOdemeAlTakesTheOpenDepositShareOfAnArrivingReservation()
    {
        var answer = Pay("4", approve: true);
        Assert.Equal(("00", "Ödeme Alındı"), (answer.Get("ErrorCode"), answer.Get("ErrorMessage")));
        // 35% of 900 EUR less the 100 EUR paid, at today's rate 36.00, rounded up to tens.
        Assert.Equal("7740", Deposit("4"));
        // Only the last four digits of the card number are kept, masked with stars, and the CVV2
        // is stored empty.
        Assert.Equal("************4509|12/30|", StoredCard("4"));
    }

    [Fact]
    public void BankaOdemeAlPostsAnInHouseGuestsPaymentToTheFolio()
    {
        Assert.Equal("00", Pay("3", approve: true).Get("ErrorCode"));
        var payment = Call("GetBill", new { HotelId = 0, UserName = User, UserPassword = Password, ResKno = 3 }).Items("BillList")
            .Single(l => l.Get("Description").StartsWith("Online Banka Ödeme Prov.No:"));
        // An in-house guest's payment is not taken as a deposit. It is posted as a negative Kredi
        // Kartı line on the folio, in hundredths like other amounts.
        Assert.Equal(("Kredi Kartı", "-263000"), (payment.Get("Depart"), payment.Get("Amount")));
    }
}
