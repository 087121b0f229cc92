/*Request ve Response veri yapıları
 */

public struct IndirimResponse
{
    public int HotelId;
    public WsError Error;
    /// <summary>
    /// Stays null unless assigned, because array fields of a struct default to null.
    /// </summary>
    public Indirim[] IndirimList;
}

public struct Indirim
{
    public int AKSIYON2ID;
    public int ACENTAID;
    /// <summary>
    /// Periods are given as wsDate pairs of plain day, month and year ints, and nothing here checks
    /// that the start comes before the end.
    /// </summary>
    public wsDate PERIODBAS;
    public wsDate PERIODSON;
    public int FKODU;
    public wsDate REZALISBAS;
    public wsDate REZALISSON;
    public string KODU;
    public int MANSECILIR;
    public string ODATIPLERI;
    public string ACIKLAMA;
    public string UYRUKLAR;
    public string EKSARTLAR;
    public int AKSIYONTANIMID;
    public int AKSIYONSIRANO;
    public int AKSINDIRIMID;
    public string MINGUN;
    public string MAXGUN;
    public int UYGULAMASEKLI;
    public wsDate UYGBASTARIH;
    public wsDate UYGBITISTARIH;
    public int TEKBASINAUYGULA;
    public string BIRLIKTEUYGULANAMAZ;
    public int KALISAGORE;
    /// <summary>
    /// IND is the only double in this struct; every other numeric field is an int.
    /// </summary>
    public double IND;
    public string GECERLIGIRISGUNLERI;
    public string GECERLIKALISGUNLERI;
    public int AKTIF;
    public int MINGELISSAYISI;
    public string BIRLIKTEUYGULANIR;
}
