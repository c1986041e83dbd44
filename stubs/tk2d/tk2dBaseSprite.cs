// Stand-in for tk2dBaseSprite: the sprite's collection, id, color, scale, flips and bounds; nothing is drawn.
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public abstract class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField]
	private tk2dSpriteCollectionData collection;
	[SerializeField]
	protected int _spriteId;
	[SerializeField]
	protected Color _color = Color.white;
	[SerializeField]
	protected Vector3 _scale = Vector3.one;

	/// <summary>
	/// The sprite's collection; a sprite without one uses the shared placeholder, which knows every name.
	/// </summary>
	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (ReferenceEquals(collection, null))
			{
				collection = tk2dSpriteCollectionData.Placeholder;
			}
			return collection;
		}
		set { collection = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	/// <summary>
	/// The definition of the shown sprite; its name is what a player would see.
	/// </summary>
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			tk2dSpriteDefinition[] definitions = Collection.spriteDefinitions;
			return _spriteId >= 0 && _spriteId < definitions.Length ? definitions[_spriteId] : null;
		}
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public bool FlipX
	{
		get { return _scale.x < 0; }
		set { _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
	}

	public bool FlipY
	{
		get { return _scale.y < 0; }
		set { _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y); }
	}

	public int SortingOrder
	{
		get
		{
			Renderer renderer = GetComponent<Renderer>();
			return renderer != null ? renderer.sortingOrder : 0;
		}
		set
		{
			Renderer renderer = GetComponent<Renderer>();
			if (renderer != null)
			{
				renderer.sortingOrder = value;
			}
		}
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
		UpdateCollider();
	}

	/// <summary>
	/// As tk2d does, a sprite whose definition has a box collider gets a BoxCollider of that size.
	/// </summary>
	private void UpdateCollider()
	{
		tk2dSpriteDefinition definition = CurrentSprite;
		if (definition == null || definition.colliderType != tk2dSpriteDefinition.ColliderType.Box || definition.colliderVertices.Length < 2)
		{
			return;
		}
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null)
		{
			box = gameObject.AddComponent<BoxCollider>();
		}
		box.center = definition.colliderVertices[0];
		box.size = definition.colliderVertices[1] * 2f;
	}

	public bool SetSprite(string spriteName)
	{
		int id = Collection.GetSpriteIdByName(spriteName);
		if (id != -1)
		{
			SetSprite(id);
		}
		return id != -1;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		Collection = newCollection;
		SetSprite(newSpriteId);
	}

	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		Collection = newCollection;
		return SetSprite(spriteName);
	}

	public int GetSpriteIdByName(string name)
	{
		return Collection.GetSpriteIdByName(name);
	}

	/// <summary>
	/// The sprite's local bounds, scaled by its scale.
	/// </summary>
	public Bounds GetBounds()
	{
		return Scaled(CurrentSprite != null ? CurrentSprite.boundsData : null);
	}

	public Bounds GetUntrimmedBounds()
	{
		return Scaled(CurrentSprite != null ? CurrentSprite.untrimmedBoundsData : null);
	}

	private Bounds Scaled(Vector3[] data)
	{
		if (data == null || data.Length < 2)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Vector3 center = new Vector3(data[0].x * _scale.x, data[0].y * _scale.y, data[0].z * _scale.z);
		Vector3 size = new Vector3(data[1].x * Mathf.Abs(_scale.x), data[1].y * Mathf.Abs(_scale.y), data[1].z * Mathf.Abs(_scale.z));
		return new Bounds(center, size);
	}
}
