/*Request ve Response veri yapıları
 */

public struct InHousePINResp
{
    public WsError Error;
    public int KNO;
    public int MID;
    public string KartNo;
    public string Ad;
    public string Soyad;
    /// <summary>
    /// Check-in and check-out dates, each 0/0/0 when left unset.
    /// </summary>
    public wsDate CiTarihi;
    public wsDate CoutTarihi;
}
