/*Request ve Response için kullanılan Transaction veri yapıları
 */

public struct Transaction
{
    public int FolyoNo;
    public string DeptKodu;
    public string GelirGrupKodu;
    public string EvrakNo;
    public string Note;
    public string KisiNo;
    /// <summary>
    /// Tarih and Saat split the date and time into separate wsDate and wsTime structs of plain
    /// ints.
    /// </summary>
    public wsDate Tarih;
    public wsTime Saat;
    /// <summary>
    /// TLTutar and DovizTutar are float, so these values keep only about seven significant digits.
    /// </summary>
    public float TLTutar;
    public float DovizTutar;
    public string DovizKodu;
    public int StokId;
    public int StokAdet;
}
public struct SaveTransResp
{
    public int HotelId;
    public StateType State;
    public WsError Error;
}
