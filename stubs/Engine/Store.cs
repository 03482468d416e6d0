// Stand-in for the store (billing) plug-in, not the real thing: lists products with a price; every purchase
// and restore answers "not paid" unless a test sets Paid.
using System;

namespace UnityEngine
{
	public static class Store
	{
		public static string[] Products = { "ProPack", "Doubler" };
		public static bool Paid;
		public static string Price(string id) => "$0.99";
		public static void Buy(string id, Action<bool> done)
		{
			Engine.Output("Store: purchase " + id);
			done?.Invoke(Paid);
		}
		public static void Restore(Action<bool> done)
		{
			Engine.Output("Store: restore");
			done?.Invoke(Paid);
		}
	}
}
