/*
 * Three kinds; Discussion is value 0, so it is the default.
 */
using System;

namespace DtoRest
{
	public enum DiscussionTypes
	{
		Discussion,Issue,Action
	}
}
