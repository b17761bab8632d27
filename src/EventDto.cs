/*
 * Describes one event: the user behind it, its kind, a description and its creation date, which is
 * kept as a string. DiscussionEventDto adds the id of the discussion concerned, and
 * ShoutOutEventDto adds a referenced id, page URL and name. A caller can tell them apart by
 * runtime type or by the Type value.
 */
using System;

namespace DtoRest
{
    [System.Serializable]
    public class EventDto
    {
        /// <summary>
        /// Members count from 0 up to TYPE_CONTEXT_ADDED at 6; TYPE_SHOUT_OUT_CREATED is pinned to
        /// 10, so 7 to 9 name no member.
        /// </summary>
        public enum EventType_e{ TYPE_DISCUSSION_CREATED, TYPE_DISCUSSION_UPDATED, TYPE_DISCUSSION_DELETED, 
            TYPE_REPLY_ADDED, TYPE_ATTACHMENT_ADDED, TYPE_USER_ADDED, TYPE_CONTEXT_ADDED,
            TYPE_SHOUT_OUT_CREATED=10};

		public UserDto User
		{
			get
			{
				return user;
			}
			
			set
			{
				user = value;
			}
			
		}
		public EventType_e Type
		{
			get
			{
				return type;
			}
			
			set
			{
				type = value;
			}
			
		}
		public string Description
		{
			get
			{
				return description;
			}
			
			set
			{
				description = value;
			}
			
		}
		/// <summary>
		/// The date stays a string and is not parsed here.
		/// </summary>
		public string DateCreated
		{
			get
			{
				return dateCreated;
			}
			
			set
			{
				dateCreated = value;
			}
			
		}

		private UserDto user;
		private EventType_e type;
		private System.String description;
		private System.String dateCreated;
		
    }

    public class DiscussionEventDto : EventDto
    {
		public long DiscussionId
		{
			get
			{
				return discussionId;
			}
			
			set
			{
				discussionId = value;
			}
			
		}
		
		private long discussionId;
	}
    
    public class ShoutOutEventDto : EventDto
    {
		public long RefId
		{
			get
			{
				return refId;
			}
			
			set
			{
				refId = value;
			}
			
		}
		
		public string RefPageURL
		{
			get
			{
				return refPage;
			}
			
			set
			{
				refPage = value;
			}
			
		}
		
		public string RefName
		{
			get
			{
				return refName;
			}
			
			set
			{
				refName = value;
			}
			
		}
		
		/// <summary>
		/// Until set, the reference id reads 0 and both strings read null.
		/// </summary>
		private long refId = 0;
		private string refPage = null;
		private string refName = null;
	}

}
