/*
 * Serves a hotel database through ASMX web methods. Each method picks a per-hotel connection
 * string, checks the caller against the USER table, runs SQL on the shared conn field and maps the
 * rows into responses that carry a WsError code: "00" for success, "01" for bad credentials, "99"
 * for an empty list or a caught exception. Every web method except Ping opens conn through
 * DBOpenByHotelId first, directly or through the overload it delegates to. GetInHouseList lists
 * guests missing from SANTRALCIN or PAYTVCIN; CheckIn fills those tables and CheckOut empties
 * them. Folio charges go through SaveTransaction, which SavePhoneCall and
 * SaveTransactionByCardNumber reuse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using System.Net;
using System.Xml.Linq;


[WebService(Namespace = "http://www.velmeria.example/ZentatorWs/")]
[WebServiceBinding(ConformsTo = WsiProfiles.None)]
[System.Web.Script.Services.ScriptService]
public class ZentatorWs : System.Web.Services.WebService
{
    /// <summary>
    /// Set by UserControl from the USERID column of the matching user row; it keeps its previous
    /// value when the credentials do not match.
    /// </summary>
    private int UserID;

    public double Sql2DoubleNull(object o)
    {
        try {
            return Convert.ToDouble(o);
        }
        catch { return 0; }
    }
    /// <summary>
    /// Date version of the same pattern: a value that Convert.ToDateTime accepts is split into day,
    /// month and year by Sql2WsDate, while DBNull or unconvertible input yields a freshly
    /// constructed wsDate instead of an exception.
    /// </summary>
    public wsDate Sql2WsDateNull(object o)
    {
        try
        {
            return Sql2WsDate(Convert.ToDateTime(o));
        }
        catch { return new wsDate(); }
    }
    /// <summary>
    /// Integer version: DBNull, unparseable text or a value outside the int range all yield 0, so a
    /// 0 returned here cannot be told apart from a stored 0.
    /// </summary>
    public int Sql2IntNull(object o)
    {
        try
        {
            return Convert.ToInt32(o);
        }
        catch { return 0; }
    }


    public ZentatorWs()
    {
    }


    /// <summary>
    /// One connection object per service instance. Every web method that touches the database
    /// replaces this starting connection string through DBOpenByHotelId before opening, and every
    /// helper that runs SQL uses this same object.
    /// </summary>
    SqlConnection conn = new SqlConnection("Password=<password>;Persist Security Info=True;User ID=SA;Initial Catalog=ZENTATORv3_2012;Data Source=SUNUCU"); //Veritabanı bağlantı nesnesi oluşturuluyor

    /// <summary>
    /// Closes conn if needed, puts in the web.config connection string named "strCon" plus the
    /// hotel id, clears the pools and opens. A missing entry throws before anything is opened, and
    /// that exception leaves every web method, since none of them catch around this call.
    /// </summary>
    public void DBOpenByHotelId(int HotelId)
    {
        //Bu fonksiyon ile tanımlanan her bir otelin ID si ile ilişkilendirilmiş bağlantıları düzeltilebilir. 
        //OTELID 0 ise   "strCon" Bağlantısı ile direk açıyor... 
        //Eğer başka bir ID ise Hotel ID ile oluşturulmuş olan connectionstring aranıyor. 
        //Örnek Other id ile aranacak olan bağlantı string   "strCon01" 
        string Hotel_ID;
        if (HotelId == 0)
        {
            Hotel_ID = "";
        }
        else
        {
            Hotel_ID = HotelId.ToString();
        }
        // SqlConnection only allows ConnectionString to change while closed, so a connection left
        // open earlier in the same request is closed first.
        if (conn.State == ConnectionState.Open)
        {
            conn.Close();
        }
        // Hotel 12 looks up "strCon12" and hotel 0 looks up plain "strCon"; the number is appended
        // as ToString prints it, with no padding.
        if (System.Web.Configuration.WebConfigurationManager.ConnectionStrings["strCon" + Hotel_ID] != null)
        {
            conn.ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["strCon" + Hotel_ID].ConnectionString;
        }
        else
        {
            throw new Exception(Hotel_ID + " Idli Otel için bağlantı tanımlı değil.");
        }
        // ClearPool discards pooled connections for this connection string and ClearAllPools does
        // the same for every string in the process. The Open below therefore starts a new physical
        // connection, and connections that other requests have checked out are discarded when
        // those requests return them.
        SqlConnection.ClearPool(conn);
        SqlConnection.ClearAllPools();
        conn.Open();
    }
    public bool UserControl(string UserName, string UserPass)
    {
        if (UserName == "")
        {
            return false;
        }
        else
        {
            SqlCommand cmd = ParamCommand("SELECT KODU,ADI,USERID FROM [USER] WHERE KODU=@P0 AND SIFRESI=@P1", UserName, UserPass);
            SqlDataReader dr = cmd.ExecuteReader();
            bool sonuc = dr.Read();
            if (sonuc == true)
            {
                UserID = int.Parse(dr["USERID"].ToString());
            }
            dr.Close();
            return sonuc;
        }
    }
    public bool PINControl(string PIN)
    {
        if (PIN == "")
        {
            return false;
        }
        else
        {
            SqlCommand cmd = ParamCommand("SELECT REZKISI.* FROM RES,REZKISI WHERE RES.KNO=REZKISI.KNO AND RES.DURUM IN('R','I') AND ISNULL(REZKISI.MPIN,'')=@P0", PIN);
            SqlDataReader dr = cmd.ExecuteReader();
            bool sonuc = dr.Read();
            dr.Close();
            return sonuc;
        }
    }
    /// <summary>
    /// Appends one line to a text file at a fixed path on the server's C drive, opening and closing
    /// the file on every call so nothing stays locked between calls.
    /// </summary>
    public void LogaEkle(string str)
    {
        StreamWriter sw = File.AppendText("c:\\WsLog.txt");
        sw.WriteLine(str);
        sw.Close();
    }
    /// <summary>
    /// Opens the shared conn when it is not already open. The Cnn argument is not read; both the
    /// state check and Open act on the field.
    /// </summary>
    public void CheckConn(SqlConnection Cnn)
    {
        if (conn.State != ConnectionState.Open)
        { conn.Open(); }
    }
    /// <summary>
    /// Reads one CONFIG value keyed by program, section and key name. When no row exists, the
    /// default is inserted and returned. The first read therefore creates the setting, and later
    /// reads return whatever the row holds, even after the default in the calling code changes.
    /// </summary>
    public string ReadExeIni(string ProgName, string SectionStr, string KeyName, string DefValue)
    {
        SqlCommand cmd = ParamCommand("SELECT * FROM [CONFIG] WHERE PROGNAME=@P0 AND SECTIONSTR=@P1  AND KEYNAME=@P2", ProgName, SectionStr, KeyName);
        SqlDataReader dr = cmd.ExecuteReader();
        bool sonuc = dr.Read();
        if (sonuc)
        {
            string Deger = dr["VALUESTR"].ToString();
            dr.Close();
            return Deger;
        }
        else
        {
            // The reader is closed in both branches before anything else runs on conn, because a
            // SqlConnection holds one open reader at a time unless multiple active result sets are
            // enabled; the insert below depends on that.
            dr.Close();
            SqlCommand cmd2 = ParamCommand("INSERT INTO CONFIG (PROGNAME,SECTIONSTR,KEYNAME,VALUESTR) VALUES(@P0,@P1,@P2,@P3)", ProgName, SectionStr, KeyName, DefValue);
            cmd2.ExecuteNonQuery();
            return DefValue;
        }
    }
    /// <summary>
    /// Hands out the next number of a per-table counter in SAYACLAR. With SIRANO 5 stored, it
    /// returns 5 and leaves 6. With no row for the table, it returns 1 and inserts 2, so the first
    /// two calls give 1 and 2. The read and the increment are separate statements with no
    /// transaction around them.
    /// </summary>
    public int SayacOku(string TableName)
    {
        SqlCommand cmd = ParamCommand("SELECT SIRANO FROM SAYACLAR WHERE TABLENAME=@P0", TableName);
        SqlDataReader dr = cmd.ExecuteReader();
        int SayacDegeri = 1;
        if (dr.Read())
        {
            SayacDegeri = int.Parse(dr["SIRANO"].ToString());
            dr.Close();
            SqlCommand cmd2 = ParamCommand("UPDATE SAYACLAR SET SIRANO=SIRANO+1 WHERE TABLENAME=@P0", TableName);
            cmd2.ExecuteNonQuery();
        }
        else
        {
            dr.Close();
            SqlCommand cmd2 = ParamCommand("INSERT INTO SAYACLAR (SIRANO,TABLENAME) VALUES(2,@P0)", TableName);
            cmd2.ExecuteNonQuery();
        }
        return SayacDegeri;
    }
    /// <summary>
    /// True when at least one DEPART row has this code; an empty code returns false without a
    /// query. COUNT(*) always returns exactly one row, so the Read result is not checked, and SQL
    /// Server returns COUNT as int, which the unboxing cast needs.
    /// </summary>
    public bool DepartControl(string DeptKodu)
    {
        if (DeptKodu == "")
        {
            return false;
        }
        else
        {
            SqlCommand cmd = ParamCommand("SELECT COUNT(*) AS SAYI FROM DEPART WHERE KODU=@P0", DeptKodu);
            SqlDataReader dr = cmd.ExecuteReader();
            dr.Read();
            bool sonuc = (int)dr["SAYI"] > 0;
            dr.Close();
            return sonuc;
        }
    }
    /// <summary>
    /// The same existence test against GELIRGRUP; SaveTransaction uses it to validate the revenue
    /// group code before inserting a folio line.
    /// </summary>
    public bool GGControl(string GGKodu)
    {
        if (GGKodu == "")
            return false;
        else
        {
            SqlCommand cmd = ParamCommand("SELECT COUNT(*) AS SAYI FROM GELIRGRUP WHERE KODU=@P0", GGKodu);
            SqlDataReader dr = cmd.ExecuteReader();
            dr.Read();
            bool sonuc = (int)dr["SAYI"] > 0;
            dr.Close();
            return sonuc;
        }
    }
    /// <summary>
    /// Builds the month.day.year text that SaveTransaction and SavePhoneCall place inside quotes in
    /// their INSERT statements. Month 3 and day 7 give "3.7." followed by the year, with no zero
    /// padding, so the server's date settings decide how the string is read.
    /// </summary>
    public string SqlDateStr(wsDate Tarih)
    {
        return Tarih.Month + "." + Tarih.Day + "." + Tarih.Year;
    }
    /// <summary>
    /// Returns a time-of-day string for the SAAT columns, prefixed with a fixed base day; hour 9,
    /// minute 5 and second 0 end in "9:5:0", with no zero padding.
    /// </summary>
    public string SqlTimeStr(wsTime Saat)
    {
        return "1900-01-01 " + Saat.Hour + ":" + Saat.Minute + ":" + Saat.Second;
    }
    /// <summary>
    /// Formats a float for direct use in SQL text. Under a culture with a comma decimal mark, 12.5
    /// prints as "12,5" and becomes "12.5". The default float format adds no group separators, so
    /// the replace only ever touches the decimal mark.
    /// </summary>
    public string SqlFloatStr(float Flt)
    {
        return Flt.ToString().Replace(',', '.');
    }
    /// <summary>
    /// Keeps only day, month and year of a DateTime; Sql2WsTime below keeps hour, minute and
    /// second, and neither keeps milliseconds.
    /// </summary>
    public wsDate Sql2WsDate(DateTime Date)
    {
        wsDate result = new wsDate();
        result.Day = Date.Day;
        result.Month = Date.Month;
        result.Year = Date.Year;
        return result;
    }
    public wsTime Sql2WsTime(DateTime Date)
    {
        wsTime result = new wsTime();
        result.Hour = Date.Hour;
        result.Minute = Date.Minute;
        result.Second = Date.Second;
        return result;
    }
    /// <summary>
    /// Runs a statement without parameters, first opening conn if it is closed.
    /// </summary>
    public void qRun(string SqlStr)
    {
        CheckConn(conn);
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        cmd.ExecuteNonQuery();
    }

    public void qRun(string SqlStr, params object[] Values)
    {
        CheckConn(conn);
        SqlCommand cmd = ParamCommand(SqlStr, Values);
        cmd.ExecuteNonQuery();
    }

    /// <summary>
    /// Returns the first column of the first row as an int, or -1 when there is no row or the value
    /// is NULL. The value passes through its text form, so a decimal such as 2.0 fails int.Parse. A
    /// COUNT(*) query always returns a row, so callers that test for 0 never see -1 from it.
    /// </summary>
    public int SqlLookupInt(string SqlStr)
    {
        int result = -1;
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read() && !dr.IsDBNull(0))
        {
            result = int.Parse(dr[0].ToString());
        }
        dr.Close();

        return result;
    }
    /// <summary>
    /// Same as above with ParamCommand parameters. SaveTransactionByCardNumber reads the -1 for a
    /// missing row as a failed lookup through its &lt;=0 test.
    /// </summary>
    public int SqlLookupInt(string SqlStr, params object[] Values)
    {
        int result = -1;
        SqlCommand cmd = ParamCommand(SqlStr, Values);
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read() && !dr.IsDBNull(0))
        {
            result = int.Parse(dr[0].ToString());
        }
        dr.Close();
        return result;
    }
    /// <summary>
    /// Float lookup that returns 0 for no row or NULL. The value is printed and parsed again under
    /// the current culture on both sides, so the decimal mark stays consistent through the round
    /// trip.
    /// </summary>
    public float SqlLookupFloat(string SqlStr)
    {
        float result = 0;
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read() && !dr.IsDBNull(0))
        {
            result = float.Parse(dr[0].ToString());
        }
        dr.Close();
        return result;
    }
    /// <summary>
    /// Parameterised float lookup. SavePhoneCall reads a 0 result as "no tariff", so a TELTARIFE
    /// rate stored as 0 and a missing prefix both fall back to the configured per-minute price.
    /// </summary>
    public float SqlLookupFloat(string SqlStr, params object[] Values)
    {
        float result = 0;
        SqlCommand cmd = ParamCommand(SqlStr, Values);
        SqlDataReader dr = cmd.ExecuteReader();
        if (dr.Read() && !dr.IsDBNull(0))
        {
            result = float.Parse(dr[0].ToString());
        }
        dr.Close();
        return result;
    }
    /// <summary>
    /// Fills a DataTable instead of using a reader and returns the first column of the first row as
    /// text. An empty result and a NULL both give "", because DBNull prints as an empty string, so
    /// callers such as SaveReservation use "" to mean "not found".
    /// </summary>
    public string SqlLookupStr(string SqlStr)
    {
        string result = "";

        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        DataTable dTbl = new DataTable();

        using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
        {
            sda.Fill(dTbl);

            if (dTbl.Rows.Count > 0)
            {
                result = dTbl.Rows[0][0].ToString();
            }


        }
        return result;

    }// string SqlLookupStr(string SqlStr)

    /// <summary>
    /// Parameterised form of the same lookup. The adapter opens and closes conn itself only when
    /// conn is closed, so an already open conn stays open afterwards.
    /// </summary>
    public string SqlLookupStr(string SqlStr, params object[] Values)
    {
        string result = "";
        SqlCommand cmd = ParamCommand(SqlStr, Values);
        using (DataTable dTbl = new DataTable())
        {
            using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
            {
                sda.Fill(dTbl);
                if (dTbl.Rows.Count > 0)
                {
                    result = dTbl.Rows[0][0].ToString();
                }
            }
        }
        return result;
    }

    private SqlCommand ParamCommand(string SqlStr, params object[] Values)
    {
        SqlCommand cmd = new SqlCommand(SqlStr, conn);
        for (int i = 0; i < Values.Length; i++)
        {
            // A null value is sent as an empty string rather than DBNull. To match a NULL column,
            // the SQL still needs ISNULL(column,''), as several queries here use.
            cmd.Parameters.AddWithValue("@P" + i.ToString(), Values[i] ?? "");
        }
        return cmd;
    }

    // Dışarıdan gelen "KOLON='değer' AND KOLON2=5" koşulunu (Joiners "AND|OR") ya da "KOLON='değer',KOLON2=5"
    // atamasını (Joiners ",") değerleri @P0, @P1... olan SQL'e çevirir; değerler Values listesine eklenir.
    private string ParamCondition(string Cond, string Joiners, List<object> Values)
    {
        // Each match reads one clause: a column name, an operator, then either a quoted string
        // with doubled quotes inside or an unquoted number, then a joiner or the end of input. \G
        // pins each match to pos, so text the pattern cannot read stops the loop with an exception
        // instead of being skipped. Joiners match case-insensitively, and LIKE needs whitespace
        // after it.
        Regex Parca = new Regex(@"\G\s*(\w+)\s*(=|<>|!=|<=|>=|<|>|LIKE\s)\s*(?:'((?:[^']|'')*)'|(-?[\d.]+))\s*(" + Joiners + "|$)", RegexOptions.IgnoreCase);
        string Sql = "";
        // Clauses are consumed left to right. pos advances by the match length, which is never
        // zero because the column name needs at least one word character.
        for (int pos = 0; pos < Cond.Length; )
        {
            Match m = Parca.Match(Cond, pos);
            if (!m.Success)
                throw new Exception("Geçersiz koşul: " + Cond);
            // Tracing "ODANO='101' AND KISI>=2" with an empty list: the first pass emits "ODANO =
            // @P0 AND " and the second "KISI >= @P1  ", because the last joiner group matched the
            // end of input and is empty. Numbering starts from Values.Count, so a list that
            // already holds values shifts the names.
            Sql = Sql + m.Groups[1].Value + " " + m.Groups[2].Value.Trim() + " @P" + Values.Count.ToString() + " " + m.Groups[5].Value + " ";
            // Group 3 exists only for quoted values, whose doubled quotes are undone here, so
            // 'A''B' is stored as A'B. Numbers are stored as the matched text, so 2 travels as the
            // string "2" and SQL Server converts it against the column.
            Values.Add(m.Groups[3].Success ? m.Groups[3].Value.Replace("''", "'") : m.Groups[4].Value);
            pos += m.Length;
        }
        return Sql;
    }


    /// <summary>
    /// Lists the room types in ODATIP. Each row is copied into tipi and stored in the next slot of
    /// an array that grows one slot per row. With no rows, the response gets error "99" instead of
    /// an empty array.
    /// </summary>
    [WebMethod(Description = "Otelin Tanımlı Oda tiplerini döndürür.")]
    public RoomTypeResponse GetRoomTypes(int HotelId, string UserName, string UserPassword)
    {
        DBOpenByHotelId(HotelId);
        //OTELID 0 ise   "strCon" Bağlantısı ile direk açıyor... 
        //Eğer başka bir ID ise Hotel ID ile oluşturulmuş olan connectionstring aranıyor. 
        //Örnek Other id ile aranacak olan bağlantı string   "strCon01" 
        RoomTypeResponse resp = new RoomTypeResponse(); //Gönderilen nesne oluşturulur
        resp.HotelId = HotelId; //Gönderilen ID set edilir
        // A failed check returns error "01" with only HotelId set, after closing the connection
        // that DBOpenByHotelId opened.
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }
        SqlCommand cmd = new SqlCommand("SELECT * FROM ODATIP", conn);
        SqlDataReader dr = cmd.ExecuteReader();
        RoomType tipi = new RoomType(); //Sınıf içindeki oda tipi
        RoomType[] RoomTypes = new RoomType[0]; //Boyu boş bir dizi oluştur.
        int i = 0;
        // i always equals the array length at the top of the loop, so the size test always passes
        // and a list of n rows is resized n times.
        while (dr.Read())
        {
            if ((i+1) > RoomTypes.Length)
            {
                Array.Resize(ref RoomTypes, RoomTypes.Length + 1);
            }
            tipi.HotelRoomTypeId = int.Parse(dr["ODATIPID"].ToString());
            tipi.HotelRoomTypeCode = dr["ODATIP"].ToString();
            tipi.HotelRoomTypeName = dr["ODATIPADI"].ToString();
            string kisiOpsiyon = dr["KISIOPSIYON"].ToString();
            // KISIOPSIYON holds comma-separated integers, so "2,3" gives [2,3]. An empty value
            // splits into one empty string: the array gets length 1 and, with the loop skipped,
            // holds a single 0. Any non-numeric entry makes int.Parse throw.
            string[] kisiOpsiyonArr= kisiOpsiyon.Split(',');
            int[] hotelRoomOptions = new int[0];
            Array.Resize(ref hotelRoomOptions, kisiOpsiyonArr.Length);

            if (kisiOpsiyon.Length > 0)
            {
                for (int i1 = 0; i1 < kisiOpsiyonArr.Length; i1++)
                {
                    hotelRoomOptions[i1]= int.Parse(kisiOpsiyonArr[i1]);
                }
            }
            tipi.HotelRoomOptions = hotelRoomOptions;

            RoomTypes[i] = tipi;
            i++;

        }//while (dr.Read())
        if (RoomTypes.Length > 0)
        {
            resp.RoomTypes = RoomTypes;
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            };
        }
        dr.Close();
        conn.Close();
        return resp;


    }



    /// <summary>
    /// Same pattern as GetRoomTypes over PANTIPI, returning only the board type codes as strings;
    /// an empty table yields error "99".
    /// </summary>
    [WebMethod(Description = "Otelin Tanımlı Pansiyon tiplerini döndürür.")]
    public BoardTypeResponse GetBoardTypes(int HotelId, string UserName, string UserPassword)
    {
        DBOpenByHotelId(HotelId);
        BoardTypeResponse resp = new BoardTypeResponse(); //Gönderilen nesne oluşturulur
        resp.HotelId = HotelId; //Gönderilen ID set edilir
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }

        SqlCommand cmd = new SqlCommand("SELECT * FROM PANTIPI", conn);
        SqlDataReader dr = cmd.ExecuteReader();
        string[] BoardTypes = new string[0];
        int i = 0;
        while (dr.Read())
        {
            if ((i + 1) > BoardTypes.Length)
            {
                Array.Resize(ref BoardTypes, BoardTypes.Length + 1);
            }
            BoardTypes[i] = dr["PANTIPI"].ToString();
            i++;
        }
        if (BoardTypes.Length > 0)
        {
            resp.BoardTypes = BoardTypes;
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            };
        }
        dr.Close();
        conn.Close();
        return resp;
    }
    /// <summary>
    /// Returns the agencies as a DataSet read through the view QWS_ACENTA, which is created on
    /// first use.
    /// </summary>
    [WebMethod(Description = "Otelin Tanımlı Acenta Listesini döndürür.")]
    public AgencyListResponse GetAgencyList(int HotelId, string UserName, string UserPass)
    {
        DBOpenByHotelId(HotelId);
        AgencyListResponse resp = new AgencyListResponse();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPass))
        {
            Err.ErrorCode = "01";
            Err.ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error = Err;
            return resp;
        }

        // CREATE VIEW must be the only statement in its batch, so it runs as a separate string
        // through sp_sqlexec inside the IF. The view is created only when sys.objects has no view
        // of that name, so later edits to this column list do not reach a database where the view
        // already exists.
        SqlCommand cmd2 = new SqlCommand( ("IF (select COUNT(*) from sys.objects where type='V' and name='QWS_ACENTA')=0  exec sp_sqlexec 'CREATE VIEW QWS_ACENTA AS SELECT KODU,UNVANI,EMAIL,TEL1,TEL2 FROM ACENTA '"), conn);
         cmd2.ExecuteNonQuery();


        DataSet Acentalar = new DataSet();
        string sorgu = "SELECT * FROM QWS_ACENTA ";



        SqlDataAdapter da = new SqlDataAdapter(sorgu, conn);
        da.Fill(Acentalar);
        conn.Close();
        // An empty list gives error "02" and a null AgencyList; otherwise ErrorMessage is set to
        // "" and the DataSet is returned.
        if (Acentalar.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Aradığınız Kayıt Yok!";
            resp.Error = Err;
            resp.AgencyList = null;
        }
        else
        {
            Err.ErrorMessage = "";
            resp.Error = Err;
            resp.AgencyList = Acentalar;
        }
        return resp;

    }

    /// <summary>
    /// Returns the contracted prices of agencies with GONDERENTURU 2, one RoomPrice per
    /// ACENTA_FIYAT row joined to its room type and agency. Every price is marked NET with each
    /// Is...Money flag false, and qualifier and package quota are fixed at 0.
    /// </summary>
    [WebMethod(Description = "Otelin Online Acentasının fiyat kontratlarını döndürür.")]
    public RoomPriceResponse GetRoomPrices(int HotelId, string UserName, string UserPassword)
    {
        DBOpenByHotelId(HotelId);
        RoomPriceResponse resp = new RoomPriceResponse(); //Gönderilen nesne oluşturulur
        resp.HotelId = HotelId; //Gönderilen ID set edilir
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }
        // The price columns are cast to FLOAT in SQL, so Sql2DoubleNull below receives doubles or
        // DBNull. The inner joins on room type code and agency id leave out contracts whose code
        // is missing from ODATIP or whose agency is missing from ACENTA.
        SqlCommand cmd = new SqlCommand("SELECT ACENTA.KODU,ACENTA.DOVIZ,ODATIP.ODATIPID,ACFIYAT.BAS,ACFIYAT.BITIS,"
        + "  CAST(ACFIYAT.DBL AS FLOAT) AS DBL,CAST(ACFIYAT.SNG AS FLOAT) AS SNG,CAST(ACFIYAT.EK AS FLOAT) AS EK, CAST(ACFIYAT.KCCK1 AS FLOAT) AS CCK,CAST(ACFIYAT.BCCK1 AS FLOAT) AS CCK2 "
        + " FROM ACENTA_FIYAT " + " ACFIYAT,ODATIP,ACENTA "
        + " WHERE ACFIYAT.ODATIPI=ODATIP.ODATIP AND ACFIYAT.ACENTAID=ACENTA.ACENTAID AND ACENTA.GONDERENTURU=2", conn);

        SqlDataReader dr = cmd.ExecuteReader();
        RoomPrice fiyat = new RoomPrice();
        RoomPrice[] RoomPrices = new RoomPrice[0];
        int i = 0;
        while (dr.Read())
        {
            if ((i + 1) > RoomPrices.Length)
            {
                Array.Resize(ref RoomPrices, RoomPrices.Length + 1);
            }
            fiyat.HotelRoomTypeId = int.Parse(dr["ODATIPID"].ToString());
            wsDate Bas = new wsDate();
            // Each date is rebuilt from the formatted day, month and year, which equals what
            // Sql2WsDate gives. A NULL BAS or BITIS makes Convert.ToDateTime throw.
            Bas.Day = int.Parse(Convert.ToDateTime(dr["BAS"]).ToString("dd"));
            Bas.Month = int.Parse(Convert.ToDateTime(dr["BAS"]).ToString("MM"));
            Bas.Year = int.Parse(Convert.ToDateTime(dr["BAS"]).ToString("yyyy"));
            fiyat.StartDate = Bas;
            wsDate Bitis = new wsDate();
            Bitis.Day = int.Parse(Convert.ToDateTime(dr["BITIS"]).ToString("dd"));
            Bitis.Month = int.Parse(Convert.ToDateTime(dr["BITIS"]).ToString("MM"));
            Bitis.Year = int.Parse(Convert.ToDateTime(dr["BITIS"]).ToString("yyyy"));
            fiyat.EndDate = Bitis;
            fiyat.PriceUnit = dr["DOVIZ"].ToString();
            fiyat.Type = "NET";
            double dbl = (Sql2DoubleNull(dr["DBL"]));
            double sng = (Sql2DoubleNull(dr["SNG"]));
            double ek= (Sql2DoubleNull(dr["EK"]));
            double cck = (Sql2DoubleNull(dr["CCK"]));
            double cck2 = (Sql2DoubleNull(dr["CCK2"]));
            // Price carries half of the DBL column, so a DBL of 120 is reported as 60, while SNG,
            // EK and both child columns pass through unchanged; NULL price columns become 0.
            fiyat.Price=dbl/2;
            fiyat.Single = sng;
            fiyat.IsSingleMoney = false;
            fiyat.Child1Price = cck;
            fiyat.IsChild1Money = false;
            fiyat.Child2Price = cck2;
            fiyat.IsChild2Money = false;
            fiyat.ExtraBedPrice = ek;
            fiyat.IsExtraBedMoney = false;
            fiyat.Qualifier = 0;
            fiyat.PackageQuota = 0;
            RoomPrices[i] = fiyat;
            i++;




        }
        if (RoomPrices.Length > 0)
        {
            resp.RoomPrices = RoomPrices;
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            };
        }
        dr.Close();
        conn.Close();
        return resp;



    }


    /// <summary>
    /// Compresses per-day availability into ranges: consecutive rows with the same room type and
    /// the same free-room count BOS merge into one RoomAvaliability, whose quota is that count. A
    /// count query runs first so the loop knows which row is last and can store the range still
    /// open.
    /// </summary>
    [WebMethod(Description = "Otelin verilen tarih boyunca her bir odatipi için müsaitlik durumunu gösterir")]
    public RoomAvaliabilityResponse GetAvailability(int HotelId, string UserName, string UserPassword, wsDate StartDate, wsDate EndDate)
    {
        DBOpenByHotelId(HotelId);
        //OTELID 0 ise "strCon" Bağlantısı ile direk açıyor... 
        //Eğer başka bir ID ise Hotel ID ile oluşturulmuş olan connectionstring aranıyor. 
        //Örnek Other id ile aranacak olan bağlantı string   "strCon01" 
        RoomAvaliabilityResponse resp = new RoomAvaliabilityResponse(); //Gönderilen nesne oluşturulur
        resp.HotelId = HotelId; //Gönderilen ID set edilir
        // Dates are sent as unpadded year-month-day text, so month 3 and day 7 end in "-3-7"; the
        // table function receives them as string literals.
        string tar1= StartDate.Year+"-"+StartDate.Month+"-"+StartDate.Day;
        string tar2 = EndDate.Year + "-" + EndDate.Month + "-" + EndDate.Day;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }

        RoomAvaliability aval = new RoomAvaliability();
        RoomAvaliability[] RoomAvaliabilities = new RoomAvaliability[0];
        // Counts the rows of the same join that is read below. The final range is stored only when
        // i reaches Count-1, so both queries must see the same rows.
        SqlCommand cmd0 = new SqlCommand("SELECT COUNT(*) AS SAYI FROM (" + "SELECT ODATIP.ODATIPID, F.* FROM FNFO4_GET_AVAILABILITY('" + tar1 + "','" + tar2 + "') AS F " + " INNER JOIN ODATIP ON F.ODATIPI=ODATIP.ODATIP" + ") as T", conn);
        SqlDataReader dr0 = cmd0.ExecuteReader();
        int Count;
        if (dr0.Read())
        {
            Count = ((int)dr0["SAYI"]);
        }
        else
        {
            Count = 0;
        }
        dr0.Close();


        SqlCommand cmd = new SqlCommand("SELECT ODATIP.ODATIPID, F.* FROM FNFO4_GET_AVAILABILITY('" + tar1 + "','" + tar2 + "') AS F " +
                " INNER JOIN ODATIP ON F.ODATIPI=ODATIP.ODATIP ", conn);
        SqlDataReader dr = cmd.ExecuteReader();
        // i counts the rows read, j counts the stored ranges, and oncekiBos and oncekiOdaTipi hold
        // the BOS and room type of the range being built.
        int i = 0, oncekiBos=-1,oncekiOdaTipi=-1;
        int j = 0;
        while (dr.Read())
        {
            int Bos = (int)dr["BOS"];
            int ODATIPI = (int)dr["ODATIPID"];
            if (i == 0)
            {
                oncekiBos = Bos;
                oncekiOdaTipi = ODATIPI;
            }
            // A new range starts on the first row or when the room type or BOS changes. For rows
            // (type 1, BOS 5), (1, 5), (1, 3), (2, 3): rows 0 and 1 form the first range, row 2
            // starts the second and row 3 the third. The merge assumes rows arrive grouped by type
            // in date order; with no ORDER BY, that order comes from the function.
            if ((oncekiBos != Bos || oncekiOdaTipi != ODATIPI) || i==0)
            {
                Array.Resize(ref RoomAvaliabilities, RoomAvaliabilities.Length + 1);
                // The array grows before the previous range is stored, so it stays one slot ahead
                // of j. The range still open fills that last slot when the final row is reached.
                if (i > 0)
                {
                    RoomAvaliabilities[j] = aval;
                    j++;
                }
                oncekiOdaTipi = ODATIPI;
                oncekiBos = Bos;
                aval.HotelRoomTypeId = ODATIPI;
                wsDate tarih1 = new wsDate();
                tarih1.Day = int.Parse(Convert.ToDateTime(dr["TARIH"]).ToString("dd"));
                tarih1.Month = int.Parse(Convert.ToDateTime(dr["TARIH"]).ToString("MM"));
                tarih1.Year = int.Parse(Convert.ToDateTime(dr["TARIH"]).ToString("yyyy"));
                aval.StartDate = tarih1;
                aval.EndDate = tarih1;
                aval.Quota = (int)dr["BOS"];

            }
            else
            {
                // A continuing row only moves EndDate forward to its own TARIH; the start date and
                // quota stay those of the range's first row.
                wsDate tarih2 = new wsDate();
                tarih2.Day = int.Parse(Convert.ToDateTime(dr["TARIH"]).ToString("dd"));
                tarih2.Month = int.Parse(Convert.ToDateTime(dr["TARIH"]).ToString("MM"));
                tarih2.Year = int.Parse(Convert.ToDateTime(dr["TARIH"]).ToString("yyyy"));
                aval.EndDate = tarih2;
            }
            // On the last row, the range being built goes into the slot reserved for it. With no
            // rows, Count is 0 and the array stays empty, which gives error "99".
            if ((Count - 1) == i)
            {
                RoomAvaliabilities[j] = aval;
                j++;
            }
            i++;
        }


        if (RoomAvaliabilities.Length > 0)
        {
            resp.RoomAvaliabilities = RoomAvaliabilities;
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            };
        }
        dr.Close();
        conn.Close();
        return resp;


    }



    /// <summary>
    /// Saves one reservation through SP_SaveRes after checking, in order, that the room type,
    /// agency code and board type exist; each failure returns its own code, "02", "03" or "04". The
    /// new reservation number KNO comes from the first row the procedure returns and is sent back
    /// as ResKno with code "00".
    /// </summary>
    [WebMethod(Description = "<b>Rezervasyon Kaydet:</b><br>Otel Sistemine Rezervasyon Kaydetmek için kullanılır.")]
    public ReservationResp SaveReservation(int HotelId, string UserName, string UserPassword, ReservationRequest ResReq)
    {
        DBOpenByHotelId(HotelId);
        ReservationResp resp = new ReservationResp();
        resp.HotelId = HotelId; //Gönderilen ID set edilir
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }
       // SqlLookupStr returns "" for no row, so an unknown room type code is caught by the
       // empty-string test; the other two checks use COUNT(*) and compare with 0.
       if(SqlLookupStr("SELECT ODATIP FROM ODATIP WHERE ODATIP=@P0", ResReq.Reservation.RoomTypeCode)=="")
        {
            resp.Error = new WsError
            {
                ErrorCode = "02",
                ErrorMessage = "Oda Tipi Sistemde Tanımlı Değil!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }
        

        if (SqlLookupInt("SELECT COUNT(*) FROM ACENTA WHERE KODU=@P0", ResReq.Reservation.AgencyCode)==0)
        {
            resp.Error = new WsError
            {
                ErrorCode = "03",
                ErrorMessage = "Acenta Kodu Sistemde Tanımlı Değil!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }
        if (SqlLookupInt("SELECT COUNT(*) FROM PANTIPI WHERE PANTIPI=@P0", ResReq.Reservation.BoardType)==0)
        {
            resp.Error = new WsError
            {
                ErrorCode = "04",
                ErrorMessage = "Pansiyon Kodu Sistemde Tanımlı Değil!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }

        SqlCommand cmd = new SqlCommand();
        cmd.Connection = conn;
        cmd.CommandText = "SP_SaveRes";
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.Parameters.Add("@ACENTAKODU", SqlDbType.NVarChar, 15).Value = ResReq.Reservation.AgencyCode;
        // The arrival and departure wsDate values become DateTime parameters, so an impossible day
        // or month throws ArgumentOutOfRangeException before the procedure runs.
        cmd.Parameters.Add("@CI", SqlDbType.DateTime).Value = new DateTime(ResReq.Reservation.ArrivalDate.Year, ResReq.Reservation.ArrivalDate.Month, ResReq.Reservation.ArrivalDate.Day);
        cmd.Parameters.Add("@CO", SqlDbType.DateTime).Value = new DateTime(ResReq.Reservation.DepartureDate.Year, ResReq.Reservation.DepartureDate.Month, ResReq.Reservation.DepartureDate.Day);
        // Room count, adult count and exchange rate are fixed at 1, children and the amount paid
        // at 0, and the card and promotion parameters go as empty strings. Only agency, dates,
        // nationality, price, board, room type and bed type come from the request.
        cmd.Parameters.Add("@ODA", SqlDbType.Int).Value = 1;
        cmd.Parameters.Add("@KISI", SqlDbType.Int).Value = 1;
        cmd.Parameters.Add("@CCK", SqlDbType.Int).Value = 0;
        cmd.Parameters.Add("@CCK2", SqlDbType.Int).Value = 0;
        cmd.Parameters.Add("@UYRUK", SqlDbType.NVarChar, 10).Value = ResReq.Reservation.Nation;
        cmd.Parameters.Add("@ODAFIYATI", SqlDbType.Float).Value = ResReq.Reservation.Price;
        cmd.Parameters.Add("@DOVIZKURU", SqlDbType.Float).Value = 1;
        cmd.Parameters.Add("@PAN", SqlDbType.NVarChar, 10).Value = ResReq.Reservation.BoardType;
        cmd.Parameters.AddWithValue("@ODATIPI", ResReq.Reservation.RoomTypeCode);
        cmd.Parameters.Add("@ODENEN", SqlDbType.Float).Value = 0;
        cmd.Parameters.AddWithValue("@YATAKTIPI", ResReq.Reservation.BedType);
        cmd.Parameters.AddWithValue("@CCINFO", "");
        cmd.Parameters.AddWithValue("@CCINFO2", "");
        cmd.Parameters.AddWithValue("@AGENCYPRMCODE", "");

        SqlDataReader dr = cmd.ExecuteReader();
        // The result of Read is not checked, so a procedure that returns no row makes the KNO
        // access below throw.
        dr.Read();
        int KNO = Convert.ToInt32(dr["KNO"]);
        dr.Close();

        resp.Error = new WsError
        {
            ErrorCode = "00",
                ErrorMessage = "Rezervasyon Kayıt Edildi."
        }; //Hata Kodu geri döndürülür.
        conn.Close();
        resp.ResKno = KNO;
        return resp;
    }
    /// <summary>
    /// Deletes the reservation's row from PAYTVCIN or SANTRALCIN, so GetInHouseList lists the
    /// reservation again for that interface. Other interface types delete nothing and still return
    /// OK with code "00".
    /// </summary>
    [WebMethod(Description = "Check/Out Bilgisinin Interface'e ulaştığını Zentator'ya iletmek için kullanılır.")]
    public CheckOutResp CheckOut(int HotelId, string UserName, string UserPassword, InterfaceType Interface, int ResKno)
    {
        DBOpenByHotelId(HotelId);
        CheckOutResp resp = new CheckOutResp(); //Gönderilen nesne oluşturulur
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            return resp;
        }
        if (Interface == InterfaceType.PayTV)
        {
            SqlCommand cmd = new SqlCommand("DELETE FROM PAYTVCIN WHERE KNO=" + ResKno.ToString(), conn);
            cmd.ExecuteNonQuery();

        }
        if (Interface == InterfaceType.Santral)
        {
            SqlCommand cmd = new SqlCommand("DELETE FROM SANTRALCIN WHERE KNO=" + ResKno.ToString(), conn);
            cmd.ExecuteNonQuery();

        }

        resp.Error = new WsError
        {
            ErrorCode = "00",
                ErrorMessage = "İşlem Tamamlandı."
        };
        resp.State = StateType.OK;
        conn.Close();
        return resp;
    }


/// <summary>
/// Records a checked-in reservation as delivered to the PayTV or switchboard interface. It copies
/// the room, first guest name and nationality from CIN into PAYTVCIN or SANTRALCIN. A KNO missing
/// from CIN gives "02" and state NOK.
/// </summary>
[WebMethod(Description = "Check/in Bilgisinin Interface'e ulaştığını Zentator'ya iletmek için kullanılır.")]
    public CheckInResp CheckIn(int HotelId, string UserName, string UserPassword, InterfaceType Interface, int ResKno)
    {
        DBOpenByHotelId(HotelId);
        CheckInResp resp = new CheckInResp(); //Gönderilen nesne oluşturulur

        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
            return resp;
        }

        SqlCommand cmd = new SqlCommand("SELECT ODANO,MADI1,MUYRUK1 FROM CIN WHERE KNO=" + ResKno.ToString(), conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (!dr.Read())
        {
            resp.Error = new WsError
            {
                ErrorCode = "02",
                    ErrorMessage = "Gönderilen RezKno Konaklayanlar Listesinde Değildir! ResKno :" + ResKno.ToString()
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            dr.Close();
            conn.Close();
            return resp;
        }

        // Only PayTV and Santral write a row here; other interface types skip both inserts and
        // still report OK.
        if (Interface == InterfaceType.PayTV)
        {
            // LEFT(@P1,50) cuts the guest name to 50 characters inside SQL, and the int ResKno is
            // written into the text as a number. Once this row exists, GetInHouseList stops
            // listing the reservation for this interface.
            SqlCommand cmd2 = ParamCommand("INSERT INTO PAYTVCIN (KNO,ODANO,MADI,UYRUK) VALUES(" + ResKno.ToString() + ",@P0,LEFT(@P1,50),@P2)", dr["ODANO"].ToString(), dr["MADI1"].ToString(), dr["MUYRUK1"].ToString());
            cmd2.ExecuteNonQuery();

        }
        if (Interface == InterfaceType.Santral)
        {
            SqlCommand cmd2 = ParamCommand("INSERT INTO SANTRALCIN (KNO,ODANO,MADI,UYRUK) VALUES(" + ResKno.ToString() + ",@P0,LEFT(@P1,50),@P2)", dr["ODANO"].ToString(), dr["MADI1"].ToString(), dr["MUYRUK1"].ToString());
            cmd2.ExecuteNonQuery();

        }



        resp.Error = new WsError
        {
            ErrorCode = "00",
                ErrorMessage = "İşlem Tamam"
        };
        resp.State = StateType.OK;
        dr.Close();
        conn.Close();
        return resp;

    }


    /// <summary>
    /// Acknowledges a wake-up call. When WUPID exists, its STATU is set to 0, which takes it out of
    /// GetWakeUpList's STATU=1 filter; an unknown id returns "02" and NOK.
    /// </summary>
    [WebMethod(Description = "Uyandırma Bilgisinin Interface'e ulaştığını Zentator'ya iletmek için kullanılır.")]
    public WakeUpResp WakeUp(int HotelId, string UserName, string UserPassword, int WupId)
    {
        DBOpenByHotelId(HotelId);
        WakeUpResp resp = new WakeUpResp(); //Gönderilen nesne oluşturulur

        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
            return resp;
        }
        SqlCommand cmd = new SqlCommand("SELECT * FROM WAKEUP WHERE WUPID=" + WupId.ToString(), conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (!dr.Read())
        {
            resp.Error = new WsError
            {
                ErrorCode = "02",
                    ErrorMessage = "Gönderilen WakeUp Id si Sistmde Kayıtlı Değildir! WakeUp Id :" + WupId.ToString()
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
            return resp;
        }
        SqlCommand cmd2 = new SqlCommand("UPDATE WAKEUP SET STATU=0 WHERE WUPID=" + WupId.ToString(), conn);
        cmd2.ExecuteNonQuery();
        resp.State = StateType.OK;
        WsError Err = new WsError();
        Err.ErrorCode = "00";
        Err.ErrorMessage = "İşlem Tamamlandı.";
        resp.Error = Err;
        conn.Close();
        return resp;

    }



    /// <summary>
    /// Maps a caller's phone number to an internal extension. It normalises the prefix, finds the
    /// guest whose stored phone ends in those digits, takes the user who made that guest's latest
    /// reservation and returns that user's ICHAT code. No match gives ""; rejected credentials give
    /// a message starting with "*".
    /// </summary>
    [WebMethod(Description = "Telefon Numarasından yönleneceği dahili numarayı bulmak için kullanılır.")]
    public string GetInternalNumber(int HotelId, string UserName, string UserPassword, string PhoneNumber)
    {
        DBOpenByHotelId(HotelId);
        if (!UserControl(UserName, UserPassword))
        {
            conn.Close();
            return "* Kullanıcı Adı ya da Şifre geçersiz!";
        }
        // A leading "90" is removed; otherwise a single leading "0" is. "901234" and "01234" both
        // become "1234". Input shorter than two characters makes Substring throw.
        if (PhoneNumber.Substring(0, 2) == "90")//90 ile başlıyorsa 90 çıkart
        {
            PhoneNumber = PhoneNumber.Substring(2);
        }
        else if (PhoneNumber.Substring(0, 1)=="0")//0 ile başlıyorsa 0 çıkart
        {
            PhoneNumber = PhoneNumber.Substring(1);
        }
        
        // Phones are compared on their last ten characters after trimming, across TEL1 to TEL5,
        // all against the same @P0. Among matching reservations in status R or O with ODA above 0,
        // the latest CITARIHI wins. Its KYAPAN is matched to a USER name, and that user's code to
        // ICHAT.KULLANICI.
        string sorgucum = "SELECT TOP 1 KODU FROM ICHAT WHERE KULLANICI IN(SELECT KODU FROM [USER] WHERE ADI IN(SELECT TOP 1 RES.KYAPAN FROM RES, REZKISI AS RK WHERE RES.KNO=RK.KNO AND RES.DURUM IN('R','O')  AND RES.ODA>0 AND RK.MID IN(SELECT MID FROM MISAFIR WHERE RIGHT(RTRIM(TEL1),10)=@P0 OR RIGHT(RTRIM(TEL2),10)=@P0  OR RIGHT(RTRIM(TEL3),10)=@P0  OR RIGHT(RTRIM(TEL4),10)=@P0 OR RIGHT(RTRIM(TEL5),10)=@P0) ORDER BY RES.CITARIHI DESC))";




        SqlCommand cmd = ParamCommand(sorgucum, PhoneNumber);
        SqlDataReader dr = cmd.ExecuteReader();
        bool sonuc = dr.Read();
        if (!sonuc)
        {
            conn.Close();
            return "";
        }
        else
        {
            string ichat = dr["KODU"].ToString();
            conn.Close();
            return ichat;
        }

    }


    /// <summary>
    /// Posts one folio line to FOLYOISL after checking that the folio number is in CIN and that the
    /// department and revenue group codes exist. The debit BORC is the foreign amount times an
    /// exchange rate looked up in SQL, and the foreign amount and currency are stored with it.
    /// Success gives "00" and OK; a SqlException gives "99" with its message.
    /// </summary>
    [WebMethod(Description = "SaveTransaction: Folyo işlemlerinin kayıt edildiği fonksiyondur.")]
    public SaveTransResp SaveTransaction(int HotelId, string UserName, string UserPassword, Transaction Trans)
    {
        DBOpenByHotelId(HotelId);
        SaveTransResp resp = new SaveTransResp();
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
            return resp;
        }
        // The folio number must belong to a row in CIN. The reader is closed before DepartControl
        // runs, because that check needs conn for its own reader.
        SqlCommand cmd = new SqlCommand("SELECT ODANO,MADI1,MUYRUK1 FROM CIN WHERE KNO=" + Trans.FolyoNo.ToString(), conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (!dr.Read())
        {
            resp.Error = new WsError
            {
                ErrorCode = "02",
                    ErrorMessage = "Gönderilen Folyono (Kno) Konaklayanlar Listesinde Değildir! ResKno :" + Trans.FolyoNo.ToString()
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
            return resp;
        }
        dr.Close();

        // An empty department or revenue group code fails these checks without a query, so every
        // Transaction must carry both.
        if (!DepartControl(Trans.DeptKodu))
        {
            resp.Error = new WsError
            {
                ErrorCode = "03",
                    ErrorMessage = "Departman Kodu Sistemde Tanımlı Değil!"
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
            return resp;

        }
        if (!GGControl(Trans.GelirGrupKodu))
        {
            resp.Error = new WsError
            {
                ErrorCode = "04",
                    ErrorMessage = "Gelir Grup Kodu Sistemde Tanımlı Değil!"
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
            return resp;
        }
        // An empty DovizKodu falls back to "TL", and for "TL" the rate expression is the literal
        // 1, so the debit equals the amount.
        string DovKod = "TL";
        if (Trans.DovizKodu != "")
        {
            DovKod = Trans.DovizKodu;
        }
        bool Hata = false;
        try
        {
            // For other currencies, DovKur becomes a subquery on @P5. That is the same parameter
            // used for DOVIZKODU, since DovKod is the sixth value passed to qRun. By default it
            // reads the latest rate from VW_DOVIZ_SONKUR; when the CONFIG key below holds "1", it
            // uses the DOVIZISL rate of the folio's check-in day.
            string DovKur = "1";
            if (DovKod != "TL")
            {
                DovKur = "SELECT SKUR3 FROM VW_DOVIZ_SONKUR WHERE SKODU=@P5";
                // ReadExeIni inserts "1" when the key is missing, so without a stored setting the
                // check-in-day rate is used.
                if (ReadExeIni("OTEL", "Web Servis", "Doviz Kuru CIn Tarihi Kuru", "1") == "1")
                {
                    DovKur = "SELECT TOP 1 D.KUR3 FROM DOVIZISL AS D WHERE D.KODU=@P5 AND D.TARIH IN(SELECT RES.CITARIHI FROM RES WHERE RES.KNO=" + Trans.FolyoNo.ToString() + ")";
                }
            }
            // With DovizTutar 10 and a rate of 30, the statement stores BORC 300 and DOVIZTUTAR
            // 10. ISNULL turns a missing rate into 1, so an unknown rate posts the amount
            // unchanged. StokId and StokAdet follow a literal 0: 15 becomes 015, read as 15, and
            // -1 becomes 0-1, which evaluates to -1.
            qRun("INSERT INTO FOLYOISL (TARIH,SAAT,FOLYONO,ILKKNO,DEPT,GELIRGRUBU,KISINO,ENO,NOTE,BORC,DOVIZTUTAR,DOVIZKODU,STOKID,STOKADET) VALUES('" + SqlDateStr(Trans.Tarih) + "','" + SqlTimeStr(Trans.Saat) + "'," + Trans.FolyoNo.ToString() + "," + Trans.FolyoNo.ToString() + ",@P0,@P1,@P2,@P3,@P4," + SqlFloatStr(Trans.DovizTutar) + "*ISNULL((" + DovKur + "),1)," + SqlFloatStr(Trans.DovizTutar) + ",@P5,0" + Trans.StokId.ToString() + ",0" + Trans.StokAdet.ToString() + ")",
                Trans.DeptKodu.ToString(), Trans.GelirGrupKodu.ToString(), Trans.KisiNo.ToString(), Trans.EvrakNo.ToString(), Trans.Note.ToString(), DovKod);
        }
        catch (SqlException e)
        {
            // Only SqlException is caught; Hata keeps the finally block from overwriting the error
            // response. Any other exception still passes through finally, which closes conn, and
            // then propagates to the caller.
            Hata = true;
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Hata :" + e.Message
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
        }
        finally
        {
            if (!Hata)
            {
                WsError Err = new WsError();
                Err.ErrorCode = "00";
                Err.ErrorMessage = "İşlem Tamam.";
                resp.Error = Err;
                resp.State = StateType.OK;
            }
            conn.Close();
        }
        return resp;

    }

/// <summary>
/// Records a switchboard call in SANTRAL. When the called number is not itself an extension, it
/// also charges the call to the folio of the room the calling extension belongs to. The charge is
/// minutes times a per-minute rate from TELTARIFE or CONFIG, posted through SaveTransaction with
/// department, revenue group and currency read from CONFIG.
/// </summary>
[WebMethod(Description = "SavePhoneCall: Telefon görüşmelerinin kayıt edildiği fonksiyondur. Eğer odadan yapılan bir görüşme ise aynı zamanda folyoya da yazacaktır.")]
    public SavePhoneCallResp SavePhoneCall(int HotelId, string UserName, string UserPassword, PhoneCall Call)
    {
        DBOpenByHotelId(HotelId);
        SavePhoneCallResp resp = new SavePhoneCallResp();
        string Sorgucuk="";
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            conn.Close();
            return resp;
        }

        bool Hata = false;
        try
        {
            // Date, time and price go in as literal text built by SqlDateStr, SqlTimeStr and
            // SqlFloatStr. The extension, called number, duration, trunk and note go as @P0 to
            // @P4.
            Sorgucuk = "INSERT INTO SANTRAL (TARIH,SAAT,ICHAT,ARANANNO,SURE,KONTUR,FIYAT,NOTE) VALUES('"
            + SqlDateStr(Call.Date) + "','" + SqlTimeStr(Call.Time) + "',@P0,"
            + "@P1,@P2,@P3,'" + SqlFloatStr(Call.Price) + "',@P4)  ";
            qRun(Sorgucuk, Call.InternalNumber, Call.CallNumber, Call.Duration, Call.Trunk.ToString(), Call.Note);
            // Debug rows go to LOG only when this CONFIG flag reads "1", and its inserted default
            // is "0". The LOG date is the largest TARIH in PTARIH rather than the server clock.
            if (ReadExeIni("SANTRAL", "Santral", "Santral Debug Mod Aktif", "0") == "1")
            {
                qRun("INSERT INTO [LOG] (TARIH,SAAT,[USER],[TABLE],ISLEM,DEGISIKLIK)  VALUES((SELECT MAX(TARIH) FROM PTARIH),CONVERT(NVARCHAR(8),GETDATE(),108),'PHN','SANTRAL','DEBUG',@P0)", Call.InternalNumber + "-->" + Call.CallNumber + "/" + Call.Duration);
            }


            // A called number found in ICHAT is an internal call and ends here with no charge; any
            // other number goes on to billing.
            if (SqlLookupInt("SELECT COUNT(*) FROM ICHAT WHERE KODU=@P0", Call.CallNumber) == 0)
            {
                if (ReadExeIni("SANTRAL", "Santral", "Santral Debug Mod Aktif", "0") == "1")
                {
                    qRun("INSERT INTO [LOG] (TARIH,SAAT,[USER],[TABLE],ISLEM,DEGISIKLIK)  VALUES((SELECT MAX(TARIH) FROM PTARIH),CONVERT(NVARCHAR(8),GETDATE(),108),'PHN','SANTRAL','DEBUG','Adım2')");
                }

                // The calling extension's YERI is used as a room number. An extension with no
                // ICHAT row skips billing.
                SqlCommand cmd2 = ParamCommand("SELECT YERI FROM ICHAT WHERE KODU=@P0", Call.InternalNumber.ToString());
                SqlDataReader dr2 = cmd2.ExecuteReader();
                String YER = "";
                if (dr2.Read())
                {
                    YER = dr2["YERI"].ToString();
                    // CIN is looked up by room, so a room with no checked-in reservation returns
                    // "" and the call stays recorded without a charge.
                    String KNO = SqlLookupStr("SELECT KNO FROM CIN WHERE ODANO=@P0", YER);
                    if (KNO != "")
                    {
                        Transaction TrFolyo = new Transaction();
                        TrFolyo.FolyoNo = int.Parse(KNO);
                        TrFolyo.KisiNo = "1";
                        TrFolyo.EvrakNo = "PHN";

                        TrFolyo.Note = Call.InternalNumber + "-->" + Call.CallNumber + "/" + Call.Duration;
                        TrFolyo.Tarih = Call.Date;
                        TrFolyo.Saat = Call.Time;
                        // These CONFIG defaults are inserted on first use and read from the table
                        // afterwards, so changing them here does not affect a database that
                        // already holds the keys.
                        TrFolyo.DeptKodu = ReadExeIni("SANTRAL", "Santral", "Santral Departman Kodu", "07");
                        TrFolyo.GelirGrupKodu = ReadExeIni("SANTRAL", "Santral", "Santral Gelir Grup Kodu", "12");
                        TrFolyo.DovizKodu = ReadExeIni("SANTRAL", "Santral", "Santral Para Birimi", "TL");

                        string DTR = Call.Duration;

                        float Dakika = 0;
                        // Duration is read as H:MM:SS, with the seconds at the fixed index 6:
                        // "01:02:30" gives 1*60 + 2 + 30/60 = 62.5 minutes. A duration without a
                        // colon after its first character stays at 0 minutes, so the call is
                        // charged 0.
                        if (DTR.IndexOf(":") > 0)
                        {
                            Dakika = float.Parse(DTR.Substring(0, DTR.IndexOf(":"))) * 60;
                            Dakika += float.Parse(DTR.Substring(DTR.IndexOf(":") + 1, 2));
                            Dakika += (float.Parse(DTR.Substring(6, 2)) / 60);
                        }
                        // The tariff is the first TELTARIFE row whose ULKEKODU is a prefix of the
                        // called number. With no ORDER BY, when several prefixes match, the row
                        // returned first by the server decides.
                        float DakikaUcreti = SqlLookupFloat("SELECT FIYAT FROM TELTARIFE WHERE @P0 LIKE ULKEKODU+'%' ", Call.CallNumber);
                        if (DakikaUcreti == 0)
                        {
                            // float.Parse uses the current culture, so the inserted default "1,25"
                            // reads as 1.25 only where the comma is the decimal mark; 62.5 minutes
                            // at 1.25 then gives a DovizTutar of 78.125.
                            DakikaUcreti = float.Parse(ReadExeIni("SANTRAL", "Santral", "Dakika Ucreti", "1,25"));
                        }
                        TrFolyo.DovizTutar = Dakika * DakikaUcreti;
                        TrFolyo.TLTutar = TrFolyo.DovizTutar;
                        // SaveTransaction reopens conn through DBOpenByHotelId and closes it
                        // before returning, so dr2 and anything else open on conn end here;
                        // nothing after this call reads them.
                        SaveTransaction(HotelId, UserName, UserPassword, TrFolyo);
                    }
                }
            }
        }
        catch (SqlException e)
        {
            Hata = true;
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Hata :" + e.Message
            }; //Hata Kodu geri döndürülür.
            resp.State = StateType.NOK;
            LogaEkle("Hata:" + e.Message);
        }
        finally
        {
            // Without a caught SqlException the response becomes "00" and OK; the connection is
            // closed after the finally block in both outcomes.
            if (!Hata)
            {
                WsError Err = new WsError();
                Err.ErrorCode = "00";
                Err.ErrorMessage = "İşlem Tamam.";
                resp.Error = Err;
                resp.State = StateType.OK;
            }
        }

        conn.Close();
        return resp;

    }

    /// <summary>
    /// Lists in-house reservations for one interface, each interface with its own query, and maps
    /// every row into an InHouse with guest counts, dates and extension. The Santral and PayTV
    /// lists leave out reservations already in SANTRALCIN or PAYTVCIN, so a reservation drops off
    /// once CheckIn records it and returns after CheckOut deletes that row.
    /// </summary>
    [WebMethod(Description = "Konaklayan Misafir Listesi")]
    public InHouseResp GetInHouseList(int HotelId, string UserName, string UserPassword, InterfaceType Interface)
    {
        DBOpenByHotelId(HotelId);
        InHouseResp resp = new InHouseResp();
        resp.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "";
        // Switchboard list: reservations in status 'I' flagged SANTRAL 1 and not yet in
        // SANTRALCIN. Children are COCUK plus COCUK2, with NULL as 0. ICHAT is the extension whose
        // YERI equals the room, and a room with two ICHAT rows makes that scalar subquery fail.
        if (Interface == InterfaceType.Santral)
        {
            sorgu = "SELECT KNO,ODANO,(SELECT ICHAT.KODU FROM ICHAT WHERE ICHAT.YERI=RES.ODANO) AS ICHAT,LEFT(MADI1,40) MADI1,MUYRUK1,CITARIHI,COUTTARIHI,KISI,ISNULL(COCUK,0)+ISNULL(COCUK2,0) CCK,ISNULL(BEBEK,0) BEBEK,'VIP' AS TV  FROM RES WHERE DURUM='I' AND KNO NOT IN(SELECT S.KNO FROM SANTRALCIN AS S) AND ISNULL(RES.SANTRAL,0)=1";
        }
        else if (Interface == InterfaceType.PayTV)
        {
            // The PayTV list adds ODA above 0 and leaves out rooms whose number starts with T or
            // M; a reservation needs PAYTV 1 and no PAYTVCIN row.
            sorgu = "SELECT KNO,ODANO,(SELECT ICHAT.KODU FROM ICHAT WHERE ICHAT.YERI=RES.ODANO) AS ICHAT,LEFT(MADI1,40) MADI1,MUYRUK1,CITARIHI,COUTTARIHI,KISI,ISNULL(COCUK,0)+ISNULL(COCUK2,0) CCK,ISNULL(BEBEK,0) BEBEK,'VIP' AS TV FROM RES WHERE DURUM='I' AND ODA>0 AND ODANO NOT LIKE 'T%' AND ODANO NOT LIKE 'M%'  AND KNO NOT IN(SELECT S.KNO FROM PAYTVCIN AS S) AND ISNULL(RES.PAYTV,0)=1";
        }
        else if (Interface == InterfaceType.Wifi)//Eski WIFI LİSTESİ
        {
            // The older Wifi list joins the guests, so a reservation with three guests yields
            // three rows with the same KNO, each carrying that guest's name, birth date and
            // identity numbers.
            sorgu = "SELECT RES.KNO,RES.ODANO,(SELECT ICHAT.KODU FROM ICHAT WHERE ICHAT.YERI=RES.ODANO) AS ICHAT,LEFT(MISAFIR.ADI,40) MADI1,RES.MUYRUK1,RES.CITARIHI,RES.COUTTARIHI,RES.KISI,ISNULL(RES.COCUK,0)+ISNULL(RES.COCUK2,0) CCK,ISNULL(RES.BEBEK,0) BEBEK,'VIP' AS TV,MISAFIR.DOGUMTARIHI,MISAFIR.KIMLIKNO,MISAFIR.VATNO FROM RES,REZKISI,MISAFIR WHERE RES.KNO=REZKISI.KNO AND REZKISI.MID=MISAFIR.MID AND RES.DURUM='I' AND RES.ODA>0 ";
        }
        else if (Interface == InterfaceType.Wifi2)//yeni WIFI LİSTESİ
        {
            // The newer Wifi list gives one row per REZKISI guest, with names from MISAFIR when
            // present and from REZKISI otherwise. READPAST makes SQL Server skip rows locked by
            // other transactions instead of waiting, so a row being edited at that moment is
            // missing. The inner join on ACENTA drops reservations without a matching agency, and
            // ICHAT here is just the room number.
            sorgu = "SELECT ISNULL(M.AD,R.AD) AD, ISNULL(M.SOYAD,R.SOYAD) SOYAD, RES.MADI1, " +
                " M.VATNO, M.KIMLIKNO, RES.KNO, RES.KISI,RES.KISI, RES.COCUK AS CCK, RES.BEBEK, RES.CCTYPE AS TV,  " +
                " RES.ODANO, RES.ODANO AS ICHAT, RES.CITARIHI, RES.COUTTARIHI, M.EMAIL, M.DOGUMYERI, M.DOGUMTARIHI, M.TEL1, M.TEL2, M.TEL3, M.UYRUK AS MUYRUK1, A.ACENTAID AS ACENTAID, A.UNVANI AS ACENTAUNVANI" +
                " FROM " +
                " REZKISI R WITH (READPAST)  INNER JOIN RES WITH (READPAST) ON R.KNO = dbo.RES.KNO LEFT JOIN MISAFIR M WITH (READPAST) ON R.MID = M.MID INNER JOIN " +
                " ACENTA A WITH (READPAST) ON RES.ACENTAID = A.ACENTAID " +
                " WHERE (RES.DURUM = 'I') AND RES.ODANO NOT LIKE 'T%'";
        }
        else
        {
            // Any other interface gets every in-house reservation, with no flag or delivery
            // filter.
            sorgu = "SELECT KNO,ODANO,(SELECT ICHAT.KODU FROM ICHAT WHERE ICHAT.YERI=RES.ODANO) AS ICHAT,LEFT(MADI1,40) MADI1,MUYRUK1,CITARIHI,COUTTARIHI,KISI,ISNULL(COCUK,0)+ISNULL(COCUK2,0) CCK,ISNULL(BEBEK,0) BEBEK,'VIP' AS TV FROM RES WHERE DURUM='I' ";
        }


        SqlCommand cmd = new SqlCommand(sorgu, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        InHouse Odam = new InHouse();
        InHouse[] InHouseList = new InHouse[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > InHouseList.Length)
            {
                Array.Resize(ref InHouseList, InHouseList.Length + 1);
            }
            Odam.ResKno = ((int)dr["KNO"]);
            Odam.RoomNumber = dr["ODANO"].ToString();
            Odam.LandCode = dr["MUYRUK1"].ToString();
            Odam.GuestName = dr["MADI1"].ToString();
            Odam.VideoRight = dr["TV"].ToString();
            // Counts go through Sql2IntNull because the Wifi2 query does not wrap COCUK and BEBEK
            // in ISNULL, so NULL becomes 0. KNO is unboxed directly and must be an int column.
            Odam.Adult = Sql2IntNull(dr["KISI"]);
            Odam.Child = Sql2IntNull(dr["CCK"]);
            Odam.Baby = Sql2IntNull(dr["BEBEK"]);
            Odam.ArrivalDate = Sql2WsDate(Convert.ToDateTime(dr["CITARIHI"]));
            Odam.DepartureDate = Sql2WsDate(Convert.ToDateTime(dr["COUTTARIHI"]));
            Odam.InternalNumber = dr["ICHAT"].ToString();

            // Only the two Wifi queries return identity columns, so they are read only for those
            // interfaces; the birth date is set only when it is not NULL.
            if (Interface == InterfaceType.Wifi)
            {
                Odam.PasaportNo = dr["KIMLIKNO"].ToString();
                Odam.TCKNo = dr["VATNO"].ToString();
                if (dr["DOGUMTARIHI"] != System.DBNull.Value)
                {
                    Odam.BirthDate = Sql2WsDate(Convert.ToDateTime(dr["DOGUMTARIHI"]));
                }
            }
            if (Interface==InterfaceType.Wifi2)
            {
                Odam.PasaportNo = dr["KIMLIKNO"].ToString();
                Odam.TCKNo = dr["VATNO"].ToString();
                Odam.GuestFName = dr["AD"].ToString();
                Odam.GuestLName = dr["SOYAD"].ToString();
            }
            InHouseList[j] = Odam;
            j++;
        }
        if (InHouseList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.InHouseList = InHouseList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return resp;
    }
    /// <summary>
    /// Returns the rows of view QFO4_WS_INHOUSELIST as a DataSet, creating the view on first use.
    /// The view lists in-house reservations flagged PAYTV 1 whose room is in ODALAR, with only the
    /// main guest (RES.MID1) of each.
    /// </summary>
    [WebMethod(Description = "Konaklayan Misafir Listesi (Temel)")]
    public InHouseSimpleResp GetInHouseSimpleList(int HotelId, string UserName, string UserPassword)
    {
        DBOpenByHotelId(HotelId);
        InHouseSimpleResp resp = new InHouseSimpleResp();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPassword))
        {
            Err.ErrorCode="01";
            Err.ErrorMessage="Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error = Err;
            return resp;
        }
        // The view text sits in a string inside dynamic SQL, so the status literal is written
        // ''I'' to come out as 'I'. The view is created only when OBJECT_ID finds nothing, so
        // editing this text does not change a view that already exists.
        qRun("IF OBJECT_ID('QFO4_WS_INHOUSELIST') IS NULL " +
                "BEGIN " +
                "DECLARE @SQL NVARCHAR(500) " +
                "SET @SQL = 'CREATE VIEW QFO4_WS_INHOUSELIST AS " +
                "SELECT RES.KNO,RES.ODANO,RK.AD,RK.SOYAD,M.UYRUK,RK.KTIPI FROM RES,REZKISI AS RK,MISAFIR AS M " +
                "WHERE RES.KNO=RK.KNO AND RES.MID1=RK.MID AND M.MID=RK.MID AND RES.DURUM=''I'' " +
                "AND RES.ODANO IN(SELECT ODALAR.ODANO FROM ODALAR) AND ISNULL(RES.PAYTV,0)=1' " +
                "exec sp_executesql @SQL " +
                "END");

        string sorgu = "";
        sorgu = "SELECT * FROM QFO4_WS_INHOUSELIST";
        SqlDataAdapter da = new SqlDataAdapter(sorgu, conn);
        DataSet inHouseList = new DataSet();
        da.Fill(inHouseList);
        // The DataSet is returned even when empty, together with error "99", so callers must check
        // the code rather than test for a null list.
        resp.InHouseList = inHouseList;
        if (inHouseList.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "99";
            Err.ErrorMessage = "Listenecek kayıt yok!";
            resp.Error = Err;
        }
        da.Dispose();
        conn.Close();
        return resp;
    }

    [WebMethod(Description = "Find Room IN InHouseList")]
    public InHouseResp FindInHouseList(int HotelId, string UserName, string UserPassword, string RoomNumber, string PasaportNo)
    {
        DBOpenByHotelId(HotelId);
        InHouseResp resp = new InHouseResp();
        resp.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "";
        sorgu = "SELECT * FROM VW_WIFI WHERE ODANO=@P0 AND (ISNULL(TCKIMLIKNO,'')=@P1 OR ISNULL(PASAPORTNO,'')=@P1) ";


        SqlCommand cmd = ParamCommand(sorgu, RoomNumber, PasaportNo);
        SqlDataReader dr = cmd.ExecuteReader();
        InHouse Odam = new InHouse();
        InHouse[] InHouseList = new InHouse[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > InHouseList.Length)
            {
                Array.Resize(ref InHouseList, InHouseList.Length + 1);
            }
            Odam.ResKno = ((int)dr["KNO"]);
            Odam.RoomNumber = dr["ODANO"].ToString();
            Odam.LandCode = dr["UYRUK"].ToString();
            Odam.GuestName = dr["AD"].ToString() + ' ' + dr["SOYAD"].ToString();
            Odam.ArrivalDate = Sql2WsDate(Convert.ToDateTime(dr["BASLA"]));
            Odam.DepartureDate = Sql2WsDate(Convert.ToDateTime(dr["BITIS"]));

            InHouseList[j] = Odam;
            j++;
        }
        if (InHouseList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.InHouseList = InHouseList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return resp;
    }
    /// <summary>
    /// The same lookup keyed by birth date. The string goes as nvarchar, and SQL Server converts it
    /// for the comparison with DOGUMTARIHI; the method description asks for year-month-day form.
    /// </summary>
    [WebMethod(Description = "Find Room IN InHouseList by Birthday (1980-11-29 formatında)")]
    public InHouseResp FindInHouseListBirthday(int HotelId, string UserName, string UserPassword, string RoomNumber, string Birthday)
    {
        DBOpenByHotelId(HotelId);
        InHouseResp resp = new InHouseResp();
        resp.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "";
        sorgu = "SELECT * FROM VW_WIFI WHERE ODANO=@P0 AND ISNULL(DOGUMTARIHI,'')=@P1 ";


        SqlCommand cmd = ParamCommand(sorgu, RoomNumber, Birthday);
        SqlDataReader dr = cmd.ExecuteReader();
        InHouse Odam = new InHouse();
        InHouse[] InHouseList = new InHouse[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > InHouseList.Length)
            {
                Array.Resize(ref InHouseList, InHouseList.Length + 1);
            }
            Odam.ResKno = ((int)dr["KNO"]);
            Odam.RoomNumber = dr["ODANO"].ToString();
            Odam.LandCode = dr["UYRUK"].ToString();
            Odam.GuestName = dr["AD"].ToString() + ' ' + dr["SOYAD"].ToString();
            Odam.ArrivalDate = Sql2WsDate(Convert.ToDateTime(dr["BASLA"]));
            Odam.DepartureDate = Sql2WsDate(Convert.ToDateTime(dr["BITIS"]));
            InHouseList[j] = Odam;
            j++;
        }
        if (InHouseList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.InHouseList = InHouseList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return resp;
    }
    /// <summary>
    /// Looks up the in-house guests of one room, narrowed by e-mail, agency reservation number or
    /// both. One row comes back per guest of each matching reservation, with dates taken from the
    /// reservation.
    /// </summary>
    [WebMethod(Description = "Find Room IN InHouseList by Email or Rez. Number")]
    public InHouseResp FindInHouseListEmailOrRezNo(int HotelId, string UserName, string UserPassword, string RoomNumber, string Email, string RezNo)
    {
        DBOpenByHotelId(HotelId);
        InHouseResp resp = new InHouseResp();
        resp.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "SELECT * FROM RES INNER JOIN REZKISI ON RES.KNO=REZKISI.KNO INNER JOIN MISAFIR ON REZKISI.MID=MISAFIR.MID WHERE RES.DURUM='I' AND RES.ODANO=@P0";
        // An empty Email or RezNo leaves its condition out, so with both empty every in-house
        // guest of the room is returned.
        if (Email != "")//Eğer email değeri kısmı boş değilse
        {
            sorgu = sorgu + " AND ISNULL(MISAFIR.EMAIL,'')=@P1 ";
        }
        if (RezNo != "")//Eğer acentanın rez.nosu değeri kısmı boş değilse
        {
            sorgu = sorgu + " AND ISNULL(RES.REZNO,'')=@P2 ";
        }

        // All three values are always attached as @P0 to @P2. A parameter the SQL does not mention
        // is sent but ignored, which keeps the numbering fixed whichever filters apply.
        SqlCommand cmd = ParamCommand(sorgu, RoomNumber, Email, RezNo);
        SqlDataReader dr = cmd.ExecuteReader();
        InHouse Odam = new InHouse();
        InHouse[] InHouseList = new InHouse[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > InHouseList.Length)
            {
                Array.Resize(ref InHouseList, InHouseList.Length + 1);
            }
            Odam.ResKno = ((int)dr["KNO"]);
            Odam.RoomNumber = dr["ODANO"].ToString();
            Odam.LandCode = dr["UYRUK"].ToString();
            Odam.GuestName = dr["AD"].ToString() + ' ' + dr["SOYAD"].ToString();
            Odam.ArrivalDate = Sql2WsDate(Convert.ToDateTime(dr["CITARIHI"]));
            Odam.DepartureDate = Sql2WsDate(Convert.ToDateTime(dr["COUTTARIHI"]));
            InHouseList[j] = Odam;
            j++;
        }
        if (InHouseList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.InHouseList = InHouseList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return resp;
    }
    [WebMethod(Description = "Find Room By GuestCardNumber")]
    public InHouseResp FindGuestCardNumber(int HotelId, string UserName, string UserPassword, string GuestCardNumber)
    {
        DBOpenByHotelId(HotelId);
        InHouseResp resp = new InHouseResp();
        resp.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "";

        sorgu = "SELECT KNO,ODANO,UYRUK,AD,SOYAD,CITARIHI,COUTTARIHI FROM QFO4_REZKISI WHERE DURUM IN('R','I') AND MKARTNO=@P0 ";

        SqlCommand cmd = ParamCommand(sorgu, GuestCardNumber.ToString());
        SqlDataReader dr = cmd.ExecuteReader();
        InHouse Odam = new InHouse();
        InHouse[] InHouseList = new InHouse[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > InHouseList.Length)
            {
                Array.Resize(ref InHouseList, InHouseList.Length + 1);
            }
            Odam.ResKno = ((int)dr["KNO"]);
            Odam.RoomNumber = dr["ODANO"].ToString();
            Odam.LandCode = dr["UYRUK"].ToString();
            Odam.GuestName = dr["AD"].ToString() + ' ' + dr["SOYAD"].ToString();
            Odam.ArrivalDate = Sql2WsDate(Convert.ToDateTime(dr["CITARIHI"]));
            Odam.DepartureDate = Sql2WsDate(Convert.ToDateTime(dr["COUTTARIHI"]));
            InHouseList[j] = Odam;
            j++;
        }
        if (InHouseList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.InHouseList = InHouseList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return resp;
    }
    /// <summary>
    /// Returns raw QFO4_REZKISI rows as a DataSet for a room and a full card number, including
    /// status O. NULL room or card values count as empty strings. No match gives "02" and a null
    /// RezList.
    /// </summary>
    [WebMethod(Description = "Find Accodommodation By Room Number and GuestCardNumber ")]
    public RezGuestResp FindRezGuestByRoomNumberAndCardNumber(int HotelId, string UserName, string UserPassword, string RoomNumber, string GuestCardNumber)
    {
        DBOpenByHotelId(HotelId);
        RezGuestResp resp = new RezGuestResp();
        WsError Err = new WsError();

        if (!UserControl(UserName, UserPassword))
        {
            Err.ErrorCode = "01";
            Err.ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error = Err;
            return resp;
        }

        string Query = "";
        Query = "SELECT * FROM QFO4_REZKISI WHERE DURUM IN('R','I','O') AND ISNULL(ODANO,'')=@P0 AND ISNULL(MKARTNO,'')=@P1 ";

        DataSet rezList = new DataSet();

        SqlDataAdapter da = new SqlDataAdapter(ParamCommand(Query, RoomNumber.ToString(), GuestCardNumber.ToString()));
        da.Fill(rezList);

        conn.Close();
        if (rezList.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Aradığınız Kayıt Yok!";
            resp.Error = Err;
            resp.RezList = null;
        }
        else
        {
            Err.ErrorMessage = "";
            resp.Error = Err;
            resp.RezList = rezList;
        }
        return resp;

    }
     

    /// <summary>
    /// Like FindGuestCardNumber, but matches the room and only the last three characters of the
    /// card number, so "345" matches every card in that room ending in 345.
    /// </summary>
    [WebMethod(Description = "Find Room By Room Number and GuestCardNumber (Last 3 digit)")]
    public InHouseResp FindGuestByRoomNumberAndCardNumber(int HotelId, string UserName, string UserPassword, string RoomNumber, string GuestCardNumber)
    {
        DBOpenByHotelId(HotelId);
        InHouseResp resp = new InHouseResp();
        resp.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "";

        sorgu = "SELECT KNO,ODANO,UYRUK,AD,SOYAD,CITARIHI,COUTTARIHI FROM QFO4_REZKISI WHERE DURUM IN('R','I') AND ISNULL(ODANO,'')=@P0 AND RIGHT(ISNULL(MKARTNO,''),3)=@P1 ";

        SqlCommand cmd = ParamCommand(sorgu, RoomNumber.ToString(), GuestCardNumber.ToString());
        SqlDataReader dr = cmd.ExecuteReader();
        InHouse Odam = new InHouse();
        InHouse[] InHouseList = new InHouse[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > InHouseList.Length)
            {
                Array.Resize(ref InHouseList, InHouseList.Length + 1);
            }
            Odam.ResKno = ((int)dr["KNO"]);
            Odam.RoomNumber = dr["ODANO"].ToString();
            Odam.LandCode = dr["UYRUK"].ToString();
            Odam.GuestName = dr["AD"].ToString() + ' ' + dr["SOYAD"].ToString();
            Odam.ArrivalDate = Sql2WsDate(Convert.ToDateTime(dr["CITARIHI"]));
            Odam.DepartureDate = Sql2WsDate(Convert.ToDateTime(dr["COUTTARIHI"]));
            InHouseList[j] = Odam;
            j++;
        }
        if (InHouseList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.InHouseList = InHouseList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return resp;
    }
    /// <summary>
    /// The same room and last-three-characters match, joined directly over RES, REZKISI and
    /// MISAFIR. It returns KNO, MID and the full card number, which WriteGuestPIN and
    /// GetGuestPINUseList take as input.
    /// </summary>
    [WebMethod(Description = "PIN: Find Room By Room Number and GuestCardNumber (Last 3 digit)")]
    public InHousePINResp FindGuestByRoomNumberAndCardNumberPIN(int HotelId, string UserName, string UserPassword, string RoomNumber, string GuestCardNumber)
    {
        DBOpenByHotelId(HotelId);
        InHousePINResp resp = new InHousePINResp();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPassword))
        {
            Err.ErrorCode="01";
            Err.ErrorMessage="Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error=Err;
            return resp;
        }

        string sorgu = "";
        sorgu = "SELECT R.KNO,RK.MID,RK.AD,RK.SOYAD,M.TEL2 AS CEPTEL, R.CITARIHI, R.COUTTARIHI, RK.MKARTNO FROM RES AS R,REZKISI AS RK,MISAFIR AS M  WHERE R.KNO=RK.KNO AND RK.MID=M.MID AND R.DURUM IN('R','I') AND ISNULL(R.ODANO,'')=@P0 AND RIGHT(ISNULL(RK.MKARTNO,''),3)=@P1 ";

        SqlCommand cmd = ParamCommand(sorgu, RoomNumber.ToString(), GuestCardNumber.ToString());
        SqlDataReader dr = cmd.ExecuteReader();

        if (dr.HasRows)
        {
            // Each row overwrites the response fields, so with several matching guests only the
            // last row read is returned. No rows give "02"; on success no error object is
            // assigned.
            while (dr.Read())
            {
                resp.KNO = ((int)dr["KNO"]);
                resp.MID = ((int)dr["MID"]);
                resp.KartNo = dr["MKARTNO"].ToString();
                resp.Ad = dr["AD"].ToString();
                resp.Soyad = dr["SOYAD"].ToString();
                resp.CiTarihi = Sql2WsDate(Convert.ToDateTime(dr["CITARIHI"]));
                resp.CoutTarihi = Sql2WsDate(Convert.ToDateTime(dr["COUTTARIHI"]));
            }
        }
        else
        {
            Err.ErrorCode="02";
            Err.ErrorMessage="Kayıt Yok!..";
            resp.Error=Err;
        }

        dr.Close();
        conn.Close();
        return resp;
    }
    /// <summary>
    /// Stores a guest's PIN in REZKISI.MPIN after confirming that KNO and MID belong to a
    /// reservation in status R or I. It then writes a LOG row whose text shows *** in place of the
    /// PIN. Returns "OK", or a message starting with "*" on failure.
    /// </summary>
    [WebMethod(Description = "Üretilen PIN Zentatorya yazılıyor")]
    public string WriteGuestPIN(int HotelId, string UserName, string UserPassword, int KNO, int MID, string PIN)
    {
        DBOpenByHotelId(HotelId);
        if (!UserControl(UserName, UserPassword))
        {
            return "* Kullanıcı Adı ya da Şifre geçersiz!";
        }
        // KNO and MID are written after a literal 0: 123 becomes 0123, read as 123, and -5 becomes
        // 0-5, which evaluates to -5.
        if (SqlLookupInt("SELECT COUNT(*) FROM RES,REZKISI WHERE RES.KNO=REZKISI.KNO AND RES.DURUM IN('R','I') AND RES.KNO=0" + KNO.ToString() + "  AND REZKISI.MID=0" + MID.ToString() + " ")==0)
        {
            return "* KNO ve MID Bilgisi Yanlış";       
        }

        SqlCommand cmd = ParamCommand("UPDATE REZKISI SET MPIN=@P0 WHERE KNO=" + KNO.ToString() + " AND MID=" + MID.ToString() + "", PIN);
        cmd.ExecuteNonQuery();
        qRun("INSERT INTO [LOG] (TARIH,SAAT,[USER],[TABLE],ISLEM,KAYITNO,DEGISIKLIK)  VALUES((SELECT MAX(TARIH) FROM PTARIH),CONVERT(NVARCHAR(8),GETDATE(),108),'WEBSERVIS','RES','PIN','" + KNO.ToString() + "','MID:" + MID.ToString() + " NEW PIN-->***')");
        conn.Close();
        return "OK";
    }

    /// <summary>
    /// Lists spending recorded with a PIN: ADISYON rows for the reservation whose MUSKARTNO starts
    /// with "**", with the "**" stripped to show the PIN. FKISINO must equal the guest's SIRA in
    /// REZKISI as one-character text, and 1 is used when no SIRA is found.
    /// </summary>
    [WebMethod(Description = "PIN kullanılarak yapılan harcamalar listesi")]
    public PINUseListResp GetGuestPINUseList(int HotelId, string UserName, string UserPassword, int KNO, int MID)
    {
        DBOpenByHotelId(HotelId);
        PINUseListResp resp = new PINUseListResp();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPassword))
        {
            Err.ErrorCode="01";
            Err.ErrorMessage="Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error=Err;
            return resp;
        }

        if (SqlLookupInt("SELECT COUNT(*) FROM RES,REZKISI WHERE RES.KNO=REZKISI.KNO AND RES.DURUM IN('R','I') AND RES.KNO=0" + KNO.ToString() + "  AND REZKISI.MID=0" + MID.ToString() +" ")==0)
        {
            Err.ErrorCode="02";
            Err.ErrorMessage="* KNO ve MID Bilgisi Yanlış";
            resp.Error=Err;
            return resp;
        }

        string sorgu = "";
        sorgu = "SELECT TARIH,D.ADI AS DEPARTMAN,REPLACE(MUSKARTNO,'**','') AS MPIN FROM ADISYON AS A,DEPART AS D "
        + " WHERE A.DEPKODU=D.KODU AND MKNO=0"+KNO.ToString()+" AND ISNULL(MUSKARTNO,'') LIKE '**%' "
        + " AND FKISINO IN( SELECT CAST(ISNULL(MAX(SIRA),1) AS NVARCHAR(1)) FROM REZKISI WHERE REZKISI.KNO=0" + KNO.ToString() + " AND REZKISI.MID=0"+ MID.ToString() +")";
        SqlCommand cmd = new SqlCommand(sorgu, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        PINUse eleman = new PINUse();
        PINUse[] List = new PINUse[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > List.Length)
            {
                Array.Resize(ref List, List.Length + 1);
            }
            eleman.Departman = dr["DEPARTMAN"].ToString();
            eleman.PIN = dr["MPIN"].ToString();
            eleman.Tarih = Sql2WsDate(Convert.ToDateTime(dr["TARIH"]));
            List[j] = eleman;
            j++;
        }
        if (List.Length > 0) //Dizi boyu sıfır değilse
        {
            resp.PINUseList = List; //Dizi dön
        }
        else
        {
            Err.ErrorCode="99";
            Err.ErrorMessage="Listenecek kayıt yok!";
            resp.Error=Err;
        }
        return resp;

    }

    /// <summary>
    /// Posts a product sale to the folio of the reservation that holds the card number. The KNO
    /// comes from QFO4_REZKISI; the note, stock id and CONFIG defaults fill a Transaction stamped
    /// with the server clock; SaveTransaction does the validation and the insert. Returns "OK" for
    /// code "00" and the error message otherwise.
    /// </summary>
    [WebMethod(Description = "Kart Numarası ile folyoya işlem gönderme")]
    public string SaveTransactionByCardNumber(int HotelId, string UserName, string UserPassword, string CardNumber, string ProductCode, float Price, int Quantity)
    {
        DBOpenByHotelId(HotelId);
        if (!UserControl(UserName, UserPassword))
        {
            return "* Kullanıcı Adı ya da Şifre geçersiz!";
        }
        // SqlLookupInt gives -1 when no reservation has the card, so the <=0 test covers both that
        // case and a KNO of 0.
        if (SqlLookupInt("SELECT KNO FROM QFO4_REZKISI WHERE DURUM IN('R','I') AND MKARTNO=@P0 ", CardNumber.ToString())<=0)
        {
            return "* Kart Numarası Tanımsız.";
        }
        string DepKNO = SqlLookupStr("SELECT KNO FROM QFO4_REZKISI WHERE DURUM IN('R','I') AND MKARTNO=@P0 ", CardNumber.ToString());
        Transaction Folyo = new Transaction();
        Folyo.FolyoNo = int.Parse(DepKNO);
        Folyo.KisiNo = "1";
        Folyo.EvrakNo = "APP";
        Folyo.Note = "App->" + SqlLookupStr("SELECT ADI FROM STOK WHERE KODU=@P0", ProductCode);
        Folyo.Tarih = Sql2WsDate(DateTime.Now);
        Folyo.Saat = Sql2WsTime(DateTime.Now);
        Folyo.DeptKodu = ReadExeIni("HOTEL", "App", "Departman Kodu", "56");
        Folyo.GelirGrupKodu = ReadExeIni("HOTEL", "App", "Gelir Grup Kodu", "36");
        Folyo.DovizKodu = ReadExeIni("HOTEL", "App", "Para Birimi", "TL");
        Folyo.DovizTutar = Price;
        Folyo.TLTutar = Folyo.DovizTutar;
        // An unknown ProductCode gives StokId -1, which SaveTransaction writes as 0-1, and a
        // missing product name leaves the note as "App->".
        Folyo.StokId = SqlLookupInt("SELECT STOKID FROM STOK WHERE KODU=@P0", ProductCode);
        Folyo.StokAdet = Quantity;
        // SaveTransaction reopens conn itself and closes it when done, so nothing after this call
        // touches the database.
        SaveTransResp Res = SaveTransaction(HotelId, UserName, UserPassword, Folyo);
        if (Res.Error.ErrorCode == "00")//İşlem başarılı
        {
            return "OK";
        }
        else
        {
            return Res.Error.ErrorMessage;
        }
    }

    /// <summary>
    /// Lists wake-up requests whose STATU is 1, with NULL counted as 0. WakeUp sets STATU to 0, so
    /// acknowledged calls disappear from later lists.
    /// </summary>
    [WebMethod(Description = "WakeUp List")]
    public WakeUpListResp GetWakeUpList(int HotelId, string UserName, string UserPassword)
    {
        DBOpenByHotelId(HotelId);
        WakeUpListResp resp = new WakeUpListResp();
        resp.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }
        string sorgu = "";
        sorgu = "SELECT * FROM WAKEUP WHERE ISNULL(STATU,0)=1";

        SqlCommand cmd = new SqlCommand(sorgu, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        WakeUp wakeUp = new WakeUp();
        WakeUp[] WakeUpList = new WakeUp[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > WakeUpList.Length)
            {
                Array.Resize(ref WakeUpList, WakeUpList.Length + 1);
            }
            wakeUp.WupId = ((int)dr["WUPID"]);
            wakeUp.RoomNumber = dr["ODANO"].ToString();
            wakeUp.Description = dr["ACIKLAMA"].ToString();
            // TARIH and SAAT are unboxed as DateTime, so a NULL in either throws; only the time of
            // day is taken from SAAT.
            wakeUp.Date = Sql2WsDate((DateTime)dr["TARIH"]);
            wakeUp.Time = Sql2WsTime((DateTime)dr["SAAT"]);
            WakeUpList[j] = wakeUp;
            j++;
        }
        if (WakeUpList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.WakeUpList = WakeUpList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return resp;
    }



    /// <summary>
    /// Returns the folio lines of a checked-in reservation from QFO4_FOLYOISL, ordered by date and
    /// transaction type, with amounts as integers in hundredths. A KNO missing from CIN gives "02".
    /// </summary>
    [WebMethod(Description = "Harcama ve Ödeme Listesi")]
    public BillResp GetBill(int HotelId, string UserName, string UserPassword, int ResKno)
    {
        DBOpenByHotelId(HotelId);
        BillResp resp = new BillResp();
        resp.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }
        SqlCommand cmd = new SqlCommand("SELECT ODANO,MADI1,MUYRUK1 FROM CIN WHERE KNO=" + ResKno.ToString(), conn);
        SqlDataReader dr = cmd.ExecuteReader();
        if (!dr.Read())
        {
            resp.Error = new WsError
            {
                ErrorCode = "02",
                    ErrorMessage = "Gönderilen RezKno Konaklayanlar Listesinde Değildir! ResKno :" + ResKno.ToString()
            }; //Hata Kodu geri döndürülür.
            return resp;
        }
        dr.Close();
        string sorgu = "";
        // Amounts are rounded to two places and multiplied by 100, so a TUTAR of 12.5 is sent as
        // 1250. BAKIYE sums every rounded BORC of the folio in FOLYOISL, so each row carries the
        // same folio balance, not a running total.
        sorgu = "SELECT TARIH, ISLEMTURUADI AS DEPART,NOTE,CAST(ROUND(TUTAR,2)*100 AS INT) AS AMOUNT,(SELECT CAST(SUM(ROUND(F.BORC,2)*100) AS INT) FROM FOLYOISL F WHERE F.FOLYONO=QFO4_FOLYOISL.FOLYONO) AS BAKIYE FROM QFO4_FOLYOISL WHERE FOLYONO=" + ResKno.ToString() + "  ORDER BY TARIH,ISLEMTURUADI";

        SqlCommand Komut = new SqlCommand(sorgu, conn);
        SqlDataReader ana = Komut.ExecuteReader();
        Bill Elek = new Bill();
        Bill[] ZentatorList = new Bill[0];
        int i = 0;
        while (ana.Read())
        {
            if ((i + 1) > ZentatorList.Length)//Dizide bulunmayan bir eleman için yer açılıyor.
            {
                Array.Resize(ref ZentatorList, ZentatorList.Length + 1);
            }
            // A NULL or unconvertible TARIH becomes an empty wsDate instead of throwing; AMOUNT
            // and BAKIYE are unboxed as int.
            Elek.Date = Sql2WsDateNull(ana["TARIH"]); //Bu satırla C#ın SQL çalışıp algılayamadığı tarih durumu algılanıyor.
            Elek.Depart = ana["DEPART"].ToString(); //Departman
            Elek.Description = ana["NOTE"].ToString(); //Açıklama
            Elek.Amount = (int)ana["AMOUNT"]; //Tutar 100 ile çarpılmış halde
            Elek.Balance = (int)ana["BAKIYE"]; //Bakiye 100 ile çarpılmış halde
            ZentatorList[i] = Elek; //Geri döndürülecek diziye yazılıyor.
            i++; //Sayaç 1 artırılıyor.
        }


        if (ZentatorList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.BillList = ZentatorList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        ana.Close();
        conn.Close();
        return resp;
    }



    /// <summary>
    /// Returns the price contracts of agencies with GONDERENTURU 3 whose BITIS is still later than
    /// the server's current time. Dates go through Sql2WsDateNull and prices through
    /// Sql2DoubleNull, so NULL columns become empty dates and zeros; ID and ACENTAID are unboxed
    /// directly.
    /// </summary>
    [WebMethod(Description = "<b>Kontrat Oku:</b><br>OtelIdsi verilen otelin fiyat anlaşmaları listesini döndürür.")]
    public KontratResponse KontratOku(int HotelId, string UserName, string UserPassword)
    {
        //OTELID 0 ise "strCon" Bağlantısı ile direk açıyor... 
        //Eğer başka bir ID ise Hotel ID ile oluşturulmuş olan connectionstring aranıyor. 
        //Örnek Other id ile aranacak olan bağlantı string   "strCon01" 

        DBOpenByHotelId(HotelId);
        KontratResponse listem = new KontratResponse();
        listem.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            listem.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            return listem;
        }

        SqlCommand cmd = new SqlCommand("SELECT * FROM ACENTA_FIYAT WHERE ACENTAID IN(SELECT ACENTAID FROM ACENTA WHERE GONDERENTURU=3)  AND BITIS>GETDATE()", conn);
        SqlDataReader dr = cmd.ExecuteReader();
        Kontrat eleman = new Kontrat();
        Kontrat[] ElemanList = new Kontrat[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > ElemanList.Length)
            {
                Array.Resize(ref ElemanList, ElemanList.Length + 1);
            }
            eleman.ID =  ((int) dr["ID"]);
            eleman.ACENTAID = ((int)dr["ACENTAID"]);
            eleman.BAS = Sql2WsDateNull(dr["BAS"]);
            eleman.BITIS = Sql2WsDateNull(dr["BITIS"]);
            eleman.DBL = Sql2DoubleNull(dr["DBL"]);
            eleman.SNG = Sql2DoubleNull(dr["SNG"]);
            eleman.TRP = Sql2DoubleNull(dr["TRP"]);
            eleman.QUAD = Sql2DoubleNull(dr["QUAD"]);
            eleman.KONTRATADI = (dr["KONTRATADI"].ToString());
            eleman.KTARIHBAS = Sql2WsDateNull(dr["KTARIHBAS"]);
            eleman.KTARIHSON = Sql2WsDateNull(dr["KTARIHSON"]);
            eleman.ODATIPI = dr["ODATIPI"].ToString();
            eleman.ODATIPLERI = dr["ODATIPLERI"].ToString();
            eleman.UYRUKLAR = dr["UYRUKLAR"].ToString();
            ElemanList[j] = eleman;
            j++;
        }
        if (ElemanList.Length > 0) //Liste boyu sıfır değilse
        {
            listem.KontratList = ElemanList; //Dizi dön
        }
        else
        {
            listem.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return listem;
    }

    /// <summary>
    /// Returns the campaigns and discounts in AKSIYON2 for the agency coded 'ONLINE' whose period
    /// end is still in the future. Each row gets a fresh Indirim, collected in a List and turned
    /// into an array at the end.
    /// </summary>
    [WebMethod(Description = "<b>İndirim Oku :</b><br>OtelIdsi verilen otelin kampanya ve indirimlerin listesini döndürür.")]
    public IndirimResponse IndirimOku(int HotelId, string UserName, string UserPassword)
    {
        DBOpenByHotelId(HotelId);
        IndirimResponse listem = new IndirimResponse();
        listem.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            listem.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            return listem;
        }

        // The agency subquery uses =, so it needs exactly one ACENTA row coded 'ONLINE'. More than
        // one raises a SQL error, and none leaves the result empty, which gives "99".
        SqlCommand cmd = new SqlCommand("SELECT * FROM AKSIYON2 WHERE ACENTAID= (SELECT ACENTAID FROM ACENTA WHERE KODU= 'ONLINE') AND PERIODSON>GETDATE()", conn);
        SqlDataReader dr = cmd.ExecuteReader();
        List<Indirim> ElemanList = new List<Indirim>();
        while (dr.Read())
        {
            Indirim eleman = new Indirim();
            eleman.ACENTAID   = ((int)dr["ACENTAID"]);
            eleman.ACIKLAMA   = (	 dr["ACIKLAMA"].ToString()	);
            eleman.AKSINDIRIMID   = ( Sql2IntNull(	 dr["AKSINDIRIMID"]	));
            eleman.AKSIYON2ID   = ( (int)	 dr["AKSIYON2ID"]	);
            eleman.AKSIYONSIRANO   = ( Sql2IntNull	(dr["AKSIYONSIRANO"])	);
            eleman.AKSIYONTANIMID   = ( 	Sql2IntNull(dr["AKSIYONTANIMID"])	);
            eleman.AKTIF   = (Sql2IntNull(	 dr["AKTIF"])	);
            eleman.BIRLIKTEUYGULANAMAZ   = (dr["BIRLIKTEUYGULANAMAZ"].ToString()	);
            eleman.BIRLIKTEUYGULANIR   = ( dr["BIRLIKTEUYGULANIR"].ToString()	);
            eleman.EKSARTLAR   = ( dr["EKSARTLAR"].ToString()	);
            eleman.FKODU   =(	 Sql2IntNull( dr["FKODU"])	);
            eleman.GECERLIGIRISGUNLERI   = (	  dr["GECERLIGIRISGUNLERI"].ToString());
            eleman.GECERLIKALISGUNLERI   = ( dr["GECERLIKALISGUNLERI"].ToString()	);
            eleman.IND   = ( 	Sql2DoubleNull(dr["IND"])	);
            eleman.KALISAGORE   = (Sql2IntNull(dr["KALISAGORE"])	);
            eleman.KODU   = (dr["KODU"].ToString()	);
            eleman.MANSECILIR   = (Sql2IntNull(dr["MANSECILIR"]));
            eleman.MAXGUN   = (dr["MAXGUN"].ToString());
            eleman.MINGELISSAYISI   = (Sql2IntNull(dr["MINGELISSAYISI"]));
            eleman.MINGUN   = (dr["MINGUN"].ToString());
            eleman.ODATIPLERI   = (dr["ODATIPLERI"].ToString());
            eleman.PERIODBAS   = (Sql2WsDateNull(dr["PERIODBAS"]));
            eleman.PERIODSON   = (Sql2WsDateNull(dr["PERIODSON"]));
            eleman.REZALISBAS   = (Sql2WsDateNull( dr["REZALISBAS"]));
            eleman.REZALISSON   = ( Sql2WsDateNull(dr["REZALISSON"]));
            eleman.TEKBASINAUYGULA   = (Sql2IntNull( dr["TEKBASINAUYGULA"]));
            eleman.UYGBASTARIH   = (Sql2WsDateNull(dr["UYGBASTARIH"]));
            eleman.UYGBITISTARIH   = ( Sql2WsDateNull(dr["UYGBITISTARIH"]));
            eleman.UYGULAMASEKLI   = ( Sql2IntNull( dr["UYGULAMASEKLI"]));
            eleman.UYRUKLAR   = ( dr["UYRUKLAR"].ToString());
            ElemanList.Add(eleman);
        }
        if (ElemanList.Count > 0) //Liste boyu sıfır değilse
        {
            listem.IndirimList = ElemanList.ToArray(); //Dizi dön
        }
        else
        {
            listem.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return listem;
    }

    /// <summary>
    /// Calls SP_GetRoomPrice for the ONLINE agency with the date range and the adult and child
    /// counts. It returns one MusaitlikFiyat per row, holding the date, room type, currency, price,
    /// room count and capacity the procedure reports.
    /// </summary>
    [WebMethod(Description = "<b>Müsaitlik ve Fiyat Oku</b> : <br> Oda tipi bazında verilen tarih aralığındaki oda müsaitliğini ve fiyatını döndürür.")]
    public MusaitlikFiyatResponse OdaMusaitlikveFiyatOku(int HotelId, wsDate Bas, wsDate Bitis, int Kisi, int Cocuk, int Cocuk2, string UserName, string UserPassword)
    {
        DBOpenByHotelId(HotelId);
        MusaitlikFiyatResponse listem = new MusaitlikFiyatResponse();
        listem.HotelId = HotelId;
        if (!UserControl(UserName, UserPassword))
        {
            listem.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            return listem;
        }

        SqlCommand cmd = new SqlCommand();
        cmd.Connection = conn;
        cmd.CommandType = CommandType.StoredProcedure;
        cmd.CommandText = "SP_GetRoomPrice";
        // Each wsDate becomes a DateTime here, so an impossible date throws
        // ArgumentOutOfRangeException before any SQL runs.
        cmd.Parameters.Add(new SqlParameter("@TARIH1",new DateTime(Bas.Year, Bas.Month, Bas.Day))); //Parametre
        cmd.Parameters.Add(new SqlParameter("@TARIH2",new DateTime(Bitis.Year, Bitis.Month, Bitis.Day))); 
        cmd.Parameters.Add(new SqlParameter("@ACENTAKODU","ONLINE")); 
        cmd.Parameters.Add(new SqlParameter("@KISI", Kisi)); 
        cmd.Parameters.Add(new SqlParameter("@CCK", Cocuk)); 
        cmd.Parameters.Add(new SqlParameter("@CCK2", Cocuk2)); 

        SqlDataReader dr = cmd.ExecuteReader();
 
        List<MusaitlikFiyat> ElemanList = new List<MusaitlikFiyat>();
        while (dr.Read())
        {
            MusaitlikFiyat eleman = new MusaitlikFiyat();
            eleman.TARIH = Sql2WsDateNull(dr["TARIH"]);
            eleman.DOVIZKODU = dr["DOVIZKODU"].ToString();
            eleman.MAXKISI = Sql2IntNull(dr["MAXKISI"]);
            eleman.ODATIPI = dr["ODATIPI"].ToString();
            eleman.PRICE = Sql2DoubleNull(dr["Price"]);
            eleman.ROOM =Sql2IntNull( dr["Room"]);
            ElemanList.Add(eleman);
        }
        if (ElemanList.Count > 0) //Liste boyu sıfır değilse
        {
            listem.MusaitlikFiyatList = ElemanList.ToArray(); //Dizi dön
        }
        else
        {
            listem.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return listem;
    }

    /// <summary>
    /// Lists every ODATIP row with its names, picture, feature texts and room and bed counts; NULL
    /// counts become 0.
    /// </summary>
    [WebMethod(Description = "<b>Oda Tiplerini Oku:</b><br>OtelIdsi verilen otelin tanımlı oda tipleri listesini döndürür.")]
    public OdaTipResponse OdaTipOku(int HotelId, string UserName, string UserPassword )
    {
        DBOpenByHotelId(HotelId);
        OdaTipResponse resp = new OdaTipResponse(); //Gönderilen nesne oluşturulur
        resp.HotelId = HotelId; //Gönderilen ID set edilir
        if (!UserControl(UserName, UserPassword))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            }; //Hata Kodu geri döndürülür.
            conn.Close();
            return resp;
        }
        string sorgu = "";
        sorgu = "SELECT * FROM ODATIP";

        SqlCommand cmd = new SqlCommand(sorgu, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        OdaTip eleman = new OdaTip();
        OdaTip[] OdaTipList = new OdaTip[0];
        int j = 0;
        while (dr.Read())
        {
            if ((j + 1) > OdaTipList.Length)
            {
                Array.Resize(ref OdaTipList, OdaTipList.Length + 1);
            }
            eleman.ODATIP  = ( dr["ODATIP"].ToString());
            eleman.ODATIPADI  = (dr["ODATIPADI"].ToString() );
            eleman.ODATIPRESIM  = (dr["ODATIPRESIM"].ToString());
            eleman.OZELLIKLERI  = (dr["OZELLIKLERI"].ToString());
            eleman.WEBOZELLIK = (dr["WEBOZELLIK"].ToString());
            eleman.SAYISI  = (	Sql2IntNull(dr["SAYISI"])	);
            eleman.YATAKSAYISI=(	Sql2IntNull(dr["YATAKSAYISI"])	);
            OdaTipList[j] = eleman;
            j++;
        }
        if (OdaTipList.Length > 0) //Liste boyu sıfır değilse
        {
            resp.OdaTipList = OdaTipList; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        dr.Close();
        conn.Close();
        return resp;
    }


    /// <summary>
    /// Lists the revenue groups ordered by code from the default connection (hotel id 0), with
    /// description and tax rate.
    /// </summary>
    [WebMethod(Description = "Tüm Gelir Gruplarının Listesine ulaşmanızı sağlar.")]
    public GetRevenueGroupListResponse GetListRevenueGroup(string UserName, string UserPass)
    {
        DBOpenByHotelId(0);
        RevenueGroup[] RevenueGroups = new RevenueGroup[0];
        GetRevenueGroupListResponse resp = new GetRevenueGroupListResponse();
        if (!UserControl(UserName, UserPass))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "SELECT KODU,ADI,KDV FROM GELIRGRUP ";
        sorgu = sorgu + " ORDER BY KODU";
        SqlCommand cmd = new SqlCommand(sorgu, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        RevenueGroup eleman = new RevenueGroup();
        int i = 0;
        while (dr.Read())
        {
            if ((i + 1) > RevenueGroups.Length)
            {
                Array.Resize(ref RevenueGroups, RevenueGroups.Length + 1);
            }
            eleman.Code = dr["KODU"].ToString();
            eleman.Desc = dr["ADI"].ToString();
            // TaxRate is assigned only when KDV prints as non-empty, so a NULL KDV leaves the
            // property as it was.
            if (!string.IsNullOrEmpty(dr["KDV"].ToString()))
            {
                eleman.TaxRate =  dr["KDV"].ToString();
            }
            RevenueGroups[i] = eleman;           
            i++;
        }
        if (RevenueGroups.Length > 0) //Liste boyu sıfır değilse
        {
            resp.RevenueGroup = RevenueGroups; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        conn.Close();
        return resp;
    }

    /// <summary>
    /// Lists the DEPART rows with TUR 'B' from the default connection, ordered by code;
    /// GetListPaymentCode runs the same query with TUR 'A'.
    /// </summary>
    [WebMethod(Description = "Tüm Gelir Departmanlarının Listesine ulaşmanızı sağlar.")]
    public GetDepartmentListResponse GetListDepartCode(string UserName, string UserPass)
    {
        DBOpenByHotelId(0);
        Department[] Departments = new Department[0];
        GetDepartmentListResponse resp = new GetDepartmentListResponse();
       
        if (!UserControl(UserName, UserPass))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "SELECT KODU,ADI FROM DEPART WHERE TUR='B'";
        sorgu = sorgu + " ORDER BY KODU";
        SqlCommand cmd = new SqlCommand(sorgu, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        Department eleman = new Department();
        int i = 0;
        while (dr.Read())
        {
            if ((i + 1) > Departments.Length)
            {
                Array.Resize(ref Departments, Departments.Length + 1);
            }
            eleman.Code = dr["KODU"].ToString();
            eleman.Desc = dr["ADI"].ToString();
            Departments[i] = eleman;
            i++;
        }
        if (Departments.Length > 0) //Liste boyu sıfır değilse
        {
            resp.Department = Departments; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        conn.Close();
        return resp;
    }

  /// <summary>
  /// Payment departments are the DEPART rows with TUR 'A'; the mapping and error codes match
  /// GetListDepartCode.
  /// </summary>
  [WebMethod(Description = "Tüm Tahsilat Departmanlarının Listesine ulaşmanızı sağlar.")]
    public GetPaymentListResponse GetListPaymentCode(string UserName, string UserPass)
    {
        DBOpenByHotelId(0);
        Department[] Departments = new Department[0];
        GetPaymentListResponse resp = new GetPaymentListResponse();


        if (!UserControl(UserName, UserPass))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                    ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            return resp;
        }
        string sorgu = "SELECT KODU,ADI FROM DEPART WHERE TUR='A'";
        sorgu = sorgu + " ORDER BY KODU";
        SqlCommand cmd = new SqlCommand(sorgu, conn);
        SqlDataReader dr = cmd.ExecuteReader();
        Department eleman = new Department();
        int i = 0;
        while (dr.Read())
        {
            if ((i + 1) > Departments.Length)
            {
                Array.Resize(ref Departments, Departments.Length + 1);
            }
            eleman.Code = dr["KODU"].ToString();
            eleman.Desc = dr["ADI"].ToString();
            Departments[i] = eleman;
            i++;
        }
        if (Departments.Length > 0) //Liste boyu sıfır değilse
        {
            resp.Department = Departments; //Dizi dön
        }
        else
        {
            resp.Error = new WsError
            {
                ErrorCode = "99",
                    ErrorMessage = "Listenecek kayıt yok!"
            }; //Hata Kodu geri döndürülür.
        }
        conn.Close();
        return resp;
    }

    /// <summary>
    /// Shortcut to getAllResByHotelId for the default hotel connection.
    /// </summary>
    [WebMethod(Description = "Bütün Konaklayan Misafirler Listesi")]
    public AllResResp getAllRes(string UserName, string UserPass, string WhereCond)
    {
        return getAllResByHotelId(UserName, UserPass, WhereCond, 0);
    }
    /// <summary>
    /// MessageName gives this method its own SOAP operation name. It returns QFO4_REZMISAFIR rows
    /// as a DataSet, optionally filtered by a condition string such as "ODANO='101' AND
    /// KISI&gt;=2", which ParamCondition turns into parameterised SQL.
    /// </summary>
    [WebMethod(MessageName = "getAllResByHotelId")]
    public AllResResp getAllResByHotelId(string UserName, string UserPass, string WhereCond, int HotelId)
    {
        DBOpenByHotelId(HotelId);
        AllResResp resp = new AllResResp();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPass))
        {
            Err.ErrorCode="01";
            Err.ErrorMessage="Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error=Err;
            return resp;
        }
        DataSet Rezervasyonlar = new DataSet();
        List<object> Degerler = new List<object>();
        string sorgu = "SELECT * FROM QFO4_REZMISAFIR ";
        // An empty condition selects the whole view. A string that ParamCondition cannot read
        // throws, and nothing in this method catches it.
        if (WhereCond.ToString() != "")
        {
            sorgu = sorgu + " WHERE " + ParamCondition(WhereCond, "AND|OR", Degerler);
        }
        SqlDataAdapter da = new SqlDataAdapter(ParamCommand(sorgu, Degerler.ToArray()));
        da.Fill(Rezervasyonlar);
        conn.Close();
        if (Rezervasyonlar.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Aradığınız Kayıt Yok!";
            resp.Error = Err;
            resp.ResList = null;
        }
        else
        {
            Err.ErrorMessage = "";
            resp.Error = Err;
            resp.ResList = Rezervasyonlar;
        }
        return resp;
    }

 /// <summary>
 /// Charges a guest's card for the unpaid share of the reservation total. It computes the amount in
 /// SQL, posts an Auth request to the bank's XML endpoint and logs each step in LOG. On approval,
 /// it records the payment as a prepayment (status R) or a folio line (status I) and updates RES.
 /// Any exception yields code "99" with its message.
 /// </summary>
 [WebMethod(Description = "Banka Ödeme Al")]
    public WsError BankaOdemeAl(string UserName, string UserPassword, string CcNo, string Exp, string Cv2, string KNo)
    {
        DBOpenByHotelId(0);
        if (!UserControl(UserName, UserPassword))
        {
            conn.Close();
            return new WsError { ErrorCode = "01", ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!" };
        }
        string Adi;
        string Durum="";
        // Name of the reservation's main guest, sent as the billing name; it is "" when none is
        // found.
        Adi = SqlLookupStr("SELECT ADI FROM MISAFIR WHERE MID IN(SELECT MID1 FROM RES WHERE KNO=@P0)", KNo.ToString());
        // Share of the total to collect, in percent, read from CONFIG with "35" inserted when
        // missing; the text is placed into the SQL as it is.
        string OdemeOran = ReadExeIni("HOTEL", "Online Banka Odeme", "Banka Odeme Orani Yuzde", "35");
        // The amount due is (TOPLAMT * share / 100 - amount already prepaid), converted with
        // today's rate and rounded up to a multiple of 10. REZONODEME stores payments as
        // negatives, so SUM*-1 is the amount paid. With TOPLAMT 1000, share 35, 100 paid and rate
        // 2.5: (350 - 100) * 2.5 = 625, /10 = 62.5, CEILING 63, times 10 = 630. No RES row gives
        // -1.
        int KalanBorc = SqlLookupInt("SELECT CEILING((RES.TOPLAMT*" + OdemeOran + "/100.00-(SELECT ISNULL(SUM(REZONODEME.TUTAR),0)*-1  FROM REZONODEME WHERE REZONODEME.KNO=RES.KNO))*dbo.FNGET_KUR(GETDATE(),RES.DOVIZKODU,3)/10.0)*10 ODENECEK FROM RES WHERE KNO=@P0", KNo.ToString());
        // Tutar is the same integer with two decimals and a dot (630 gives "630.00") for use
        // inside SQL text.
        string Tutar = String.Format("{0:0.00}",KalanBorc).Replace(',', '.');
        // The order id joins year, month, day, 12-hour hour, minute and the AM/PM designator with
        // the reservation number, so two calls for the same KNO within one minute produce the same
        // id.
        string order = System.DateTime.Now.ToString("yyyyMMddhhmmtt") +"_"+ KNo.ToString();
        qRun("INSERT INTO [LOG] (TARIH,SAAT,[USER],ISLEM,[TABLE],DEGISIKLIK,KAYITNO,ICERIK1)  VALUES((SELECT MAX(TARIH) FROM PTARIH),CONVERT(NVARCHAR(11),GETDATE(),108),'WEBSERVIS','BANKAODEME','RES','Bankaya Bağlanılıyor',@P0,'Bankaya Bağlanılıyor')", KNo.ToString());
     

        WsError retListem = new WsError();
        
        try // Test etme anında güvenlik sertifikaları sebebi ile hata almamak için try-catch ile deniyoruz. 
        {

            // Endpoint, API user, password and client id all come from CONFIG under the same
            // section, and each default is inserted on first read.
            WebRequest req = WebRequest.Create(ReadExeIni("HOTEL", "Online Banka Odeme", "Banka URL", "https://testsanalpos.est.com.tr/servlet/cc5ApiServer"));

            req.Method = "POST";

            // Card number, expiry, CVV and guest name are concatenated into the XML as they are,
            // and Total is the integer KalanBorc.
            string xmlRequest ="<?xml version=\"1.0\" encoding=\"ISO-8859-9\"?>" +
  "<CC5Request>" +
  "<Name>"+ ReadExeIni("HOTEL", "Online Banka Odeme", "Name", "<api-user>") + "</Name>" +
  "<Password>"+ ReadExeIni("HOTEL", "Online Banka Odeme", "Password", "<api-password>") + "</Password>" +
  "<ClientId>"+ ReadExeIni("HOTEL", "Online Banka Odeme", "ClientId", "<client-id>") + "</ClientId>" +
  "<Mode>P</Mode>" +
  "<OrderId>"+order+"</OrderId>" +
  "<Type>Auth</Type> " +
  "<Number>"+CcNo+"</Number> " +
  "<Expires>"+Exp+"</Expires> " +
  "<Cvv2Val>"+Cv2+"</Cvv2Val>" +
  "<Total>"+KalanBorc+"</Total> " +
  "<Currency>949</Currency> " +
  "<BillTo>"+
  "<Name>"+Adi+"</Name> " +
  "</BillTo>" +
  "<ShipTo> </ShipTo> " +
  "<Extra> </Extra> " +
  "</CC5Request>";
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(xmlRequest);
            req.ContentType = "text/xml";
            req.ContentLength = bytes.Length;
            Stream os = req.GetRequestStream();
            os.Write(bytes, 0, bytes.Length);
            os.Close();
            WebResponse resp = req.GetResponse();
            os = resp.GetResponseStream();
            StreamReader sr = new StreamReader(os);
            String RetStr = sr.ReadToEnd();
            qRun("INSERT INTO [LOG] (TARIH,SAAT,[USER],ISLEM,[TABLE],DEGISIKLIK,KAYITNO,ICERIK1)  VALUES((SELECT MAX(TARIH) FROM PTARIH),CONVERT(NVARCHAR(11),GETDATE(),108),'WEBSERVIS','BANKAODEME','RES','Bankadan Gelen Cevap',@P0,@P1)", KNo.ToString(), RetStr);

            // The raw response is logged before parsing. First() throws when an element is
            // missing, and the catch below turns that into code "99" with the exception message.
            XDocument doc = XDocument.Parse(RetStr);
            String Cevap = doc.Descendants("CC5Response").Descendants("Response").First().Value;
            // Only a Response value of exactly "Approved" counts as paid. AuthCode becomes the
            // provision number written into the payment records.
            if (Cevap == "Approved")
            {
                retListem.ErrorCode = "00";
                retListem.ErrorMessage = "Ödeme Alındı";
                String ProvNo = doc.Descendants("CC5Response").Descendants("AuthCode").First().Value;
                string kesSQL = "";
                // Reads the reservation's DURUM. With several rows the last one read wins; with
                // none, Durum stays "" and no payment row is written below.
                SqlCommand komut = ParamCommand("SELECT  dbo.FNGET_KUR(GETDATE(),RES.DOVIZKODU,3) AS GUNLUKKUR,* FROM RES WHERE KNO=@P0", KNo.ToString());
                        SqlDataReader dr = komut.ExecuteReader();
                        while (dr.Read())
                        {
                            Durum = dr["DURUM"].ToString();
                        }
                // Status R: the REZONODEME counter in SAYACLAR is set to MAX(ONODEMEID)+1 and read
                // back as the new id. Both counter updates run before the insert built here
                // executes, so each sets the same value, and the inserted ONODEMEID equals it. The
                // amount is stored as a negative TL value.
                if (Durum == "R")
                {
                    //Otele gelmemişse rezervasyon sayfasının tablolarına gitsin.
                    qRun("UPDATE SAYACLAR SET SIRANO = (SELECT MAX(ONODEMEID)+1 FROM REZONODEME) WHERE TABLENAME='REZONODEME'");
                    string OnOdemeId = SqlLookupStr("SELECT SIRANO FROM SAYACLAR  WITH (NOLOCK) WHERE TABLENAME='REZONODEME'");
                    kesSQL = "INSERT INTO REZONODEME (ONODEMEID,KNO,TARIH,DEPARTMAN,KISINO,ACIKLAMA,TUTAR,DOVIZKODU,DOVIZTUTAR,YETKILI,KurNo)  VALUES(" + OnOdemeId + ",@P0,(SELECT MAX(TARIH) FROM PTARIH),'" + ReadExeIni("HOTEL", "Online Banka Odeme", "Departman Kodu", "63") + "','A','IVR Ödeme Prov.No:'+@P1," + Tutar + "*-1,'TL'," + Tutar + "*-1,'WEBSERVIS',3)";
                    qRun("UPDATE SAYACLAR SET SIRANO = (SELECT MAX(ONODEMEID)+1 FROM REZONODEME) WHERE TABLENAME='REZONODEME'");
                }
                else if (Durum == "I")
                {
                    //Otele gelmişse folyo tablolarına gitsin.
                    kesSQL = "INSERT INTO FOLYOISL (FOLYONO,ILKKNO,TARIH,SAAT,DEPT,KISINO,ENO,NOTE,BORC,DOVIZKODU,DOVIZTUTAR,YETKILI)  VALUES(@P0,@P0,(SELECT MAX(TARIH) FROM PTARIH),GETDATE(),'" + ReadExeIni("HOTEL", "Online Banka Odeme", "Departman Kodu", "63") + "','A',@P1,'Online Banka Ödeme Prov.No:'+@P1," + Tutar + "*-1,'TL'," + Tutar + "*-1,'WEBSERVIS')";
                }
                if (kesSQL != "") { qRun(kesSQL, KNo.ToString(), ProvNo); }
                qRun("INSERT INTO [LOG] (TARIH,SAAT,[USER],ISLEM,[TABLE],DEGISIKLIK,KAYITNO,ICERIK1)  VALUES((SELECT MAX(TARIH) FROM PTARIH),CONVERT(NVARCHAR(11),GETDATE(),108),'WEBSERVIS','BANKAODEME','RES','Ödeme Alındı. Tutar=" + Tutar + " TL',@P0,@P1)", KNo.ToString(), RetStr);
                // RES gets REZDURUMID 60, the paid amount as ONODEME and the current hotel date
                // from PTARIH as ONODEMETARIHI.
                qRun("UPDATE RES SET REZDURUMID=60,ONODEME=" + Tutar + ",ONODEMETARIHI=(SELECT MAX(TARIH) FROM PTARIH) WHERE KNO=@P0", KNo.ToString());
                // Every digit followed by at least four more digits is replaced, so "123456789" is
                // stored as "*****6789".
                qRun("INSERT INTO REZKREDIKARTI (KNO,KARTNO,KARTSONKULLANMA) VALUES(@P0,@P1,@P2)", KNo.ToString(), Regex.Replace(CcNo, @"\d(?=\d{4})", "*"), Exp); // Kart numarasının son 4 hanesi saklanır, CVV2 saklanmaz.
            }
            else
            {
                // A declined request reports the bank's ERRORCODE and ErrMsg; the log row keeps
                // the first 100 characters of that message together with the raw response.
                retListem.ErrorCode = "99";
                retListem.ErrorMessage = "Banka Hata, Kod:" + doc.Descendants("CC5Response").Descendants("ERRORCODE").First().Value + " Mesaj:" + doc.Descendants("CC5Response").Descendants("ErrMsg").First().Value;
                qRun("INSERT INTO [LOG] (TARIH,SAAT,[USER],ISLEM,[TABLE],DEGISIKLIK,KAYITNO,ICERIK1)  VALUES((SELECT MAX(TARIH) FROM PTARIH),CONVERT(NVARCHAR(11),GETDATE(),108),'WEBSERVIS','BANKAODEME','RES',LEFT(@P0,100),@P1,@P2)", retListem.ErrorMessage, KNo.ToString(), RetStr);
            }

        
        }
        catch(System.Exception hata)
        {
                // Any failure, whether in the HTTP call, the SQL or a missing XML element, ends
                // here with code "99". Rows already written, such as the log entries, stay in the
                // database.
                retListem.ErrorCode = "99";
                retListem.ErrorMessage = hata.Message;

        }


        
       return retListem;

    }

    /// <summary>
    /// Returns products joined to their departments through view QPOS_URUN_DEPART, which is created
    /// on first use, optionally filtered through ParamCondition. No rows give "02" and a null
    /// tItems.
    /// </summary>
    [WebMethod(Description = "Tanımlı Ürünler Listesi.")]
    public POSItemResp GetListPOSItems(string UserName, string UserPass, string WhereCond)
    {
        DBOpenByHotelId(0);
        POSItemResp resp = new POSItemResp();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPass))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            resp.tItems = null;
            conn.Close();
            return resp;
        }
        // OBJECT_ID is NULL for a missing view, and ISNULL turns that into 0, which triggers
        // creation. A product joins every department whose code appears anywhere inside its
        // SDEPART text, so a product listed for two departments returns two rows.
        if (SqlLookupInt("SELECT ISNULL(OBJECT_ID('QPOS_URUN_DEPART'),0) AS OID") == 0)
            qRun("CREATE VIEW QPOS_URUN_DEPART AS "
                            + "SELECT D.KODU AS DEPKODU,S.STOKID,S.KODU,S.GRUP,SG.ADI AS URUNGRUP,S.ADI,S.SFIYAT1 AS FIYAT FROM STOK AS S "
                            + "INNER JOIN STOKGRUP AS SG ON SG.KODU=S.GRUP "
                            + " INNER JOIN DEPART AS D ON S.SDEPART LIKE '%'+D.KODU+'%'");

        DataSet Urunler = new DataSet();
        string sorgu = "SELECT * FROM QPOS_URUN_DEPART";
        List<object> Degerler = new List<object>();
        if (WhereCond.ToString() != "")
            sorgu = sorgu + " WHERE " + ParamCondition(WhereCond, "AND|OR", Degerler);
        SqlCommand cmd = ParamCommand(sorgu, Degerler.ToArray());
        SqlDataAdapter da = new SqlDataAdapter(cmd);
        da.Fill(Urunler);
        if (Urunler.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Aradığınız Kayıt Yok!";
            resp.Error = Err;
            resp.tItems = null;
        }
        else
        {
            Err.ErrorMessage = "00";
            resp.Error = Err;
            resp.tItems = Urunler;
        }
        conn.Close();
        return resp;
    }

    /// <summary>
    /// Uses the same view and filter as GetListPOSItems, but returns distinct pairs of product
    /// group code and name.
    /// </summary>
    [WebMethod(Description = "Tanımlı Ürünler Grupları Listesi.")]
    public POSItemResp GetListPOSItemGroup(string UserName, string UserPass, string WhereCond)
    {
        DBOpenByHotelId(0);
        POSItemResp resp = new POSItemResp();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPass))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            resp.tItems = null;
            conn.Close();
            return resp;
        }

        if (SqlLookupInt("SELECT ISNULL(OBJECT_ID('QPOS_URUN_DEPART'),0) AS OID") == 0)
            qRun("CREATE VIEW QPOS_URUN_DEPART AS "
                            + "SELECT D.KODU AS DEPKODU,S.STOKID,S.KODU,S.GRUP,SG.ADI AS URUNGRUP,S.ADI,S.SFIYAT1 AS FIYAT FROM STOK AS S "
                            + "INNER JOIN STOKGRUP AS SG ON SG.KODU=S.GRUP "
                            + " INNER JOIN DEPART AS D ON S.SDEPART LIKE '%'+D.KODU+'%'");

        DataSet UrunlerGruplar = new DataSet();
        // The WHERE filter applies to the view rows before DISTINCT, so a condition may use any
        // view column, such as DEPKODU, to get the groups of one department.
        string sorgu = "SELECT DISTINCT GRUP,URUNGRUP FROM QPOS_URUN_DEPART";
        List<object> Degerler = new List<object>();
        if (WhereCond.ToString() != "")
            sorgu = sorgu + " WHERE " + ParamCondition(WhereCond, "AND|OR", Degerler);
        SqlCommand cmd = ParamCommand(sorgu, Degerler.ToArray());
        SqlDataAdapter da = new SqlDataAdapter(cmd);
        da.Fill(UrunlerGruplar);
        if (UrunlerGruplar.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Aradığınız Kayıt Yok!";
            resp.Error = Err;
            resp.tItems = null;
        }
        else
        {
            Err.ErrorMessage = "00";
            resp.Error = Err;
            resp.tItems = UrunlerGruplar;
        }
        conn.Close();
        return resp;
    }

    /// <summary>
    /// Lists POS tables together with any open check. It full-outer-joins ADISYON, minus table
    /// numbers starting with Z, against the MASALAR layout, so both empty tables and checks on
    /// tables missing from MASALAR appear.
    /// </summary>
    [WebMethod(Description = "POS da açık masalar Listesi.")]
    public POSOpenTable GetListPOSOpenTable(string UserName, string UserPass, string WhereCond)
    {
        DBOpenByHotelId(0);
        POSOpenTable resp = new POSOpenTable();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPass))
        {
            resp.Error = new WsError
            {
                ErrorCode = "01",
                ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!"
            };
            resp.tTables = null;
            conn.Close();
            return resp;
        }

        DataSet Masalar = new DataSet();
        // ISNULL takes MASANO from the check when one exists and from MASALAR otherwise. ANO joins
        // check number and waiter code with a space. The outer query is wrapped as TBL so
        // WhereCond can name its columns.
        string sorgu = "SELECT * FROM (SELECT DEPART,ISNULL(A.MASANO,M.MASANO)AS MASANO,M.ACIKLAMA,ASAATI,XPOS,YPOS,KISIS,STATU,KISI AS ADISYONKISI,ANO,TOPLAM,FISCOUNTER FROM   " +
                        "( SELECT DEPKODU,ASAATI,MASANO,KISI,TOPLAM,ADISYONNO+' '+GARSONKODU AS ANO,FISCOUNTER FROM ADISYON WHERE  MASANO NOT LIKE 'Z%') A  FULL OUTER JOIN    " +
                        "(SELECT DEPART,MASANO,KISIS,XPOS,YPOS,STATU,ACIKLAMA FROM MASALAR  ) M ON A.MASANO=M.MASANO AND A.DEPKODU=M.DEPART) TBL ";
        List<object> Degerler = new List<object>();
        if (WhereCond.ToString() != "")
            sorgu = sorgu + " WHERE " + ParamCondition(WhereCond, "AND|OR", Degerler);
        // The final SQL text, with parameter names in place of values, is appended to the same log
        // file that LogaEkle writes.
        StreamWriter sw2 = File.AppendText("c:\\WsLog.txt");
        sw2.WriteLine(sorgu);
        sw2.Close();
        SqlCommand cmd = ParamCommand(sorgu, Degerler.ToArray());
        SqlDataAdapter da = new SqlDataAdapter(cmd);
        da.Fill(Masalar);
        if (Masalar.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Aradığınız Kayıt Yok!";
            resp.Error = Err;
            resp.tTables = null;
        }
        else
        {
            Err.ErrorMessage = "00";
            resp.Error = Err;
            resp.tTables = Masalar;
        }
        conn.Close();
        return resp;
    }



    /// <summary>
    /// Shortcut to the overload below for the default hotel connection.
    /// </summary>
    [WebMethod(Description = "Bütün Misafirler Listesi")]
    public AllResGuest getAllGuest(string UserName, string UserPass, string WhereCond)
    {
        return getAllGuest(UserName, UserPass, WhereCond, 0);
    }
    /// <summary>
    /// Returns MISAFIR rows as a DataSet, filtered through ParamCondition when WhereCond is not
    /// empty; MessageName keeps this overload a separate SOAP operation.
    /// </summary>
    [WebMethod(MessageName = "getAllGuestByHotelId")]
    public AllResGuest getAllGuest(string UserName, string UserPass, string WhereCond, int HotelId)
    {
        DBOpenByHotelId(HotelId);
        AllResGuest resp = new AllResGuest();
        WsError Err = new WsError();
        if (!UserControl(UserName, UserPass))
        {
            Err.ErrorCode="01";
            Err.ErrorMessage="Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error=Err;
            return resp;
        }
        DataSet Misafirler = new DataSet();
        List<object> Degerler = new List<object>();
        string sorgu = "SELECT * FROM MISAFIR ";
        if (WhereCond.ToString() != "")
        {
            sorgu = sorgu + " WHERE " + ParamCondition(WhereCond, "AND|OR", Degerler);
        }
        SqlDataAdapter da = new SqlDataAdapter(ParamCommand(sorgu, Degerler.ToArray()));
        da.Fill(Misafirler);
        conn.Close();
        if (Misafirler.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Aradığınız Kayıt Yok!";
            resp.Error = Err;
            resp.GuestList = null;
        }
        else
        {
            Err.ErrorMessage = "";
            resp.Error = Err;
            resp.GuestList = Misafirler;
        }
        return resp;
    }

 /// <summary>
 /// Updates columns of one MISAFIR row from an assignment string, which ParamCondition parses with
 /// a comma joiner into parameterised SET clauses. Rejected credentials give "01" and a missing MID
 /// gives "02". Any exception, including an unreadable string, is caught as "99" with its message.
 /// </summary>
 [WebMethod(Description = "Misafir bilgilerini güncellemek için kullanılır.")]
    public WsError MisafirUpdate(string UserName, string UserPassword, int Mid, string UpdateStr)
    {

        DBOpenByHotelId(0);
        WsError resp = new WsError();
        try
        {
            if (!UserControl(UserName, UserPassword))
            {
                resp.ErrorCode = "01";
                resp.ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!";
                return resp;
            }

            SqlCommand cmd = new SqlCommand("SELECT * FROM MISAFIR WHERE MID=" + Mid.ToString(), conn);
            SqlDataReader dr = cmd.ExecuteReader();
            if (!dr.Read())
            {
                resp.ErrorCode = "02";
                resp.ErrorMessage = "Gönderilen WakeUp Id si Sistmde Kayıtlı Değildir! Misafir Id :" + Mid.ToString();
                conn.Close();
                return resp;
            }
            List<object> Degerler = new List<object>();
            // With "AD='X',TEL1='5'" the statement becomes UPDATE MISAFIR SET AD = @P0 , TEL1 =
            // @P1 followed by the WHERE on MID, with "X" and "5" sent as @P0 and @P1.
            SqlCommand cmd2 = ParamCommand("UPDATE MISAFIR SET " + ParamCondition(UpdateStr, ",", Degerler) + " WHERE MID=" + Mid.ToString(), Degerler.ToArray());
            cmd2.ExecuteNonQuery();
            resp.ErrorCode = "00";
            resp.ErrorMessage = "İşlem Tamamlandı.";
            conn.Close();
            return resp;
        }
        catch (Exception hat)
        {
            resp.ErrorCode = "99";
            resp.ErrorMessage = "Hata:" + hat.Message;
            conn.Close();
            return resp;
        }
    }


        /// <summary>
        /// Lists guests for CRM whose update time in view QWS_MISAFIR is on or after the given
        /// date; the view is created on first use.
        /// </summary>
        [WebMethod(Description = "CRM için Misafir Bilgilerini Listeler.")]
    public AllResGuest GetCRMGuestList(string UserName,  string Password,string updateDate)
    {
        DBOpenByHotelId(0);
        AllResGuest resp = new AllResGuest();
        WsError Err = new WsError();
        // User "abc" is looked up as KODU "CRMabc", so CRM callers need their own USER rows.
        if (!UserControl(  "CRM"+UserName, Password))
        {
            Err.ErrorCode = "01";
            Err.ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error = Err;
            return resp;
        }
        DateTime outDate;
       // An empty string, or text that DateTime.TryParse rejects under the server culture, returns
       // "03" before any query runs.
       if ( updateDate.ToString()=="" || DateTime.TryParse(updateDate, out outDate)==false)
       {
            Err.ErrorCode = "03";
            Err.ErrorMessage = "Girilen Tarih geçersiz!";
            resp.Error = Err;
            return resp;
       }

        // When GUNCELLEMETARIHI is NULL, the view uses the latest LOG date plus time for that
        // guest instead; a guest with neither has NULL and fails the >= filter. Quotes inside the
        // view text are doubled because the text is itself a string literal.
        SqlCommand cmd2 = new SqlCommand(("IF (select COUNT(*) from sys.objects where type='V' and name='QWS_MISAFIR')=0  exec sp_sqlexec 'CREATE VIEW QWS_MISAFIR "
            + "AS SELECT MID,AD,SOYAD,DOGUMTARIHI,DOGUMYERI,CINSIYETI,ADRES1+ISNULL('' ''+ADRES2,'''') AS ADRES,SEHIR,ULKE,UYRUK,EMAIL,TEL3 AS CEPTEL"
            + ", ISNULL(GUNCELLEMETARIHI,(SELECT MAX(TARIH+SAAT) FROM [LOG] WHERE [TABLE]=''MISAFIR'' AND KAYITNO=CAST(MID AS NVARCHAR(10)))) as GUNCELLEMETARIHI "
            + " FROM MISAFIR' "), conn);
        cmd2.ExecuteNonQuery();


        DataSet Misafirler = new DataSet();
        string sorgu = "SELECT * FROM QWS_MISAFIR ";
        sorgu = sorgu+ " WHERE GUNCELLEMETARIHI>='" + updateDate + "'";
        SqlDataAdapter da = new SqlDataAdapter(sorgu, conn);
        da.Fill(Misafirler);
        conn.Close();
        if (Misafirler.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Listelenecek Kayıt Yok!";
            resp.Error = Err;
            resp.GuestList = null;
        }
        else
        {
            Err.ErrorMessage = "";
            resp.Error = Err;
            resp.GuestList = Misafirler;
        }
        return resp;
    }

    /// <summary>
    /// Lists reservations for CRM from view QWS_RES whose latest LOG entry is on or after the given
    /// date, with the same credential prefix and date validation as GetCRMGuestList.
    /// </summary>
    [WebMethod(Description = "CRM için Rezervasyonları Listeler.")]
    public AllResResp GetCRMRezList(string UserName, string Password, string updateDate)
    {

        DBOpenByHotelId(0);
        AllResResp resp = new AllResResp();
        WsError Err = new WsError();
        if (!UserControl("CRM"+UserName, Password))
        {
            Err.ErrorCode = "01";
            Err.ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error = Err;
            return resp;
        }
        DateTime outDate;
        if (updateDate.ToString() == "" || DateTime.TryParse(updateDate, out outDate) == false)
        {
            Err.ErrorCode = "03";
            Err.ErrorMessage = "Girilen Tarih geçersiz!";
            resp.Error = Err;
            return resp;
        }
        // The view flattens guests 2 to 10 of each reservation into MID2 to MID10, with 0 where a
        // position is empty. UPDATEDATE comes from the newest LOG row of the reservation, so a
        // reservation with no LOG row has NULL and never matches the filter. FreeStay is 1 when
        // KAYNAK is 'COMP' and VIP is 'VIP7', and rooms starting with T are left out.
        SqlCommand cmd2 = new SqlCommand( ("IF (select COUNT(*) from sys.objects where type='V' and name='QWS_RES')=0  exec sp_sqlexec 'CREATE VIEW QWS_RES AS SELECT KNO,DURUM,CITARIHI,COUTTARIHI,ODANO,VODATIPI AS ODATIPI,ODAFIYATI,DOVIZKODU,MADI1 AS "+
                                          "MISAFIRLER,ACENTA,MID1, (SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=2 AND REZKISI.KNO=QRES.KNO) AS MID2, "+
                                          "(SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=3 AND REZKISI.KNO=QRES.KNO) AS MID3, "+
                                          "(SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=4 AND REZKISI.KNO=QRES.KNO) AS MID4, "+
                                          "(SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=5 AND REZKISI.KNO=QRES.KNO) AS MID5, "+
                                          "(SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=6 AND REZKISI.KNO=QRES.KNO) AS MID6, "+
                                          "(SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=7 AND REZKISI.KNO=QRES.KNO) AS MID7, "+
                                          "(SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=8 AND REZKISI.KNO=QRES.KNO) AS MID8, "+
                                          "(SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=9 AND REZKISI.KNO=QRES.KNO) AS MID9, " +
                                          "(SELECT ISNULL(MAX(MID),0) FROM REZKISI WHERE SIRA=10 AND REZKISI.KNO=QRES.KNO) AS MID10, "+
                                          "(SELECT MAX(TARIH+SAAT) FROM [LOG] WHERE [TABLE]=''RES'' AND KAYITNO=CAST(QRES.KNO AS NVARCHAR(10))) AS UPDATEDATE,"+
                                          "   MARKET, case when KAYNAK=''COMP'' AND VIP=''VIP7'' THEN 1 else 0 END AS  FreeStay "+
                                          "  FROM QRES WHERE ODANO NOT LIKE ''T%'' ' "), conn);
        cmd2.ExecuteNonQuery();

        DataSet Rezervasyonlar = new DataSet();
        string sorgu = "SELECT * FROM QWS_RES ";
        sorgu = sorgu+ " WHERE UPDATEDATE>='" + updateDate + "' ";


        SqlDataAdapter da = new SqlDataAdapter(sorgu, conn);
        da.Fill(Rezervasyonlar);
        conn.Close();
        if (Rezervasyonlar.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Listelenecek Kayıt Yok!";
            resp.Error = Err;
            resp.ResList = null;
        }
        else
        {
            Err.ErrorMessage = "";
            resp.Error = Err;
            resp.ResList = Rezervasyonlar;
        }
        return resp;
    }
    /// <summary>
    /// CRM variant of the agency list: view QWS_CRM_ACENTA gives ACENTAID, KODU and UNVANI English
    /// column names and is created on first use.
    /// </summary>
    [WebMethod(Description = "Otelin Tanımlı Acenta Listesini döndürür.")]
    public AgencyListResponse GetCRMAgencyList(string UserName, string UserPass)
    {
        DBOpenByHotelId(0);
        AgencyListResponse resp = new AgencyListResponse();
        WsError Err = new WsError();
        if (!UserControl( "CRM"+UserName, UserPass))
        {
            Err.ErrorCode = "01";
            Err.ErrorMessage = "Kullanıcı Adı ya da Şifre geçersiz!";
            resp.Error = Err;
            return resp;
        }

        SqlCommand cmd2 = new SqlCommand(("IF (select COUNT(*) from sys.objects where type='V' and name='QWS_CRM_ACENTA')=0  exec sp_sqlexec 'CREATE VIEW QWS_CRM_ACENTA AS SELECT ACENTAID AS AgencyId, KODU AS AgencyCode, UNVANI AS AgencyName FROM ACENTA '"), conn);
        cmd2.ExecuteNonQuery();


        DataSet Acentalar = new DataSet();
        string sorgu = "SELECT * FROM QWS_CRM_ACENTA ";

        SqlDataAdapter da = new SqlDataAdapter(sorgu, conn);
        da.Fill(Acentalar);
        conn.Close();
        if (Acentalar.Tables[0].Rows.Count == 0)
        {
            Err.ErrorCode = "02";
            Err.ErrorMessage = "Aradığınız Kayıt Yok!";
            resp.Error = Err;
            resp.AgencyList = null;
        }
        else
        {
            Err.ErrorMessage = "";
            resp.Error = Err;
            resp.AgencyList = Acentalar;
        }
        return resp;
    }

    /// <summary>
    /// Answers "OK" without opening a connection or checking credentials, so it shows only that the
    /// service responds.
    /// </summary>
    [WebMethod(Description = "Ping test")]
    public string Ping()
    {
        return "OK";
    }
}
