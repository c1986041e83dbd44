using System;
using UnityEngine;

[ExecuteInEditMode]
public class FoodCaveController : MonoBehaviour 
{
    public System.Action<FoodCaveController> OnFoodCaveInactive;
    private FoodCaveOrientation currentOrientation;
    private FoodCaveTheme currentTheme;
    private int originalFoodCount;
    public string identification;
    public bool torchQue = false;
	public FoodCaveOrientation orientation;
    public FoodCaveTheme theme;
    public FoodCaveTorchController  foodCaveTorchController;
	public tk2dSprite               foodCaveSprite;
    public FoodAltarController      foodAltarController;
    public GameObject               foodHolder;
    
    public FoodHolderData[] foodHolderDatas;

    public Action<int, int, bool> OnFoodCaveSetup;
    public Action<int> OnCaveFoodCountSet;
    public Action<int> OnFoodCountReduced;

    void OnEnable()
    {
        if(this.foodAltarController != null)
        {
            this.foodAltarController.OnFoodCountSet += OnFoodCountSet;
            this.foodAltarController.OnFoodCountReduced += OnFoodCountChanged;
        }
    }

    void OnDisable()
    {
        if(this.foodAltarController != null)
        {
            this.foodAltarController.OnFoodCountSet -= OnFoodCountSet;
            this.foodAltarController.OnFoodCountReduced -= OnFoodCountChanged;
        }
    }

	
	// Use this for initialization
	void Start () 
	{
        this.currentOrientation = this.orientation;
        this.currentTheme = theme;
		this.torchQue = GetRandomBool();

        this.SetUpFoodCave();
	}
	
	public void SetUpFoodCave () 
	{
        if(this.OnFoodCaveSetup != null) this.OnFoodCaveSetup(Convert.ToInt32(this.orientation), Convert.ToInt32(this.theme), this.torchQue);

        string data = string.Format("cave{0}{1}", theme.ToString(), orientation.ToString());
        
		this.foodCaveSprite.SetSprite(this.foodCaveSprite.GetSpriteIdByName(data));

        if(this.foodCaveTorchController != null) this.foodCaveTorchController.SetUp(this.orientation);

        foreach(FoodHolderData holderData in this.foodHolderDatas)
        {
            if(holderData.orientation.Equals(this.orientation))
            {
                Vector3 holderPosition = holderData.position;
                if(foodHolder.transform.parent.transform.rotation.y != 0f)
                {
                    holderPosition.z *= -1f;
                }
                this.foodHolder.transform.localPosition = holderPosition;
                break;
            }
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
        // DEBUGING ONLY
        #if UNITY_EDITOR
        try
        {
            this.SetUpFoodCave();
        }
        catch
        {

        }
        #endif
	}

    public void OnFoodCountSet(int foodCount)
    {
        if(this.OnCaveFoodCountSet != null) this.OnCaveFoodCountSet(foodCount);

        this.originalFoodCount = foodCount;
        this.foodCaveTorchController.LeftFlameOn = true;
        this.foodCaveTorchController.RightFlameOn = true;
    }

    public void OnFoodCountChanged(int foodCount)
    {
        if(this.OnFoodCountReduced != null) this.OnFoodCountReduced(foodCount);

        foodCount -= this.originalFoodCount;
        float percentage = (Mathf.Abs((float)foodCount)/(float)originalFoodCount) * 100f;
        if(percentage <= 0f)
        {
            //Food is zero so all torches go off
            this.foodCaveTorchController.RightFlameOn = false;
            this.foodCaveTorchController.LeftFlameOn = false;
            if(this.OnFoodCaveInactive != null) OnFoodCaveInactive(this);
        } 
        else if (percentage <= 50f)
        {
            //Food is half or less, one torch goes out.
            this.foodCaveTorchController.LeftFlameOn = torchQue == true ? false : true;
            this.foodCaveTorchController.RightFlameOn = torchQue;
        }
        else if (percentage <= 100f)
        {
            //No food has been removed, all torches stay on
            this.foodCaveTorchController.LeftFlameOn = true;
            this.foodCaveTorchController.RightFlameOn = true;
        }
    }

	bool GetRandomBool()
	{
		return (UnityEngine.Random.Range(0, 2) == 0) ? false : true;
	}
}
