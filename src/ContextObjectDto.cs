/*
 * Carries a context object's type, id, URI and description as a serializable object; each virtual
 * property passes straight through to its internal field, so values are never checked.
 */
using System;

namespace DtoRest
{
	[System.Serializable]
	public class ContextObjectDto
	{
		public virtual string Type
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
		public virtual long Id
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
		public virtual string Uri
		{
			get
			{
				return uri;
			}
			
			set
			{
				uri = value;
			}
			
		}
		public virtual string Description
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
		/// Internal, so code in this assembly can bypass overrides of the virtual properties; id
		/// reads 0 until set.
		/// </summary>
		internal long id;
		
		internal System.String uri;
		
		internal System.String description;
		
		internal System.String type;
	}
}
