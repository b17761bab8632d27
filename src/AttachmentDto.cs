/*
 * Holds one attachment's file name, title, numeric type code, id and URL as a serializable object
 * whose virtual properties read and write the fields directly, with no checks.
 */
using System;

namespace DtoRest
{
	[System.Serializable]
	public class AttachmentDto
	{
		public virtual string FileName
		{
			get
			{
				return fileName;
			}
			
			set
			{
				fileName = value;
			}
			
		}
		public virtual string Title
		{
			get
			{
				return title;
			}
			
			set
			{
				title = value;
			}
			
		}
		public virtual int Type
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
		public virtual string Url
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
		/// <summary>
		/// The fields are internal, so code in this assembly can set them without going through the
		/// virtual properties; strings stay null and numbers 0 until set.
		/// </summary>
		internal System.String fileName;
		internal System.String title;
		internal int type;
		internal System.String url;
		internal long id;
	}
}
