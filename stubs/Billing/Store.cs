// Stand-in for the app store's billing service: it knows no prices and nothing is bought; only tests may mark a purchase.
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class Store
	{
		static readonly HashSet<string> products = new HashSet<string>();
		static readonly HashSet<string> purchases = new HashSet<string>();

		public static void Initialize(IEnumerable<string> productIds, Action<bool> ready)
		{
			products.UnionWith(productIds);
			ready(true);
		}

		public static string GetPrice(string id)
		{
			return "";
		}

		public static bool HasPurchase(string id)
		{
			return products.Contains(id) && purchases.Contains(id);
		}

		// For tests only (InternalsVisibleTo("Tests")).
		internal static void Grant(string id)
		{
			purchases.Add(id);
		}

		internal static void Revoke(string id)
		{
			purchases.Remove(id);
		}
	}
}
