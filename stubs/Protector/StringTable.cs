// Stand-in for the protector's hidden-string lookup. The protected strings are not part of this
// source and are not decoded or guessed here: every number answers the same placeholder, a valid
// XML name that carries no text of the original.
namespace ProtectedStrings
{
	internal static class StringTable
	{
		internal const string Placeholder = "hidden";

		internal static string Get(int index)
		{
			return Placeholder;
		}
	}
}
