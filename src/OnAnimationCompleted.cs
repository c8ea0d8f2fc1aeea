/*
 * Marker attribute with no data that a method may carry more than once.
 */
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple=true)]
public class OnAnimationCompleted : Attribute
{
	public OnAnimationCompleted()
	{
	}
}
