using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CollabServer;
using Xunit;

// The library keeps its cookies and its updates-feed time per process: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DtoRest.Tests
{
  /// <summary>
  /// Starts the collaboration server stand-in in this process and signs in to it as a caller does.
  /// </summary>
  public static class StandIn
  {
    static string address;

    public static int FreePort()
    {
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }

    public static string Start(string host, int port)
    {
      new Server("http://" + host + ":" + port + "/collaboration/").Start();
      return "http://127.0.0.1:" + port + "/collaboration";
    }

    /// <summary>
    /// A service signed in as a seeded account, whose password is its name and "-pass".
    /// </summary>
    public static HttpDtoDiscussionService SignIn(string username)
    {
      Environment.SetEnvironmentVariable("selveza_server_sw", address = address ?? Start("127.0.0.1", FreePort()));
      HttpDtoDiscussionService service = new HttpDtoDiscussionService();
      service.setUsernamePassword(username, username + "-pass");
      Assert.True(service.authenticate());
      return service;
    }

    public static DiscussionDto Create(DtoDiscussionService service, string title)
    {
      DiscussionDto discussion = new DiscussionDto();
      discussion.Title = title;
      discussion.Post = new PostDto();
      discussion.Post.Body = title + " body";
      return service.createDiscussion(discussion);
    }

    public static string TempFile(string text)
    {
      string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
      File.WriteAllText(path, text);
      return path;
    }
  }
}
