/*
 * Returns all reservations as a DataSet in ResList alongside a WsError.
 */
using System.Data;

public struct AllResResp
{
    public WsError Error;
    public DataSet ResList;
}
