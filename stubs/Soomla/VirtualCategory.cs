// Stand-in for Soomla.Store.VirtualCategory: a named list of good ids.
using System.Collections.Generic;

namespace Soomla.Store
{
	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds)
		{
			Name = name;
			GoodItemIds = goodItemIds;
		}
	}
}
