/*
 * Attribute for methods only, with an optional button label; the parameterless form leaves
 * buttonLabel null.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public class ExposeMethodInEditorAttribute : Attribute
{
	public string buttonLabel;
	public ExposeMethodInEditorAttribute(string newButtonLabel)
	{
		this.buttonLabel = newButtonLabel;
	}
	public ExposeMethodInEditorAttribute()
	{
		this.buttonLabel = null;
	}
}
