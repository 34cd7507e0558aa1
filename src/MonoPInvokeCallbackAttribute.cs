/*
 * Marker attribute: its constructor takes a Type but stores nothing, so only its presence matters.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type)
	{
	}
}
