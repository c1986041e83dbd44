/*
 * Drives a single food object. It holds its FoodInfo, swaps between the default and eaten sprites,
 * parents and positions itself, and plays a short drop animation. After Consume, it floats upward
 * until its Expiration destroys it. Each public action first invokes its Action hook, which
 * NetworkFoodController uses to repeat the same call on other peers.
 */
using System;
using System.Collections;
using UnityEngine;

public class FoodController : MonoBehaviour
{
    [SerializeField]
    private FoodInfo foodInfo;
    public Action<FoodInfo> OnFoodInfoUpdated;
	public Expiration expiration;
    public tk2dSprite renderedSprite;
    /// <summary>
    /// Upward speed in units per second while the object floats after being consumed.
    /// </summary>
    public float consumeSpeed = 1f;
    private bool isFloating = false;
	
	public FoodInfo FoodInfo 
	{ 
		get { return foodInfo; }
		set
		{
			// Only a different FoodInfo fires the hook, and it also resets the sprite to the
			// default one.
			if(foodInfo != value)
			{
				foodInfo = value;
				if(OnFoodInfoUpdated != null) OnFoodInfoUpdated(foodInfo);
				SetToDefault();
			}

		}
    }
    public Action OnTransformUpdated;
    public Action OnSetToDefault;
    public Action OnSetToEaten;
    public Action<float, float, float> OnDropped;
    public Action OnConsumed;

    void Awake () {

    }

    void Start()
    {
        // Hands the expiry callback to Expiration so the object destroys itself locally.
        expiration.OnExpired = OnExpired;
    }

    void Update()
    {
        if(isFloating)
        {
            // The target is recomputed 10 units above every frame, so the object never arrives and
            // rises at consumeSpeed per second until destroyed.
            this.transform.position = Vector3.MoveTowards(new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z), new Vector3(this.transform.position.x, this.transform.position.y + 10f, this.transform.position.z), Time.deltaTime * this.consumeSpeed);
        }
    }

    private void OnExpired()
    {
        GameObject.Destroy(this.gameObject);
    }
    
    public void UpdateTransform(GameObject parentObject, Vector3 position)
    {
        if(parentObject != null)
        {
            this.transform.parent = parentObject.transform;
        }
        
		// Sets the world position first, then forces the local z to the given z so depth is
		// relative to the parent. For example, with an unscaled parent at z=5 and z=-0.0025, the
		// local position briefly has z -5.0025 before being set to -0.0025.
		this.transform.position = position;
        Vector3 localPosition = this.transform.localPosition;
        localPosition.z = position.z;
        this.transform.localPosition = localPosition;

        if(OnTransformUpdated != null)OnTransformUpdated();
    }

    public void UpdateLocalPosition(Vector3 localPosition)
    {
        this.transform.localPosition = localPosition;
    }

    public void SetToDefault()
    {
        if(OnSetToDefault != null)OnSetToDefault();
        this.renderedSprite.SetSprite(foodInfo.DefaultSprite);
    }

    public void SetToEaten()
    {
        if(OnSetToEaten != null)OnSetToEaten();
        this.renderedSprite.SetSprite(foodInfo.EatenSprite);
    }

    /// <summary>
    /// Lifts the object by height from its current local position and animates it back to that
    /// remembered position.
    /// </summary>
    public void DropFromHeight(float height, float dropSpeed, float duration = 1f)
    {
        if(OnDropped != null) OnDropped(height, dropSpeed, duration);

        Vector3 currentPosition = this.transform.localPosition;

        Vector3 raisedPosition = new Vector3(currentPosition.x, currentPosition.y + height, currentPosition.z);
        this.transform.localPosition = raisedPosition;

        
        StartCoroutine(coDropAnimation(currentPosition, dropSpeed));
    }

    private IEnumerator coDropAnimation(Vector3 position, float dropSpeed, float duration = 1f)
    {
        while(duration > 0)
        {
            duration -= Time.deltaTime;
            // Moves at twice dropSpeed per second for about one second. For example, with height 5
            // and dropSpeed 1, the object travels 2 units and stops 3 above its start.
            float step = dropSpeed * Time.deltaTime * 2f;
            Vector3 newLocation = Vector3.MoveTowards(transform.localPosition, position, step);
            transform.localPosition = newLocation;
            
            yield return 0;
        }
    }

    /// <summary>
    /// Notifies listeners, shows the eaten sprite, starts floating and enables expiry, in that
    /// order.
    /// </summary>
    public void Consume()
    {
        if(OnConsumed != null) OnConsumed();

        SetToEaten();
        this.isFloating = true;
		this.expiration.WillExpire = true;
    }
}
