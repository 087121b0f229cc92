/*Request ve Response için kullanılan Bill veri yapıları
 */

public struct Bill
{
    public wsDate Date;
    public string Depart;
    /// <summary>
    /// Amount and Balance are int, so fractional amounts cannot be held.
    /// </summary>
    public int Amount;
    public int Balance;
    public string Description;
}
public struct BillResp
{
    public int HotelId;
    public WsError Error;
    public Bill[] BillList;
}
