using System;

namespace DtoRest
{
	public sealed class RepresentationDto
	{
		private long id = -1;
		
		private System.String name = null;
		private System.String nick_name = null;
		private System.String description = null;
		private System.String fingerprint = null;
		
		private long creatorId = -1;
		private System.String productName = null;
		
		private System.String url = null;
		
		/// <summary>
		/// Defaults to true, so a new instance counts as already read.
		/// </summary>
		private bool viewed = true;  // boolean, true when user has read the discussion
		
		// access can have 2 values "private" and "anyone" which is public
		private RepresentationAccess access = RepresentationAccess.Restricted;
		
		private DiscussionPriority status = DiscussionPriority.Low;  // most of the access levels are handled by server side, this is just display attribute
		
		public long Id
		{
			get
			{
				return id;
			}
			
			set
			{
				this.id = value;
			}
			
		}
		public System.String Name
		{
			get
			{
				return name;
			}
			
			set
			{
				name = value;
			}
			
		}
		public System.String NickName
		{
			get
			{
				return nick_name;
			}
			
			set
			{
				nick_name = value;
			}
			
		}
		/// <summary>
		/// Returns the nick name, or Name when no nick name is set.
		/// </summary>
		public System.String NameToDisplay
		{
			get
			{
				return string.IsNullOrEmpty(nick_name) ? name : nick_name;
			}
			
		}
		public System.String Description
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
		public System.String Fingerprint
		{
			get
			{
				return fingerprint;
			}
			
			set
			{
				fingerprint = value;
			}
			
		}
		public long CreatorId
		{
			get
			{
				return creatorId;
			}
			
			set
			{
				creatorId = value;
			}
			
		}
		public System.String ProductName
		{
			get
			{
				return productName;
			}
			
			set
			{
				productName = value;
			}
			
		}
		public System.String Url
		{
			get
			{
				return url;
			}
			
			set
			{
				url = value;
			}
			
		}
		public RepresentationAccess Access
		{
			get
			{
				return access;
			}
			
			set
			{
				access = value;
			}
			
		}

		public DiscussionPriority Status
		{
			get
			{
				return status;
			}
			
			set
			{
				status = value;
			}
			
		}
		public bool Viewed
		{
			get
			{
				return viewed;
			}
			
			set
			{
				viewed = value;
			}
			
		}
	}
}
