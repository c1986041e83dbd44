/*
 * A movement-slowing effect that shows a water splash sprite on its object while the object is
 * moving. PlayFX spawns the splash once, parented to parent and offset from it, and EndFX stops
 * and destroys it. In Start, the effect subscribes to the first animation controller it finds on
 * the object, checked in a fixed order. The matching handler shows the splash for movement
 * animations and hides it for all others.
 */
using UnityEngine;

public class WaterSlowEffect : Effect
{
    /// <summary>
    /// When null, no splash is spawned. The prefab must carry a MapObjectEffectDataHolder and a
    /// tk2dSpriteAnimator.
    /// </summary>
    public GameObject waterSlowPrefab;

    public Transform parent;

    public MapObjectEffect effectData;

    /// <summary>
    /// Null until Splash runs; ShowSplash and HideSplash do nothing while it is null.
    /// </summary>
    private GameObject waterSplashObject;

    /// <summary>
    /// Keeps repeated PlayFX calls from spawning more than one splash until EndFX clears the flag.
    /// </summary>
    private bool splashing;

    void OnDestroy()
    {
        waterSlowPrefab = null;
    }

    void Start()
    {
        // Only one controller is subscribed, checked in the order hero, monster, melee unit,
        // ranged unit.
        if (GetComponent<HeroAnimationController>() != null)
        {
            GetComponent<HeroAnimationController>().OnAnimationChanged += OnHeroAnimationChanged;
        }
        else if (GetComponent<MonsterAnimationController>() != null)
        {
            GetComponent<MonsterAnimationController>().OnAnimationChanged += OnMonsterAnimationChanged;
        }
        else if (GetComponent<UnitMeleeAnimationController>() != null)
        {
            GetComponent<UnitMeleeAnimationController>().OnAnimationChanged += OnMeleeUnitAnimationChanged;
        }
        else if (GetComponent<UnitRangeAnimationController>() != null)
        {
            GetComponent<UnitRangeAnimationController>().OnAnimationChanged += OnRangeUnitAnimationChanged;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    protected override void PlayFX ()
    {
        base.PlayFX();

        if (!splashing)
        {
            splashing = true;

            Splash();
        }
    }

    public override void EndFX()
    {
        base.EndFX();

        splashing = false;

        if (waterSplashObject != null)
        {
            waterSplashObject.GetComponent<tk2dSpriteAnimator>().Stop();
            Destroy(waterSplashObject);
        }
    }

    private void Splash()
    {
        if (waterSlowPrefab != null)
        {
            // Spawns at parent's position, so parent must be set before PlayFX whenever a prefab
            // is assigned.
            waterSplashObject = Instantiate(waterSlowPrefab, parent.transform.position, Quaternion.identity);
            waterSplashObject.GetComponent<MapObjectEffectDataHolder>().mapObjectEffectData = effectData;
            waterSplashObject.transform.parent = parent;

            var newPosition = waterSplashObject.transform.position;
            // Applies a world-space offset of 2 right and 5 down; for example, a parent at (10,
            // 10) puts the splash at (12, 5).
            newPosition.x += 2f;
            newPosition.y -= 5f;
            waterSplashObject.transform.position = newPosition;

            // Then fixes the local z at -0.01 relative to parent, keeping the offset x and y.
            waterSplashObject.transform.localPosition = new Vector3(waterSplashObject.transform.localPosition.x, waterSplashObject.transform.localPosition.y, -0.01f);

            waterSplashObject.GetComponent<tk2dSpriteAnimator>().Play();
        }
    }

    private void HideSplash ()
    {
        if (waterSplashObject != null)
        {
            waterSplashObject.SetActive(false);
        }
    }

    private void ShowSplash()
    {
        if (waterSplashObject != null)
        {
            waterSplashObject.SetActive(true);
        }
    }


    private void OnHeroAnimationChanged(string animationName)
    {
        // Moving in any of the four directions shows the splash; every other animation name hides
        // it.
        if (animationName == "MoveNorthAnimation" || animationName == "MoveSouthAnimation" || animationName == "MoveEastAnimation" || animationName == "MoveWestAnimation")
        {
            ShowSplash();
        }
        else
        {
            HideSplash();
        }
    }

    private void OnMonsterAnimationChanged(string animationName, bool flippedX, bool flippedY)
    {
        // Monster movement animations use different names (front, back, side) from the hero and
        // unit ones.
        if (animationName == "MoveFront" || animationName == "MoveBack" || animationName == "MoveSide")
        {
            ShowSplash();
        }
        else
        {
            HideSplash();
        }
    }

    private void OnMeleeUnitAnimationChanged(string animationName)
    {
        if (animationName == "MoveNorthAnimation" || animationName == "MoveSouthAnimation" || animationName == "MoveEastAnimation" || animationName == "MoveWestAnimation")
        {
            ShowSplash();
        }
        else
        {
            HideSplash();
        }
    }

    private void OnRangeUnitAnimationChanged(string animationName)
    {
        if (animationName == "MoveNorthAnimation" || animationName == "MoveSouthAnimation" || animationName == "MoveEastAnimation" || animationName == "MoveWestAnimation")
        {
            ShowSplash();
        }
        else
        {
            HideSplash();
        }
    }
}
