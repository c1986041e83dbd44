using System;

/// <summary>
/// One inspector entry of MapObjectsEffectsHandler: the holder object whose children are of a map
/// object type, and the key of that type's effect in the config's MapObjectEffects.
/// </summary>
[Serializable]
public class TypeAndEffectKeyPair
{
	public string dynamicSpriteHolderName;
	public InteractableMapObjectType interactableMapObjectType;
	public string key;
}
