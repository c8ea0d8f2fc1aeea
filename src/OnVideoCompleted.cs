/*
 * Repeatable method attribute holding a video object name, set at construction and readable as a
 * public field or through GetVideoObjectName.
 */
using System;

[AttributeUsage(AttributeTargets.Method, AllowMultiple=true)]
public class OnVideoCompleted : Attribute
{
	public string _videoObjectName;
	
    public OnVideoCompleted(string videoObjectName)
	{
		_videoObjectName = videoObjectName;
	}
	
	public string GetVideoObjectName()
	{
		return _videoObjectName;
	}
	
}
