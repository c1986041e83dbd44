using UnityEngine;

/// <summary>
/// On the UI camera: its gray overlay covers the screen, and takes the touches, from the first
/// EventGrayOutCamera (true fades it in) until each has been cancelled (EventCancelGrayOutCamera:
/// touches go through at once, true fades it out); EventUpdateGrayoutCameraZOrder sets the
/// overlay's z among the UI's objects.
/// </summary>
public class GrayOutCameraController : MonoBehaviour
{
	public GrayOverlayController grayOverlay;

	private int grayOuts;

	void OnEnable()
	{
		Messenger<bool>.AddListener("EventGrayOutCamera", OnGrayOut);
		Messenger<bool>.AddListener("EventCancelGrayOutCamera", OnCancelGrayOut);
		Messenger<float>.AddListener("EventUpdateGrayoutCameraZOrder", OnUpdateZOrder);
	}

	void OnDisable()
	{
		Messenger<bool>.RemoveListener("EventGrayOutCamera", OnGrayOut);
		Messenger<bool>.RemoveListener("EventCancelGrayOutCamera", OnCancelGrayOut);
		Messenger<float>.RemoveListener("EventUpdateGrayoutCameraZOrder", OnUpdateZOrder);
	}

	void OnGrayOut(bool animated)
	{
		grayOuts++;
		if (grayOuts > 1)
		{
			return;
		}
		grayOverlay.OnFadeOutCompleted = null;
		grayOverlay.gameObject.SetActive(true);
		grayOverlay.GetComponent<Collider>().enabled = true;
		if (animated)
		{
			grayOverlay.FadeIn();
		}
		else
		{
			grayOverlay.Tinted(false);
		}
	}

	void OnCancelGrayOut(bool animated)
	{
		if (grayOuts == 0 || --grayOuts > 0)
		{
			return;
		}
		grayOverlay.GetComponent<Collider>().enabled = false;
		if (animated)
		{
			grayOverlay.OnFadeOutCompleted = () => grayOverlay.gameObject.SetActive(false);
			grayOverlay.FadeOut();
		}
		else
		{
			grayOverlay.gameObject.SetActive(false);
		}
	}

	void OnUpdateZOrder(float z)
	{
		Vector3 position = grayOverlay.transform.position;
		position.z = z;
		grayOverlay.transform.position = position;
	}
}
