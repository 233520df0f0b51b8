/*
 * Three property attributes that name sibling fields and the values to compare them with. In the
 * two enum-based attributes, multi records whether a single enumIndex or the enumIndices array was
 * given; the other one keeps its default (0 or null).
 */
using UnityEngine;

public class ShowIfBool : PropertyAttribute
{
	public readonly string name;
	public readonly bool state;
	/// <summary>
	/// The name of the field to check and the bool value it is compared against.
	/// </summary>
	public ShowIfBool(string name, bool state)
	{
		this.name = name;
		this.state = state;
	}
}
public class ShowIfEnum : PropertyAttribute
{
	public readonly string name;
	public bool multi;
	public readonly int enumIndex;
	public readonly int[] enumIndices;
	public ShowIfEnum(string name, int enumIndex)
	{
		multi = false;
		this.name = name;
		this.enumIndex = enumIndex;
	}
	/// <summary>
	/// ShowIfEnum("x", 2) binds to the single-index form, because C# prefers the non-expanded
	/// overload. Two or more indices come here, and so does no index at all, which gives an empty
	/// array with multi true.
	/// </summary>
	public ShowIfEnum(string name, params int[] enumIndices)
	{
		multi = true;
		this.name = name;
		this.enumIndices = enumIndices;
	}
}
public class ShowIfEnumAndBool : PropertyAttribute
{
	public readonly string enumName;
	public bool multi;
	public readonly int enumIndex;
	public readonly int[] enumIndices;
	public readonly string boolName;
	public readonly bool boolState;
	public ShowIfEnumAndBool(string enumName, int enumIndex, string boolName, bool boolState)
	{
		multi = false;
		this.enumName = enumName;
		this.enumIndex = enumIndex;
		this.boolName = boolName;
		this.boolState = boolState;
	}
	/// <summary>
	/// Chains to the array form, so two indices always set multi true.
	/// </summary>
	public ShowIfEnumAndBool(string enumName, int enumIndexA, int enumIndexB, string boolName, bool boolState)
		: this(enumName, new[] { enumIndexA, enumIndexB }, boolName, boolState) {}
	public ShowIfEnumAndBool(string enumName, int[] enumIndices, string boolName, bool boolState)
	{
		multi = true;
		this.enumName = enumName;
		this.enumIndices = enumIndices;
		this.boolName = boolName;
		this.boolState = boolState;
	}
}
