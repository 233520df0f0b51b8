/*
 * Serializable settings that InsertItemPattern reads: an embed selects a preset, a random preset
 * of a category, or inline patterns, and each pattern places one item singly, as a spaced chain or
 * as a bit-masked grid.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemPatternEmbed
{
	public enum Type {Preset, PresetCategory, New};
	public Type type;
	
	/// <summary>
	/// Any value below 0, including this default, makes InsertItemPattern skip a Preset embed.
	/// </summary>
	[ItemPatternPreset] public int preset = -2;
	
	public Vector3 offset;
	
	public ItemPattern.Preset.Category category;
	public ItemPattern[] patterns;
}

[Serializable]
public class ItemPattern
{
	public enum Type {Single, Chain, Grid};
	
	public Type type;
	
	public Item.Selector item;
	
	public int count;
	
	public Vector3 position;
	public Vector3 distance;
	
	public HillShape shape;
	
	public BoolMatrix matrix;
	
	public bool useItemPositionOffsets = true;
	public bool useLastChainPoint = true;
	
	public float spacing = 2.0f;
	
	[Serializable]
	public class Preset
	{
		/// <summary>
		/// Values are distinct powers of two, but InsertItemPattern matches them by equality.
		/// </summary>
		public enum Category {Tiny = 2, Small = 4, Wide = 8, Medium = 16, Large = 32};
		
		public string presetName;
		public Category category;
		
		public ItemPattern[] patterns;
	}
}
