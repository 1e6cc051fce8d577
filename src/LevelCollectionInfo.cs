/*
 * Grid cell record that holds a cell index and an encoded value, which the Is methods classify
 * through LevelData. It also carries path costs, with fCost equal to gCost plus hCost, and a
 * parent link to another cell.
 */
using System;

[Serializable]
public class LevelCollectionInfo
{
	public int index;

	public int value;

	public float gCost;

	public float hCost;

	public LevelCollectionInfo parent;

	public float fCost => gCost + hCost;

	public LevelCollectionInfo()
	{
	}

	public LevelCollectionInfo(int index, int value)
	{
		this.index = index;
		this.value = value;
	}

	public bool IsLevel()
	{
		return LevelData.IsNormal(value);
	}

	public bool IsBrick()
	{
		return LevelData.IsBrick(value);
	}

	public bool IsMysterious()
	{
		return LevelData.IsMysterious(value);
	}

	public bool IsOrnament()
	{
		return LevelData.IsOrnament(value);
	}

	public bool IsEnd()
	{
		return LevelData.IsEnd(value);
	}

	public int GetLevelShowNum()
	{
		// Normal-level values are offset by LevelData.NORMAL, so the displayed number is value
		// minus that offset.
		return value - LevelData.NORMAL;
	}
}
