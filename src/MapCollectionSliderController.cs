/*
 * Runs a slide-out picker for map collections. Start hides the desert, snow and volcano buttons
 * and the background, which leaves the grass button visible, and keeps that button's toggle.
 * AnimateSlideOut and AnimateSlideIn arrive as messages sent up from a child toggle. Sliding in
 * only plays its clip, so the items stay active. Picking desert, snow or volcano switches the
 * grass toggle off and slides the picker in.
 */
using UnityEngine;

public class MapCollectionSliderController : MonoBehaviour
{
    public GameObject SliderBG;
    public GameObject GrassMapButton;
    public GameObject DesertMapButton;
    public GameObject SnowMapButton;
    public GameObject VolcanoMapButton;

    private tk2dUIToggleButton toggleButton;
    private Animation slideAnimation;

    void Awake()
    {
        slideAnimation = GetComponent<Animation>();
    }

    // Use this for initialization
    void Start() {
        HideItems();

        tk2dUIItem grassBtn = GrassMapButton.GetComponent<tk2dUIItem>();
        grassBtn.OnClick += OnClickGrassMapButton;
        tk2dUIItem desertBtn = DesertMapButton.GetComponent<tk2dUIItem>();
        desertBtn.OnClick += OnClickDesertMapButton;
        tk2dUIItem snowBtn = SnowMapButton.GetComponent<tk2dUIItem>();
        snowBtn.OnClick += OnClickSnowMapButton;
        tk2dUIItem volcanoBtn = VolcanoMapButton.GetComponent<tk2dUIItem>();
        volcanoBtn.OnClick += OnClickVolcanoMapButton;

        // Kept so that the picks below can turn the grass button's toggle off.
        toggleButton = GrassMapButton.GetComponent<tk2dUIToggleButton>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void AnimateSlideOut()
    {
        // The items are activated before the clip plays, so they are visible for the whole
        // slide-out.
        ShowItems();
        slideAnimation.Play("MapCollectionSlideOut");
    }

    private void AnimateSlideIn()
    {
        slideAnimation.Play("MapCollectionSlideIn");
    }

    private void HideItems()
    {
        DesertMapButton.SetActive(false);
        SnowMapButton.SetActive(false);
        VolcanoMapButton.SetActive(false);
        SliderBG.SetActive(false);
    }

    private void ShowItems()
    {
        DesertMapButton.SetActive(true);
        SnowMapButton.SetActive(true);
        VolcanoMapButton.SetActive(true);
        SliderBG.SetActive(true);
    }

    private void OnClickGrassMapButton()
    {
    }

    private void OnClickDesertMapButton()
    {
        // Puts the toggle back to off so its state matches the picker closing on the next line.
        toggleButton.IsOn = false;
        AnimateSlideIn();
    }

    private void OnClickSnowMapButton()
    {
        toggleButton.IsOn = false;
        AnimateSlideIn();
    }

    private void OnClickVolcanoMapButton()
    {
        toggleButton.IsOn = false;
        AnimateSlideIn();
    }
}
