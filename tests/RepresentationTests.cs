using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static DtoRest.Tests.StandIn;

namespace DtoRest.Tests
{
  public class RepresentationTests
  {
    /// <summary>
    /// Fills fixed name, nickname, description, open access and high status around the given
    /// fingerprint, and returns the service's result, whose Id the tests rely on.
    /// </summary>
    static RepresentationDto Create(DtoDiscussionService service, string fingerprint)
    {
      RepresentationDto rep = new RepresentationDto();
      rep.Fingerprint = fingerprint;
      rep.Name = "bracket.sldprt";
      rep.NickName = "Bracket";
      rep.Description = "The left bracket";
      rep.Access = RepresentationAccess.Open;
      rep.Status = DiscussionPriority.High;
      return service.createRepresentation(rep, null);
    }

    [Fact]
    public void CreateAndReadBackByIdInTheListAndByFingerprint()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      string fingerprint = Guid.NewGuid().ToString();
      long id = Create(service, fingerprint).Id;

      RepresentationDto read = service.getRepresentation(id);
      Assert.Equal(service.whoAmI().Id, read.CreatorId);
      Assert.Equal("bracket.sldprt", read.Name);
      Assert.Equal("Bracket", read.NickName);
      Assert.Equal("The left bracket", read.Description);
      Assert.Equal(fingerprint, read.Fingerprint);
      Assert.Equal(RepresentationAccess.Open, read.Access);
      Assert.Equal(DiscussionPriority.High, read.Status);
      Assert.Contains(service.getRepresentations(), r => r.Id == id);
      Assert.Equal(id, service.getRepresentationByFingerprint(fingerprint).Id);
      // An empty fingerprint matches nothing and gives null rather than an exception.
      Assert.Null(service.getRepresentationByFingerprint(""));
    }

    [Fact]
    public void UpdateAndReplaceTheFingerprint()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      string old = Guid.NewGuid().ToString(), replacement = Guid.NewGuid().ToString();
      RepresentationDto rep = Create(service, old);
      rep.NickName = "Right bracket";
      rep.Access = RepresentationAccess.Restricted;
      Assert.Equal("Right bracket", service.updateRepresentation(rep, null).NickName);
      Assert.Equal(RepresentationAccess.Restricted, service.getRepresentation(rep.Id).Access);

      // The fingerprint is swapped in place: the same Id is then found by the new value and
      // nothing by the old one.
      Assert.True(service.replaceRepresentation(rep.Id, replacement));
      Assert.Equal(rep.Id, service.getRepresentationByFingerprint(replacement).Id);
      Assert.Null(service.getRepresentationByFingerprint(old));
    }

    [Fact]
    public void ParticipantsAfterAnInvitationByEmail()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      RepresentationDto rep = Create(service, Guid.NewGuid().ToString());
      // One address matches no seeded account and the other matches an existing one. The
      // participants therefore come back as the creator first, then an email-only user named by
      // the address, then the matched account under its username.
      service.inviteToRepresentation(rep.Id, new List<string> { "erin@elsewhere.test", "bob@collab.test" });

      List<UserDto> participants = service.getRepParticipants(rep.Id).ToList();
      Assert.Equal(new[] { "alice", "erin@elsewhere.test", "bob" }, participants.Select(u => u.Username));
      Assert.Equal(UserDto.userType.email_user, participants[1].Type);
      Assert.Equal("bob@collab.test", participants[2].Email);
    }

    [Fact]
    public void AShoutOutComesBackInTheUpdates()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      RepresentationDto rep = Create(service, Guid.NewGuid().ToString());
      // Drains the updates feed first, so the next call returns only what follows and Single sees
      // exactly the shout-out.
      service.getUpdates();
      service.shoutOut(rep.Id, "Look at the holes");

      ShoutOutEventDto shout = (ShoutOutEventDto)service.getUpdates().Single();
      Assert.Equal(EventDto.EventType_e.TYPE_SHOUT_OUT_CREATED, shout.Type);
      Assert.Equal(rep.Id, shout.RefId);
      Assert.Equal(rep.Url, shout.RefPageURL);
      Assert.Equal("bracket.sldprt", shout.RefName);
      Assert.Equal("Look at the holes", shout.Description);
      Assert.Equal("alice", shout.User.Username);
    }

    [Fact]
    public void AddAFileToAPart()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      RepresentationDto rep = Create(service, Guid.NewGuid().ToString());
      Assert.True(service.addFileToPart(rep.Id, "f1", "bolt.sldprt"));
      // A negative id names no part, so the call reports false instead of throwing.
      Assert.False(service.addFileToPart(-1, "f1", "bolt.sldprt"));
    }

    [Fact]
    public void RepresentationsOfADiscussion()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      RepresentationDto rep = Create(service, Guid.NewGuid().ToString());
      // A second representation exists so the lookup must pick out only the one whose fingerprint
      // is used as the context object's Uri.
      Create(service, Guid.NewGuid().ToString());
      DiscussionDto discussion = StandIn.Create(service, "About the bracket");
      service.addContextObject(discussion.Id, new ContextObjectDto { Uri = rep.Fingerprint, Type = "part", Description = "" });

      Assert.Equal(rep.Id, service.getRepsForDiscussion(discussion.Id).Single().Id);
    }

    [Fact]
    public void LatestClientVersionOfAProduct()
    {
      HttpDtoDiscussionService service = SignIn("alice");
      Assert.Equal("1.9.0", service.getLastVersion("Inventor"));
      Assert.Equal("2.4.1", service.getLastVersion("SolidWorks64"));
      Assert.Equal("0", service.getLastVersion("Unknown"));
    }
  }
}
