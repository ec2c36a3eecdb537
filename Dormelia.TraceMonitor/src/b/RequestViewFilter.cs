/*
 * Declares an internal class that holds no fields, methods or other members.
 */
namespace b
{
	internal class RequestViewFilter
	{
	}
}
