/*
 * Repeatable method attribute holding one KeyCode, fixed at construction and read back through
 * GetKeyCode.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, AllowMultiple=true)]
public class OnKeyEventAttribute : Attribute
{
	private KeyCode _keyCode;
	
	public OnKeyEventAttribute(KeyCode keyCode)
	{
		_keyCode = keyCode;
	}
	
	public KeyCode GetKeyCode()
	{
		return _keyCode;
	}
	
}
