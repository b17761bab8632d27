/*
 * Opening post of a discussion. It adds an image URL and a Windows Forms PictureBox sizing mode to
 * the shared item fields.
 */
using System;
using System.Windows.Forms;

namespace DtoRest
{
  [Serializable]
  public class PostDto : DiscussionItemDto
  {
    #region Members
    private string imageUrl;
    private PictureBoxSizeMode imageMode;
    #endregion

    #region Properties
    public virtual string ImageUrl
    {
      get { return this.imageUrl; }
      set { this.imageUrl = value; }
    }

    public virtual PictureBoxSizeMode ImageMode
    {
      get
      {
        return this.imageMode;
      }
      set { this.imageMode = value; }
    }
    #endregion
  }
}
