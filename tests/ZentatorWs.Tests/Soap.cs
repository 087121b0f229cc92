using System.Text;
using System.Xml.Linq;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Calls ZentatorWs through its SOAP 1.1 endpoint, as the booking channels and interfaces do.</summary>
public static class Soap
{
    public const string Url = "http://127.0.0.1:8080/ZentatorWs.asmx";
    public static readonly XNamespace Ns = "http://www.velmeria.example/ZentatorWs/";
    static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly HttpClient Http = new() { Timeout = TimeSpan.FromMinutes(3) };

    /// <summary>Posts method with the properties of parameters (nested objects become nested elements)
    /// and returns its result element; a SOAP fault throws with its message.</summary>
    public static XElement Call(string method, object parameters)
    {
        var body = new XElement(Envelope + "Envelope", new XElement(Envelope + "Body", new XElement(Ns + method, Elements(parameters))));
        var request = new HttpRequestMessage(HttpMethod.Post, Url) { Content = new StringContent(body.ToString(), Encoding.UTF8, "text/xml") };
        request.Headers.Add("SOAPAction", "\"" + Ns + method + "\"");
        var answer = XDocument.Parse(Http.Send(request).Content.ReadAsStringAsync().Result);
        var fault = answer.Descendants(Envelope + "Fault").FirstOrDefault();
        if (fault != null) throw new InvalidOperationException(fault.Element("faultstring")?.Value);
        return answer.Descendants(Ns + method + "Result").Single();
    }

    static IEnumerable<XElement> Elements(object parameters) =>
        parameters.GetType().GetProperties().Select(p => p.GetValue(parameters) switch
        {
            string or int or float or double => new XElement(Ns + p.Name, Convert.ToString(p.GetValue(parameters), System.Globalization.CultureInfo.InvariantCulture)),
            var nested => new XElement(Ns + p.Name, Elements(nested)),
        });

    /// <summary>The text at a path of child names such as "Error/ErrorCode", or null.</summary>
    public static string Get(this XElement element, string path) =>
        path.Split('/').Aggregate(element, (e, name) => e?.Element(Ns + name))?.Value;

    /// <summary>The rows of a DataSet in a result, by table element name.</summary>
    public static List<XElement> Rows(this XElement element) =>
        element.Descendants().Where(e => e.Name.LocalName == "Table").ToList();
}
