// Stand-in for Soomla.Store.SoomlaStore: Initialize reads the store assets into StoreInfo and raises OnSoomlaStoreInitialized.
namespace Soomla.Store
{
	public static class SoomlaStore
	{
		public static bool Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.SetStoreAssets(storeAssets);
			StoreEvents.OnSoomlaStoreInitialized();
			return true;
		}
	}
}
