/*
 * Animates three dots as a looping loading indicator by switching each sprite's scale between 0
 * (hidden) and 1 (shown). Start hides all three. Each frame adds time until the timer passes half
 * a second, and the next frame applies one step: show dot 1, then dot 2, then dot 3, then hide
 * all, and repeat.
 */
using UnityEngine;

public class LoadingBar : MonoBehaviour {

    public GameObject dot1;
    public GameObject dot2;
    public GameObject dot3;

    private const float animateChangeTime = 0.5f;
    private float animateTimer = 0.0f;
    /// <summary>
    /// Starts at 1, so the first step shows dot 1.
    /// </summary>
    private int animateStep = 1;

    private tk2dSprite dot1Sprite;
    private tk2dSprite dot2Sprite;
    private tk2dSprite dot3Sprite;

    void Awake()
    {
        dot1Sprite = dot1.GetComponent<tk2dSprite>();
        dot2Sprite = dot2.GetComponent<tk2dSprite>();
        dot3Sprite = dot3.GetComponent<tk2dSprite>();
    }

	// Use this for initialization
	void Start () {
        dot1Sprite.scale = new Vector3(0, 0, 1);
        dot2Sprite.scale = new Vector3(0, 0, 1);
        dot3Sprite.scale = new Vector3(0, 0, 1);
    }
	
	// Update is called once per frame
	void Update () {
        Animating();
    }

    private void Animating()
    {
        // The comparison comes before the addition, and the frame that applies a step adds
        // nothing. Example at a steady 0.2 s per frame: the timer goes 0.2, 0.4, 0.6, and the
        // fourth frame steps, so one step happens every 0.8 s.
        if (animateTimer <= animateChangeTime)
        {
            animateTimer += Time.deltaTime;
        }
        else
        {
            animateTimer = 0.0f;
            switch (animateStep)
            {
                case 1:
                    dot1Sprite.scale = new Vector3(1, 1, 1);
                    break;
                case 2:
                    dot2Sprite.scale = new Vector3(1, 1, 1);
                    break;
                case 3:
                    dot3Sprite.scale = new Vector3(1, 1, 1);
                    break;
                case 4:
                    dot1Sprite.scale = new Vector3(0, 0, 1);
                    dot2Sprite.scale = new Vector3(0, 0, 1);
                    dot3Sprite.scale = new Vector3(0, 0, 1);
                    break;
                default:
                    break;
            }

            // The steps cycle 1, 2, 3, 4, 1. A full cycle is four intervals: three dots appearing
            // one by one, then all cleared together.
            if(animateStep >= 4)
            {
                animateStep = 1;
            }
            else
            {
                animateStep += 1;
            }
        }
    }
}
