/// <summary>
/// Returns PINUse entries, each with a wsDate, a Departman and a PIN, alongside a WsError.
/// </summary>
public struct PINUseListResp
{
    public WsError Error;
    public PINUse[] PINUseList;
}

public struct PINUse
{
    public wsDate Tarih;
    public string Departman;
    public string PIN;
}
