/// <summary>
/// Checks that Ping answers OK through the running host.
/// </summary>
public class HostTests
{
    [Fact]
    public void PingAnswersOkThroughTheHost()
    {
        Assert.Equal("OK", Soap.Call("Ping", new { }).Value);
    }
}
