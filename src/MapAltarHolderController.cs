using System;
using UnityEngine;

/// <summary>
/// Lets the player pick the altar, or a cave with an orientation chosen by stepping through three
/// values, then hides itself.
/// </summary>
public class MapAltarHolderController : MonoBehaviour
{

    public tk2dUIItem altarUiItem;
    public tk2dUIItem caveUiItem;
    public tk2dUIItem nextButton;
    public tk2dUIItem prevButton;
    public tk2dUIItem dispButton;
    public tk2dTextMesh dispTextMesh;
    public Action OnFoodAltarClick;
    public Action<FoodCaveOrientation> OnFoodCaveClick;

    /// <summary>
    /// Starts at the enum's zero value and keeps its value while the object is disabled and
    /// re-enabled.
    /// </summary>
    FoodCaveOrientation foodCaveOrientation;

    void OnEnable() {
        altarUiItem.OnClick += HandleOnAltarClick;
        caveUiItem.OnClick += HandleOnCaveClick;
        nextButton.OnClick += HandleOnNextButtonClick;
        prevButton.OnClick += HandleOnPrevButtonClick;
        // The display button advances the same way as the next button.
        dispButton.OnClick += HandleOnNextButtonClick;
    }

    /// <summary>
    /// Unhooking here pairs with OnEnable, so re-enabling after Close does not subscribe each
    /// handler twice.
    /// </summary>
    void OnDisable() {
        altarUiItem.OnClick -= HandleOnAltarClick;
        caveUiItem.OnClick -= HandleOnCaveClick;
        nextButton.OnClick -= HandleOnNextButtonClick;
        prevButton.OnClick -= HandleOnPrevButtonClick;
        dispButton.OnClick -= HandleOnNextButtonClick;
    }

    void HandleOnAltarClick() {
        OnFoodAltarClick();
        Close();
    }

    void HandleOnCaveClick() {
        OnFoodCaveClick(foodCaveOrientation);
        Close();
    }

    void HandleOnNextButtonClick() {
        // Cycles 0, 1, 2 forward: from 2, 2 + 1 = 3 exceeds 2, so it wraps to 0.
        foodCaveOrientation = (Convert.ToInt32(foodCaveOrientation) + 1) > 2 ? 0 : (FoodCaveOrientation)(Convert.ToInt32(foodCaveOrientation) + 1);
        dispTextMesh.text = foodCaveOrientation.ToString();
    }

    void HandleOnPrevButtonClick() {
        // Cycles backward: from 0, 0 - 1 = -1, so it wraps to 2.
        foodCaveOrientation = (Convert.ToInt32(foodCaveOrientation) - 1) < 0 ? (FoodCaveOrientation)2 : (FoodCaveOrientation)(Convert.ToInt32(foodCaveOrientation) - 1);
        dispTextMesh.text = foodCaveOrientation.ToString();
    }

    void Close() {
        gameObject.SetActive(false);
    }
}
