/// <summary>
/// Returns a hotel's MusaitlikFiyat rows, each dated by a wsDate TARIH, together with a WsError.
/// </summary>
public struct MusaitlikFiyatResponse
{
    public int HotelId;
    public WsError Error;
    public MusaitlikFiyat[] MusaitlikFiyatList;
}


public struct MusaitlikFiyat
{
    public wsDate TARIH;
    public string ODATIPI;
    public int ROOM;
    public double PRICE;
    public string DOVIZKODU;
    public int MAXKISI;
}
