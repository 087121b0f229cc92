/*
 * Defines the room price request, which carries HotelId with user credentials, and the response,
 * which holds RoomPrice entries and a WsError.
 */
using System;

/*Request ve Response için kullanılan RoomPrice veri yapıları
 */
public struct RoomPriceRequest
{
    public int HotelId;
    public string UserName;
    public string UserPassword;
}
public struct RoomPriceResponse
{
    public int HotelId;
    public WsError Error;
    public RoomPrice[] RoomPrices;
}
public struct RoomPrice
{
    public int HotelRoomTypeId;
    public wsDate StartDate;
    public wsDate EndDate;
    public string PriceUnit;
    public string Type;
    public double Price;
    public double ExtraBedPrice;
    /// <summary>
    /// Each price field sits next to a paired bool flag, such as IsExtraBedMoney after
    /// ExtraBedPrice and IsSingleMoney after Single.
    /// </summary>
    public bool IsExtraBedMoney;
    public double Child1Price;
    public bool IsChild1Money;
    public double Child2Price;
    public bool IsChild2Money;
    public double Single;
    public bool IsSingleMoney;
    public double Qualifier;
    public int PackageQuota;
    public double CommisionRate;
    public bool isFixed;
}
