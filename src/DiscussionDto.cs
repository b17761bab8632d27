/*
 * Serializable data holder for one discussion: its title, opening post, replies, participants,
 * owner, visibility flags, type, priority, due date and access level. Each property reads or
 * writes only its own backing field, with no checks and no links between fields. The collections
 * stay null until a caller assigns them. The two context-object fields are internal, so code in
 * the same assembly can set them directly or through the properties.
 */
using System;
using System.Collections.Generic;

namespace DtoRest
{
  /// <summary>
  /// Binary serialization stores the private fields by name, so renaming a field changes the
  /// serialized form.
  /// </summary>
  [Serializable]
  public class DiscussionDto
  {
    private long id;
    private string title;
    private PostDto post;
    private bool publicFlag;
    private bool viewed;
    private DiscussionTypes type;
    private DiscussionPriority priority;
    /// <summary>
    /// A new instance reports DateTime.MinValue as its due date until a real date is assigned.
    /// </summary>
    private DateTime dueDate = DateTime.MinValue;
    private UserDto owner;
    /// <summary>
    /// Access starts at Team, while type and priority start at their enums' zero value.
    /// </summary>
    private DiscussionAccess access = DiscussionAccess.Team;
    /// <summary>
    /// Both collections start null, so a caller must assign one before adding to it.
    /// </summary>
    private ICollection<ReplyDto> replies;
    private ICollection<UserDto> participants;

    /// <summary>
    /// Internal rather than private: same-assembly code can write these fields without going
    /// through the properties, and both routes share one value.
    /// </summary>
    internal ContextObjectDto contextObject;
    internal ICollection<ContextObjectDto> contextObjects;

    #region Properties
    public virtual long Id
    {
      get { return this.id; }
      set { this.id = value; }
    }

    public virtual string Title
    {
      get { return this.title; }
      set { this.title = value; }
    }
    public virtual PostDto Post
    {
      get { return this.post; }
      set { this.post = value; }
    }

    public virtual ICollection<ReplyDto> Replies
    {
      get { return this.replies; }
      set { this.replies = value; }
    }

    public virtual ICollection<UserDto> Participants
    {
      get { return this.participants; }
      set { this.participants = value; }
    }

    public virtual ContextObjectDto ContextObject
    {
      get { return this.contextObject; }
      set { this.contextObject = value; }
    }
    public virtual ICollection<ContextObjectDto> ContextObjects
    {
      get { return this.contextObjects; }
      set { this.contextObjects = value; }
    }

    public virtual bool PublicFlag
    {
      get { return this.publicFlag; }
      set { this.publicFlag = value; }
    }
    public virtual bool Viewed
    {
      get { return this.viewed; }
      set { this.viewed = value; }
    }

    public virtual DiscussionTypes Type
    {
      get { return this.type; }
      set { this.type = value; }
    }

    public virtual DiscussionPriority Priority
    {
      get { return this.priority; }
      set { this.priority = value; }
    }

    public virtual DateTime DueDate
    {
      get { return this.dueDate; }
      set { this.dueDate = value; }
    }

    public virtual UserDto Owner
    {
      get { return this.owner; }
      set { this.owner = value; }
    }

    public virtual DiscussionAccess Access
    {
      get { return this.access; }
      set { this.access = value; }
    }
    #endregion
  }
}
