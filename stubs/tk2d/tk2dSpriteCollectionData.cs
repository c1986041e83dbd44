// Stand-in for tk2dSpriteCollectionData: the sprite definitions by id; with no art here, an unknown name gets a new definition, so every name has a stable id.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];

	private static tk2dSpriteCollectionData placeholder;

	/// <summary>
	/// The collection of sprites that were given none.
	/// </summary>
	internal static tk2dSpriteCollectionData Placeholder
	{
		get
		{
			if (ReferenceEquals(placeholder, null))
			{
				placeholder = new tk2dSpriteCollectionData();
			}
			return placeholder;
		}
	}

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
		{
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name)
			{
				return i;
			}
		}
		List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>(spriteDefinitions);
		definitions.Add(new tk2dSpriteDefinition { name = name });
		spriteDefinitions = definitions.ToArray();
		return spriteDefinitions.Length - 1;
	}
}
