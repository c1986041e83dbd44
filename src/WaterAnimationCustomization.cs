/*
 * Adds a river animation to water path and water pool objects. Each object gets a new
 * tk2dSpriteAnimator using the "RiverAnimation" library, which is loaded from Resources once and
 * shared. It also gets a RiverAnimationController that drives that animator under a sequential ID.
 * Both category overloads treat paths and pools the same and ignore other categories.
 */
using UnityEngine;
using System.Collections.Generic;

//customize the water effect
public class WaterAnimationCustomization : MapObjectCustomization
{
    private tk2dSpriteAnimation animationLibrary;
    /// <summary>
    /// Counter for the next controller ID. It keeps rising across all calls on this instance, so
    /// IDs run 0, 1, 2 in customization order.
    /// </summary>
    private int id = 0;
    
    public WaterAnimationCustomization()
    {
    }
    
    public override void Customize(MapObjectCategory category, GameObject mapObject)
    {
        switch(category)
        {
            case MapObjectCategory.WaterPath:
                CustomizeWater(mapObject);
                break;
            case MapObjectCategory.WaterPool:
                CustomizeWater(mapObject);
                break;
        }
    }

    public override void Customize(MapObjectCategory category, List<GameObject> mapObjects)
    {
        switch(category)
        {
            case MapObjectCategory.WaterPath:
                CustomizeWaters(mapObjects);
                break;
            case MapObjectCategory.WaterPool:
                CustomizeWaters(mapObjects);
                break;
        }
    }
    
    private void CustomizeWater(GameObject water)
    {
        // Loaded on first use and shared by every water object after that.
        if(animationLibrary == null)
        {
            animationLibrary = Resources.Load("RiverAnimation", typeof(tk2dSpriteAnimation)) as tk2dSpriteAnimation;
        }
        tk2dSprite realSprite = water.GetComponent<tk2dSprite>();
        // A new animator and controller are added on every call and linked, so the controller
        // drives that object's own animator.
        tk2dSpriteAnimator animator = water.AddComponent<tk2dSpriteAnimator>();
        animator.Library = animationLibrary;
        RiverAnimationController spriteController = water.AddComponent<RiverAnimationController>();
        spriteController.ID = id;
        spriteController.spriteAnimator = animator;
        id ++;
    }
    
    private void CustomizeWaters(List<GameObject> waters)
    {
        foreach(GameObject water in waters)
        {
            CustomizeWater(water);
        }
    }
}
