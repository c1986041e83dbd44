using UnityEngine;

/// <summary>
/// A tutorial speech bubble. MoveUp pops the bubble in and MoveDown takes it away, each over
/// moveTime (real time when ignoreTimeScale is set, read when the move starts), and the matching
/// delegate is called when the move ends; the bubble is hidden while down. The text is shown by a
/// tk2dTextMesh inside the bubble, and the bubble's arrow can bounce.
/// </summary>
public class TutorialTextboxController : MonoBehaviour
{
	public delegate void TutorialTextboxControllerOnAnimationDelegate();

	public TutorialTextboxControllerOnAnimationDelegate OnAnimationUpComplete;
	public TutorialTextboxControllerOnAnimationDelegate OnAnimationDownComplete;

	public GameObject bubble;
	public tk2dTextMesh textMesh;
	public GameObject arrow;
	public HandPointerController handPointerController;
	public bool ignoreTimeScale;
	public float moveTime = 0.3f;
	public float arrowBounceHeight = 8f;
	public float arrowBounceTime = 0.25f;

	bool isUp;
	Vector3 arrowRestPosition;

	/// <summary>
	/// True from MoveUp until MoveDown or Reset.
	/// </summary>
	public bool IsUp
	{
		get { return isUp; }
	}

	void Awake()
	{
		arrowRestPosition = arrow.transform.localPosition;
		SetBubbleScale(0f);
		bubble.SetActive(false);
	}

	public void ChangeText(string text)
	{
		textMesh.text = text;
		textMesh.Commit();
	}

	public void MoveUp()
	{
		isUp = true;
		bubble.SetActive(true);
		MoveBubble(1f, "OnBubbleUp");
	}

	public void MoveDown()
	{
		isUp = false;
		MoveBubble(0f, "OnBubbleDown");
	}

	/// <summary>
	/// Hides the bubble at once, without calling the delegates.
	/// </summary>
	public void Reset()
	{
		iTween.Stop(gameObject);
		StopLoopArrow();
		isUp = false;
		SetBubbleScale(0f);
		bubble.SetActive(false);
	}

	/// <summary>
	/// Bounces the arrow until StopLoopArrow, resting interval seconds at each end.
	/// </summary>
	public void LoopArrow(float interval = 0f)
	{
		StopLoopArrow();
		iTween.MoveBy(arrow, iTween.Hash("y", -arrowBounceHeight, "time", arrowBounceTime, "delay", interval, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutCubic, "ignoretimescale", ignoreTimeScale));
	}

	public void StopLoopArrow()
	{
		iTween.Stop(arrow);
		arrow.transform.localPosition = arrowRestPosition;
	}

	public void ChangeSortingLayer(string sortingLayerName)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.sortingLayerName = sortingLayerName;
		}
	}

	public void ChangeSortingOrder(int sortingOrder)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.sortingOrder = sortingOrder;
		}
	}

	void MoveBubble(float scale, string onComplete)
	{
		iTween.Stop(gameObject);
		iTween.ValueTo(gameObject, iTween.Hash("from", bubble.transform.localScale.x, "to", scale, "time", moveTime, "easetype", iTween.EaseType.easeOutSine, "onupdate", "SetBubbleScale", "oncomplete", onComplete, "ignoretimescale", ignoreTimeScale));
	}

	void SetBubbleScale(float scale)
	{
		bubble.transform.localScale = new Vector3(scale, scale, 1f);
	}

	void OnBubbleUp()
	{
		if (OnAnimationUpComplete != null)
		{
			OnAnimationUpComplete();
		}
	}

	void OnBubbleDown()
	{
		bubble.SetActive(false);
		if (OnAnimationDownComplete != null)
		{
			OnAnimationDownComplete();
		}
	}
}
