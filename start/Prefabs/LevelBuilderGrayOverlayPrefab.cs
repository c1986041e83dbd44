using UnityEngine;

/// <summary>
/// LevelBuilderGrayOverlay: grays the map list behind the delete question.
/// </summary>
public static class LevelBuilderGrayOverlayPrefab
{
	public static GameObject Build()
	{
		GameObject go = LevelBuilderRegistry.Popup("LevelBuilderGrayOverlay");
		go.transform.position += new Vector3(0, 0, 1);
		go.AddComponent<tk2dSprite>().SetSprite("gray_overlay");
		return go;
	}
}
