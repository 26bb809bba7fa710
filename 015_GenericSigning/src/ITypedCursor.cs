/*
 * Joins the untyped cursor interface and the release interface, and adds a Current that returns T0
 * instead of object.
 */
using System.Runtime.CompilerServices;

internal interface ITypedCursor<T0> : ICursor, IReleasable
{
	[SpecialName]
	new T0 Current();
}
