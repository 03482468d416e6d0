// Stand-in for the store (billing) plug-in, not the real thing: lists products with a price; every purchase
// and restore answers "not paid".
using System;

namespace UnityEngine
{
	public static class Store
	{
		public static string Price(string id) => "$0.99";
		public static void Buy(string id, Action<bool> done)
		{
			Engine.Output("Store: purchase " + id);
			done?.Invoke(false);
		}
		public static void Restore(Action<bool> done)
		{
			Engine.Output("Store: restore");
			done?.Invoke(false);
		}
	}
}
