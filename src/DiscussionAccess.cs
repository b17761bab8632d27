/*
 * Three access levels; Private is value 0, so it is the default.
 */
namespace DtoRest
{
	public enum DiscussionAccess
	{
		Private, Public, Team
	}
}
