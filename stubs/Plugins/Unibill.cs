// Stand-in for the Unibill billing plug-in (an app store): the catalogue comes from unibill_items.csv beside the
// program; no purchase is ever paid, and only a test's own call can record one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

namespace Unibill
{
    public enum UnibillState { SUCCESS, CRITICAL_ERROR }

    public class PurchasableItem
    {
        public string Id, name, localizedTitle, localizedDescription, isoCurrencySymbol, localizedPriceString;
        public decimal priceInLocalCurrency;
        public bool AvailableToPurchase = true;
    }

    public class PurchaseEvent
    {
        public PurchasableItem PurchasedItem;
        public string Receipt;
    }

    public class PurchaseFailedEvent
    {
        public PurchasableItem PurchasedItem;
    }

    public static class Unibiller
    {
        public static event Action<UnibillState> onBillerReady;
        public static event Action<bool> onTransactionsRestored;
        public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
        public static event Action<PurchasableItem> onPurchaseDeferred;
        public static event Action<PurchaseFailedEvent> onPurchaseFailed;

        public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];
        static readonly Dictionary<string, int> purchases = new Dictionary<string, int>();

        /// <summary>Reads the catalogue, lines of "id,title,description,price" in US dollars.</summary>
        public static void Initialise()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "unibill_items.csv");
            AllPurchasableItems = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Contains(',')).Select(l => l.Split(','))
                .Select(f => new PurchasableItem
                {
                    Id = f[0], name = f[1], localizedTitle = f[1], localizedDescription = f[2], isoCurrencySymbol = "USD",
                    priceInLocalCurrency = decimal.Parse(f[3], CultureInfo.InvariantCulture), localizedPriceString = "$" + f[3]
                }).ToArray() : new PurchasableItem[0];
            onBillerReady?.Invoke(AllPurchasableItems.Length > 0 ? UnibillState.SUCCESS : UnibillState.CRITICAL_ERROR);
        }

        /// <summary>Nobody pays here: every purchase fails.</summary>
        public static void initiatePurchase(string id)
        {
            Debug.Log("store: " + id + " was not paid");
            onPurchaseFailed?.Invoke(new PurchaseFailedEvent { PurchasedItem = AllPurchasableItems.FirstOrDefault(i => i.Id == id) });
        }

        /// <summary>
        /// Reports success at once and raises no purchase events, whereas Unibill's restore raises
        /// the purchase event again for each owned non-consumable.
        /// </summary>
        public static void restoreTransactions() => onTransactionsRestored?.Invoke(true);

        public static int GetPurchaseCount(string id) => purchases.TryGetValue(id, out int n) ? n : 0;
        public static int GetPurchaseCount(PurchasableItem item) => GetPurchaseCount(item.Id);

        /// <summary>For tests only: records a completed purchase and raises its event.</summary>
        internal static void RecordTestPurchase(string id)
        {
            purchases[id] = GetPurchaseCount(id) + 1;
            onPurchaseCompleteEvent?.Invoke(new PurchaseEvent { PurchasedItem = AllPurchasableItems.First(i => i.Id == id), Receipt = "test" });
        }
    }
}
