/*
 * Declares the client-side contract for a discussion service: credential and proxy setters, then
 * operations that read, create, change and delete discussions, replies, attachments, context
 * objects, users, update events and representations. The setters return nothing and the later
 * calls take no credentials, so an implementation has to keep them as state shared by those calls.
 * Most lookups take a numeric id; a few take a fingerprint, a context type string or a whole DTO
 * instead.
 */
using System;
using System.Collections.Generic;

namespace DtoRest
{
	/// <summary>
	/// Restricted is value 0 and so the default; RepresentationDto also starts out with it.
	/// </summary>
	public enum RepresentationAccess
	{
		Restricted, Open
		
	}
	
	public interface DtoDiscussionService
	{
		
		void  setUsernamePassword(System.String username, System.String password);
		/// <summary>
		/// The port is a ushort, which limits it to the range 0 to 65535.
		/// </summary>
		void SetProxy(System.String host, ushort port);
        void SetProxyCredentials(System.String login, System.String password);
		ICollection<DiscussionDto> getDiscussions();
		
		ICollection<DiscussionDto> getMyDiscussions();
		
		ICollection<DiscussionDto> getDiscussionsByContextType(System.String cont);
		
		DiscussionDto getDiscussionById(long Id);
		
		/// <summary>
		/// A discussion can be created from separate fields with at most one attachment file and
		/// title, or from a filled DiscussionDto in the overload below.
		/// </summary>
		DiscussionDto createDiscussion(System.String name, System.String body, ICollection<string> participants, ContextObjectDto contextObject, System.String attachFileName, bool publicFlag, System.String attachTitle);
		
		DiscussionDto createDiscussion(DiscussionDto discus);
		
		void  deleteDiscussion(DiscussionDto discussion);

		void  setDiscussionWasViewed(long Id);

		ReplyDto addReply(long id, System.String reply);
		
		bool addReplyWithAttachmets(long discussionID, string reply, ICollection<AttachmentDto> attachs);
		
		bool updateDiscussion(DiscussionDto discussion);
		
		bool addAttachment(long discussionID, System.String attachmentFileName, System.String attachmentTitle, int type, bool discussionAttach);
		
		ICollection<AttachmentDto> getAttachments(DiscussionDto dto);
		
		ICollection<ReplyDto> getReplies(long id);
		
		bool addContextObject(long id, ContextObjectDto contextObject);
		
		ICollection<UserDto> getUsers();
		
		UserDto whoAmI();
		
		ICollection<ContextObjectDto> getContextObjects(DiscussionDto discussion);

		ICollection<EventDto> getUpdates();
		
		bool authenticate();
		
		bool sendInvitation(long id, String email);
		
		// representation and document methods:
		ICollection<RepresentationDto> getRepresentations();
		
		RepresentationDto getRepresentation(long rep_id);

		RepresentationDto getRepresentationByFingerprint(System.String fingerprint);
		
		/// <summary>
		/// Create and update take the user list beside the representation, since RepresentationDto
		/// has no participant field of its own.
		/// </summary>
		RepresentationDto createRepresentation(RepresentationDto repIn, ICollection<UserDto> users);
		
		RepresentationDto updateRepresentation(RepresentationDto repIn, ICollection<UserDto> users);
		
		bool replaceRepresentation(long id, System.String fingerprint);
		
		bool addFileToPart(long partId, System.String fingerprint, System.String fileName);
		
		void  shoutOut(long rep_id, System.String text);
		
		ICollection<UserDto> getRepParticipants(long rep_id);
		
		void  inviteToRepresentation(long rep_id, ICollection<string> emails);
		
		ICollection<RepresentationDto> getRepsForDiscussion(long discussion_id);
		
		// misc methods used by the client
		String getLastVersion(String name);
		
		/// <summary>
		/// Takes its id as a string, unlike the long ids the other methods use.
		/// </summary>
		bool archiveDiscussionById(String Id);
	}
}
