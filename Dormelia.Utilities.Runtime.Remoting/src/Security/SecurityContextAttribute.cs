/*
 * A marker attribute: classes carrying it, or deriving from one that does, receive the caller's
 * principal.
 */
using System;
namespace Dormelia.Utilities.Runtime.Remoting.Security
{
	[AttributeUsage(AttributeTargets.Class |
		AttributeTargets.Struct |
		AttributeTargets.Interface,
		AllowMultiple=false,
		Inherited=true)]
	public class SecurityContextAttribute : Attribute
	{
		public SecurityContextAttribute()
		{
		}

	}
}
