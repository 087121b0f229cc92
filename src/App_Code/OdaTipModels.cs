/// <summary>
/// Returns a hotel's OdaTip entries with a WsError, each pairing int SAYISI and YATAKSAYISI with
/// text fields.
/// </summary>
public struct OdaTipResponse
{
    public int HotelId;
    public WsError Error;
    public OdaTip[] OdaTipList;
}

public struct OdaTip
{
    public string ODATIP;
    public int SAYISI;
    public int YATAKSAYISI;
    public string ODATIPADI;
    public string OZELLIKLERI;
    public string WEBOZELLIK;
    public string ODATIPRESIM;
}
