/*
 * Opens the hero selection screen when the attached tk2d button is clicked. It keeps a reference
 * to the configured main cavemen, taken from the game's caveman config in Start and replaced
 * whenever the config raises OnConfigUpdated while this object is enabled. On click it unlocks and
 * saves "mainHero" if needed, creates the selection prefab and fills each of its items from the
 * hero data. A hero picked in that screen is passed on to the level manager.
 */
using UnityEngine;

public class HeroSelectionButtonController : MonoBehaviour {
	public GameObject HeroSelectionPrefab;
	public const string EVENT_HERO_SELECTION_BUTTON_CLICKED = "EVENT_HERO_SELECTION_BUTTON_CLICKED";
	
	private MainCaveman[] heroData;
	
	void OnEnable()
	{
		// The singleton may not exist yet, so the subscription is skipped rather than failing.
		if(Singleton<GameHandler>.Instance != null) {
			Singleton<GameHandler>.Instance.CavemanConfig.OnConfigUpdated += OnConfigUpdated;	
		}	
	}
	
	void OnDisable()
	{
		if(Singleton<GameHandler>.Instance != null) {
			Singleton<GameHandler>.Instance.CavemanConfig.OnConfigUpdated -= OnConfigUpdated;	
		}
	}
	
	void Start () {
		tk2dUIItem uiItem = GetComponent<tk2dUIItem>();
		uiItem.OnClick += OnButtonClicked;
		heroData = Singleton<GameHandler>.Instance.CavemanConfig.ConfigXml.MainCavemen;
	}
	
	private void OnConfigUpdated(CavemanConfigXML config)
	{
		heroData = config.MainCavemen;
	}
	
	private void OnButtonClicked() {
		Messenger.Broadcast(EVENT_HERO_SELECTION_BUTTON_CLICKED, MessengerMode.DONT_REQUIRE_LISTENER);
		// The main hero is unlocked on first use, so at least that hero shows as unlocked in the
		// screen built below.
		if(!Singleton<GameHandler>.Instance.UserSaveData.IsHeroUnlocked("mainHero"))
		{
			Singleton<GameHandler>.Instance.UserSaveData.UnlockHero("mainHero");	
			Singleton<GameHandler>.Instance.UserSaveData.Save();
		}
		GameObject go = GameObject.Instantiate(HeroSelectionPrefab) as GameObject;
		HeroSelectionUIController controller = go.GetComponent<HeroSelectionUIController>();
		controller.SelectedHeroKey += SelectedHeroKey;
		int idx = 0;
		// Items are filled by position, so item 0 gets heroData[0] and so on; heroData needs at
		// least as many entries as there are items, or indexing throws.
		foreach(HeroSelectionItemController item in controller.Items)
		{
			MainCaveman caveman = heroData[idx];
			item.HeroKey = caveman.HeroKey;
			item.HeroName = caveman.HeroName;
			item.HeroIcon = caveman.IconName.ToString();
			item.HeroSpecialAbility = caveman.SpecialAbility.ToString();
			item.HeroTradeOff = caveman.TradeOff.ToString();		
			item.SetUnlocked(Singleton<GameHandler>.Instance.UserSaveData.IsHeroUnlocked(caveman.HeroKey));
			IAP product = Singleton<GameHandler>.Instance.StoreManager.GetProduct(caveman.HeroKey);
			
			// With no store product for the hero key, the buy button keeps whatever price text it
			// already had.
			if(product != null)
			{
				item.buyButtonController.DisplayPrice = product.Price.ToString();		
			}
			
			idx++;
		}
	}
	
	private void SelectedHeroKey(string heroKey)
	{
		Singleton<GameHandler>.Instance.LevelManager.UseHeroCaveman(heroKey);
	}
}
