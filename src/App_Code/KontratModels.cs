/// <summary>
/// Returns a hotel's Kontrat records with a WsError; each record holds wsDate ranges and SNG, DBL,
/// TRP and QUAD double values.
/// </summary>
public struct KontratResponse
{
    public int HotelId;
    public WsError Error;
    public Kontrat[] KontratList;
}

public struct Kontrat
{
    public int ID;
    public int ACENTAID;
    public string ODATIPI;
    public string KONTRATADI;
    public wsDate BAS;
    public wsDate BITIS;
    public double SNG;
    public double DBL;
    public double TRP;
    public double QUAD;
    public wsDate KTARIHBAS;
    public wsDate KTARIHSON;
    public string ODATIPLERI;
    public string UYRUKLAR;
}
