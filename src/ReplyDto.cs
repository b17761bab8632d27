/*
 * Adds no members of its own beyond DiscussionItemDto's.
 */
using System;

namespace DtoRest
{
	[System.Serializable]
	public class ReplyDto : DiscussionItemDto
	{
	}
}
