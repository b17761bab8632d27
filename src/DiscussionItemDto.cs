/*
 * Serializable base for a single entry in a discussion, holding body text, creation and update
 * times, author and attachments. PostDto extends it. The fields are protected so subclasses can
 * reach them directly as well as through the virtual properties.
 */
using System;
using System.Collections.Generic;

namespace DtoRest
{
  [Serializable]
  public class DiscussionItemDto
  {

    protected long id;
    protected string body;
    protected DateTime dateCreated;
    protected DateTime dateUpdated;
    protected UserDto author;
    /// <summary>
    /// Starts null until assigned.
    /// </summary>
    protected ICollection<AttachmentDto> attachments;

    public virtual long Id
    {
      get { return this.id; }
      set { this.id = value; }
    }

    public virtual string Body
    {
      get { return this.body; }
      set { this.body = value; }
    }

    public virtual DateTime DateCreated
    {
      get { return this.dateCreated; }
      set { this.dateCreated = value; }
    }

    public virtual DateTime DateUpdated
    {
      get { return this.dateUpdated; }
      set { this.dateUpdated = value; }
    }

    public virtual UserDto Author
    {
      get { return this.author; }
      set { this.author = value; }
    }

    public virtual ICollection<AttachmentDto> Attachments
    {
      get { return this.attachments; }
      set { this.attachments = value; }
    }
  }
}
