/*Request ve Response veri yapıları
 */
public enum GenderType { E, K};
/// <summary>
/// Its default value is OK, the first member, so a response whose State is never set reads as OK.
/// </summary>
public enum StateType { OK, NOK, WAITING}
public enum InterfaceType {PayTV, Santral, Other, Wifi, Wifi2};

public struct wsDate
{
    public int Day;
    public int Month;
    public int Year;
}
public struct wsTime
{
    public int Hour;
    public int Minute;
    public int Second;
}
public struct WsError
{
    public string ErrorCode;
    public string ErrorMessage;
}
