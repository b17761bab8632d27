/*
 * Exercises HttpDtoDiscussionService end to end: each test gets clients from the SignIn, Create,
 * Start and TempFile helpers imported from StandIn, drives a call, and reads the result back
 * through the same client, so one check covers both what the client sends and how it parses the
 * answer. The server address travels in the selveza_server_sw environment variable, which the
 * first test sets and clears, so that process-wide setting is shared state between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static DtoRest.Tests.StandIn;

namespace DtoRest.Tests
{
  public class DiscussionTests
  {
    [Fact]
    public void SignInRefusesAWrongPasswordAndNothingComesBackBeforeIt()
    {
      SignIn("alice");
      HttpDtoDiscussionService service = new HttpDtoDiscussionService();
      service.setUsernamePassword("alice", "wrong");
      // The server answers login/auth with 401 when no seeded user matches both name and password,
      // and authenticate is expected to report that as false rather than throw.
      Assert.False(service.authenticate());

      // A new server knows no session yet.
      Environment.SetEnvironmentVariable("selveza_server_sw", Start("127.0.0.1", FreePort()));
      // A client with no session cookie gets 401 from whoAmI, which is expected to come back as
      // null.
      Assert.Null(new HttpDtoDiscussionService().whoAmI());

      // Without the setting, the built-in server is reached over HTTPS.
      Environment.SetEnvironmentVariable("selveza_server_sw", null);
      Assert.StartsWith("https://", new HttpDtoDiscussionService().ServerURL);
    }

    [Fact]
    public void CreateFromADtoAndReadItBackById()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      // The contacts call leaves the caller out, so Bob is picked from the other seeded accounts
      // by real name.
      UserDto bob = service.getUsers().First(u => u.UserRealName == "Bob Baker");
      DiscussionDto discussion = new DiscussionDto();
      discussion.Title = "Bracket";
      discussion.Post = new PostDto();
      discussion.Post.Body = "Check the holes";
      discussion.Participants = new List<UserDto> { bob };
      discussion.Owner = bob;
      // The server keeps any dueDate value that does not start with 0001, so a real date like this
      // one comes back unchanged.
      discussion.DueDate = new DateTime(2027, 3, 4);
      discussion.Type = DiscussionTypes.Issue;
      discussion.Priority = DiscussionPriority.High;
      discussion.Access = DiscussionAccess.Private;
      discussion.ContextObject = new ContextObjectDto { Uri = "part://bracket", Type = "part", Description = "the bracket" };

      DiscussionDto read = service.getDiscussionById(service.createDiscussion(discussion).Id);

      Assert.Equal("Bracket", read.Title);
      Assert.Equal("Check the holes", read.Post.Body);
      Assert.Equal("alice", read.Post.Author.Username);
      Assert.Equal("bob", read.Participants.Single().Username);
      Assert.Equal("bob", read.Owner.Username);
      Assert.Equal(new DateTime(2027, 3, 4), read.DueDate);
      Assert.Equal(DiscussionTypes.Issue, read.Type);
      Assert.Equal(DiscussionPriority.High, read.Priority);
      Assert.Equal(DiscussionAccess.Private, read.Access);
      Assert.Equal("part://bracket", read.ContextObject.Uri);
      Assert.Equal("part", read.ContextObject.Type);
      // Creating a discussion leaves only its author in the viewer set, so the creator reads it as
      // viewed.
      Assert.True(read.Viewed);
    }

    [Fact]
    public void CreateFromFieldsWithAFileAndAContextObject()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      ContextObjectDto context = new ContextObjectDto { Uri = "doc://a", Type = "doc", Description = "a document" };
#pragma warning disable 612
      // Warning 612 is the obsolete-member warning; this older overload sends participants as
      // names that the server resolves by id, username or e-mail.
      DiscussionDto made = service.createDiscussion("Fields", "From fields", new List<string> { "carol" }, context, TempFile("drawing"), true, "The drawing");
#pragma warning restore 612

      DiscussionDto read = service.getDiscussionById(made.Id);
      Assert.Equal("carol", read.Participants.Single().Username);
      Assert.True(read.PublicFlag);
      Assert.Equal("doc://a", read.ContextObject.Uri);
      AttachmentDto attachment = read.Post.Attachments.Single();
      Assert.Equal("The drawing", attachment.Title);
      // The server keeps only the part of the uploaded name after the last slash or backslash, so
      // a full temp path comes back as a bare file name.
      Assert.EndsWith(".txt", attachment.FileName);
      Assert.DoesNotContain("/", attachment.FileName);
    }

    [Fact]
    public void ListAllDiscussionsMineAndByContextType()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      DiscussionDto older = Create(service, "Older");
      DiscussionDto newer = Create(service, "Newer");
      service.addContextObject(newer.Id, new ContextObjectDto { Uri = "asm://1", Type = "assembly", Description = "" });

      List<long> mine = service.getMyDiscussions().Select(d => d.Id).ToList();
      // Discussions are listed newest id first, so the one made second must come earlier in the
      // list.
      Assert.True(mine.IndexOf(newer.Id) < mine.IndexOf(older.Id));
      Assert.Equal(newer.Id, service.getDiscussionsByContextType("assembly").Single().Id);
      Assert.Contains(service.getDiscussions(), d => d.Id == older.Id);
      // Bob sees a discussion only as author, owner or participant, or when its access is 1.
      Assert.DoesNotContain(SignIn("bob").getMyDiscussions(), d => d.Id == newer.Id);
    }

    [Fact]
    public void UpdateDeleteAndArchive()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      DiscussionDto discussion = Create(service, "Draft");
      discussion.Title = "Final";
      discussion.Priority = DiscussionPriority.OnHold;
      Assert.True(service.updateDiscussion(discussion));
      DiscussionDto read = service.getDiscussionById(discussion.Id);
      Assert.Equal("Final", read.Title);
      Assert.Equal(DiscussionPriority.OnHold, read.Priority);

      Assert.True(service.archiveDiscussionById(discussion.Id.ToString()));
      // Archiving hides the discussion from lists, but lookup by id still finds it, as the next
      // assert shows.
      Assert.DoesNotContain(service.getMyDiscussions(), d => d.Id == discussion.Id);
      Assert.Equal("Final", service.getDiscussionById(discussion.Id).Title);

      service.deleteDiscussion(discussion);
      // After deletion the server answers 404, which getDiscussionById is expected to report as
      // null.
      Assert.Null(service.getDiscussionById(discussion.Id));
    }

    [Fact]
    public void ViewedUntilSomeoneElseReplies()
    {
      HttpDtoDiscussionService alice = SignIn("alice");
      DiscussionDto discussion = Create(alice, "Seen");
      alice.sendInvitation(discussion.Id, "bob@collab.test");

      HttpDtoDiscussionService bob = SignIn("bob");
      // The invitation makes Bob a participant but not a viewer, so the discussion starts unviewed
      // for him.
      Assert.False(bob.getDiscussionById(discussion.Id).Viewed);
      bob.setDiscussionWasViewed(discussion.Id);
      Assert.True(bob.getDiscussionById(discussion.Id).Viewed);

      SignIn("alice").addReply(discussion.Id, "news");
      // A reply resets the viewer set to just the replier, so Bob's earlier view no longer counts.
      Assert.False(SignIn("bob").getDiscussionById(discussion.Id).Viewed);
    }

    [Fact]
    public void ReplyAndReadReplies()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      DiscussionDto discussion = Create(service, "Talk");
      // addReply parses the reply element the server sends back, so its body can be checked at
      // once.
      Assert.Equal("first", service.addReply(discussion.Id, "first").Body);
      service.addReply(discussion.Id, "second");

      ICollection<ReplyDto> replies = service.getReplies(discussion.Id);
      Assert.Equal(new[] { "first", "second" }, replies.Select(r => r.Body));
      Assert.Equal("alice", replies.First().Author.Username);
    }

    [Fact]
    public void ReplyWithAFile()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      DiscussionDto discussion = Create(service, "Files");
      AttachmentDto file = new AttachmentDto { FileName = TempFile("x"), Title = "sketch", Type = 2 };
      Assert.True(service.addReplyWithAttachmets(discussion.Id, "see the sketch", new List<AttachmentDto> { file }));

      ReplyDto reply = service.getReplies(discussion.Id).Single();
      Assert.Equal("see the sketch", reply.Body);
      Assert.Equal("sketch", reply.Attachments.Single().Title);
      // Type 2 goes up as attachment_type and comes back in the reply's attachment element.
      Assert.Equal(2, reply.Attachments.Single().Type);
    }

    [Fact]
    public void AttachToADiscussionAndToItsReply()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      DiscussionDto discussion = Create(service, "Attach");
      service.addReply(discussion.Id, "old");
      service.addReply(discussion.Id, "new");
      // Going by the asserts below, true attaches the file to the discussion itself and false to
      // the newest reply, which here is replies[1].
      Assert.True(service.addAttachment(discussion.Id, TempFile("a"), "on the discussion", 1, true));
      Assert.True(service.addAttachment(discussion.Id, TempFile("b"), "on the reply", 1, false));

      Assert.Equal("on the discussion", service.getAttachments(discussion).Single().Title);
      ReplyDto[] replies = service.getReplies(discussion.Id).ToArray();
      Assert.Empty(replies[0].Attachments);
      // Attachment URLs are built from the address the request came in on, so they start with the
      // configured server address.
      Assert.StartsWith(Environment.GetEnvironmentVariable("selveza_server_sw"), replies[1].Attachments.Single().Url);
      // Id -1 matches no discussion; the server's 404 is expected to come back as false.
      Assert.False(service.addAttachment(-1, TempFile("c"), "nowhere", 1, true));
    }

    [Fact]
    public void AddContextObjects()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      DiscussionDto discussion = Create(service, "Context");
      Assert.Empty(service.getContextObjects(discussion));
      Assert.True(service.addContextObject(discussion.Id, new ContextObjectDto { Uri = "u1", Type = "t", Description = "one" }));
      Assert.True(service.addContextObject(discussion.Id, new ContextObjectDto { Uri = "u2", Type = "t", Description = "two" }));
      // Context objects come back in the order they were added.
      Assert.Equal(new[] { "u1", "u2" }, service.getContextObjects(discussion).Select(c => c.Uri));
      Assert.False(service.addContextObject(-1, new ContextObjectDto { Uri = "u3" }));
    }

    [Fact]
    public void UsersAndWhoAmI()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      List<UserDto> users = service.getUsers().ToList();
      // Seeded accounts carry the server type selveza_user, and the caller is left out of the
      // list.
      Assert.Contains(users, u => u.UserRealName == "Carol Cole" && u.Type == UserDto.userType.selveza_user);
      Assert.DoesNotContain(users, u => u.UserRealName == "Alice Archer");

      UserDto me = service.whoAmI();
      Assert.Equal("alice", me.Username);
      Assert.Equal("alice@collab.test", me.Email);
    }

    [Fact]
    public void InviteByEmail()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      DiscussionDto discussion = Create(service, "Invite");
      // An e-mail the server does not know becomes a new user of type emailUser, whose username
      // and real name are that address.
      Assert.True(service.sendInvitation(discussion.Id, "dora@elsewhere.test"));
      Assert.False(service.sendInvitation(-1, "dora@elsewhere.test"));

      UserDto invited = service.getDiscussionById(discussion.Id).Participants.Single();
      Assert.Equal("dora@elsewhere.test", invited.Email);
      Assert.Equal(UserDto.userType.email_user, invited.Type);
    }

    [Fact]
    public void UpdatesFeedGivesOnlyWhatCameAfterThePreviousPoll()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      // This first poll is expected to move the client's mark past events left by earlier tests.
      service.getUpdates();
      DiscussionDto discussion = Create(service, "Feed");
      service.addReply(discussion.Id, "r");

      DiscussionEventDto[] events = service.getUpdates().Cast<DiscussionEventDto>().ToArray();
      // The server numbers a created discussion 0 and an added reply 3, in the order they
      // happened.
      Assert.Equal(new[] { EventDto.EventType_e.TYPE_DISCUSSION_CREATED, EventDto.EventType_e.TYPE_REPLY_ADDED }, events.Select(e => e.Type).ToArray());
      Assert.All(events, e => Assert.Equal(discussion.Id, e.DiscussionId));
      Assert.Equal("r", events[1].Description);
      Assert.Equal("alice", events[1].User.Username);
      // With nothing new, the server sends no events and echoes back the time it was given, so the
      // list is empty.
      Assert.Empty(service.getUpdates());
    }
  }
}
