using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;
using static DtoRest.Tests.StandIn;

namespace DtoRest.Tests
{
  public class ProxyTests
  {
    [Fact]
    public void SignInAndWhoAmIThroughAProxyThatAsksForCredentials()
    {
      // Mono goes around any proxy for a loopback host, so the server has a name that only the
      // proxy, handing every request on to the stand-in, can reach.
      int serverPort = FreePort(), proxyPort = FreePort();
      Start("+", serverPort);
      string config = Path.GetTempFileName();
      File.WriteAllText(config, "Port " + proxyPort + "\nListen 127.0.0.1\nAllow 127.0.0.1\nBasicAuth proxyuser proxypass\n"
        + "Upstream http 127.0.0.1:" + serverPort + "\n");
      Process proxy = Process.Start(new ProcessStartInfo("tinyproxy", "-d -c " + config) { UseShellExecute = false, RedirectStandardError = true });
      try
      {
        // Polls up to 50 times at 100 ms, about five seconds, for the proxy to accept connections;
        // if it never does, the calls below fail rather than the loop.
        for (int tries = 0; !Listening(proxyPort) && tries < 50; tries++)
          Thread.Sleep(100);
        Environment.SetEnvironmentVariable("selveza_server_sw", "http://collab.invalid:" + serverPort + "/collaboration");
        HttpDtoDiscussionService service = new HttpDtoDiscussionService();
        service.SetProxy("127.0.0.1", (ushort)proxyPort);
        service.SetProxyCredentials("proxyuser", "proxypass");
        service.setUsernamePassword("carol", "carol-pass");

        Assert.True(service.authenticate());
        Assert.Equal("carol", service.whoAmI().Username);
      }
      finally
      {
        proxy.Kill();
        proxy.WaitForExit();
        File.Delete(config);
      }
    }

    static bool Listening(int port)
    {
      try
      {
        new TcpClient("127.0.0.1", port).Close();
        return true;
      }
      catch (SocketException)
      {
        return false;
      }
    }
  }
}
