// Stand-in for the bank's card-payment server (cc5Api), which can't be had here: it reads the
// CC5Request that BankaOdemeAl posts and answers a CC5Response for its OrderId and Total. It answers
// unpaid (Declined) unless a test has asked, by POST /approve-next, that the next payment be approved.
using System.Net;
using System.Text;
using System.Xml.Linq;

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:8099/");
listener.Start();
Console.WriteLine("Bank stand-in listening on http://127.0.0.1:8099/cc5ApiServer");
var approveNext = false;
while (true)
{
    var context = listener.GetContext();
    try
    {
        Answer(context);
    }
    catch (Exception e)
    {
        Console.Error.WriteLine(e.Message);
    }
}

void Answer(HttpListenerContext context)
{
    var answer = "";
    if (context.Request.Url.AbsolutePath == "/approve-next")
    {
        approveNext = true;
        answer = "OK";
    }
    else
    {
        var request = XDocument.Parse(new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd()).Root;
        var approved = approveNext;
        approveNext = false;
        answer = new XElement("CC5Response",
            new XElement("OrderId", request.Element("OrderId")?.Value),
            new XElement("Total", request.Element("Total")?.Value.Trim()),
            new XElement("Response", approved ? "Approved" : "Declined"),
            new XElement("AuthCode", approved ? Random.Shared.Next(100000, 1000000).ToString() : ""),
            new XElement("ProcReturnCode", approved ? "00" : "05"),
            new XElement("ErrMsg", approved ? "" : "Do not honour"),
            new XElement("Extra", new XElement("ERRORCODE", approved ? "" : "05"))).ToString();
    }
    var bytes = Encoding.UTF8.GetBytes(answer);
    context.Response.ContentType = "text/xml; charset=utf-8";
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}
