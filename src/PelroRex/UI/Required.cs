/*
 * Marker attribute for fields only, not inherited, applied at most once.
 */
using System;

namespace PelroRex.UI
{
	[AttributeUsage( AttributeTargets.Field, Inherited = false, AllowMultiple = false )]
	public sealed class Required : Attribute
	{
		public Required() { }
	}
}
