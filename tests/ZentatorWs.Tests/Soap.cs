using System.Text;
using System.Xml.Linq;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Calls ZentatorWs through its SOAP 1.1 endpoint, as the booking channels and interfaces do.</summary>
public static class Soap
{
    public const string Url = "http://127.0.0.1:8080/ZentatorWs.asmx";
    public const string User = "WS", Password = "1234";
    public static readonly XNamespace Ns = "http://www.velmeria.example/ZentatorWs/";
    static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly HttpClient Http = new() { Timeout = TimeSpan.FromMinutes(3) };

    /// <summary>Posts method with the properties of parameters (nested objects become nested elements)
    /// and returns its result element; a SOAP fault throws with its message.</summary>
    public static XElement Call(string method, object parameters)
    {
        var body = new XElement(Envelope + "Envelope", new XElement(Envelope + "Body", new XElement(Ns + method, Elements(parameters))));
        var request = new HttpRequestMessage(HttpMethod.Post, Url) { Content = new StringContent(body.ToString(), Encoding.UTF8, "text/xml") };
        // SOAP 1.1 requires the SOAPAction header, quoted and formed as namespace plus method
        // name.
        request.Headers.Add("SOAPAction", "\"" + Ns + method + "\"");
        // The body is parsed whatever the HTTP status, because a SOAP 1.1 fault arrives with
        // status 500.
        var answer = XDocument.Parse(Http.Send(request).Content.ReadAsStringAsync().Result);
        var fault = answer.Descendants(Envelope + "Fault").FirstOrDefault();
        if (fault != null) throw new InvalidOperationException(fault.Element("faultstring")?.Value);
        // Single throws if the result element is missing or repeated.
        return answer.Descendants(Ns + method + "Result").Single();
    }

    /// <summary>
    /// Numbers are written in invariant culture, so 25.5f is sent as "25.5" whatever the machine's
    /// culture. Any other value becomes nested elements.
    /// </summary>
    static IEnumerable<XElement> Elements(object parameters) =>
        parameters.GetType().GetProperties().Select(p => p.GetValue(parameters) switch
        {
            string or int or float or double => new XElement(Ns + p.Name, Convert.ToString(p.GetValue(parameters), System.Globalization.CultureInfo.InvariantCulture)),
            var nested => new XElement(Ns + p.Name, Elements(nested)),
        });

    /// <summary>The text at a path of child names such as "Error/ErrorCode", or null.</summary>
    public static string Get(this XElement element, string path) =>
        path.Split('/').Aggregate(element, (e, name) => e?.Elements().FirstOrDefault(c => c.Name.LocalName == name))?.Value;

    /// <summary>The elements of a list in a result, such as "RoomTypes".</summary>
    public static List<XElement> Items(this XElement element, string list) =>
        element.Element(Ns + list)?.Elements().ToList() ?? new List<XElement>();

    /// <summary>A wsDate element of a result as a date.</summary>
    public static DateOnly DateOf(this XElement element, string name) =>
        new(int.Parse(element.Get(name + "/Year")), int.Parse(element.Get(name + "/Month")), int.Parse(element.Get(name + "/Day")));

    /// <summary>A wsDate parameter.</summary>
    public static object WsDate(int year, int month, int day) => new { Day = day, Month = month, Year = year };

    /// <summary>The rows of a DataSet in a result.</summary>
    public static List<XElement> Rows(this XElement element) =>
        element.Descendants().Where(e => e.Name.LocalName == "Table").ToList();
}
