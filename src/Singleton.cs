using UnityEngine;

// The one component of type T, kept across scene loads. Instance finds it or makes a GameObject named
// after T carrying it. The constructor records the instance, so T's own Awake (which AddComponent runs
// at once) already gets the same object from Instance.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	protected Singleton()
	{
		instance = this as T;
	}

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null)
				{
					GameObject owner = new GameObject(typeof(T).Name);
					instance = owner.AddComponent<T>();
					DontDestroyOnLoad(owner);
				}
			}
			return instance;
		}
	}
}
