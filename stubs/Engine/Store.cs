// Stand-in for the store (billing) plug-in, not the real thing: every product's price is the one fixed string
// "$0.99"; every purchase answers "not paid" and a restore finds nothing paid.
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
		// The real store calls restored with the id of each product paid for before; here none was.
		public static void Restore(Action<string> restored) => Engine.Output("Store: restore");
	}
}
