// Stand-in for the Prime31 Google billing plug-in. The billing service is not rebuilt: billing is
// supported, the inventory holds only purchases that a test itself completed, and every purchase
// the game starts fails. Only a test's own call (CompletePurchaseForTest) completes one.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// CompletePurchaseForTest adds the SKU to s_Owned and raises purchaseSucceededEvent;
    /// queryInventory then returns the owned SKUs found in its array, with an empty SKU-info list,
    /// and GoogleIAB.Reset clears the owned SKUs and every event handler.
    /// </summary>
    public class GooglePurchase
    {
        public string productId { get; set; }
    }

    public class GoogleSkuInfo
    {
        public string productId { get; set; }
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void Reset()
        {
            billingSupportedEvent = null; billingNotSupportedEvent = null;
            queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
            purchaseCompleteAwaitingVerificationEvent = null; purchaseSucceededEvent = null; purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
        }

        internal static void BillingSupported() => billingSupportedEvent?.Invoke();
        internal static void InventorySucceeded(List<GooglePurchase> p) => queryInventorySucceededEvent?.Invoke(p, new List<GoogleSkuInfo>());
        internal static void PurchaseSucceeded(GooglePurchase p) => purchaseSucceededEvent?.Invoke(p);
        internal static void PurchaseFailed(string error, int response) => purchaseFailedEvent?.Invoke(error, response);
        internal static void ConsumeFailed(string error) => consumePurchaseFailedEvent?.Invoke(error);
    }

    public static class GoogleIAB
    {
        static readonly List<string> s_Owned = new List<string>();

        internal static void Reset()
        {
            s_Owned.Clear();
            GoogleIABManager.Reset();
        }

        public static void init(string publicKey) => GoogleIABManager.BillingSupported();

        public static void queryInventory(string[] skus) =>
            GoogleIABManager.InventorySucceeded(s_Owned.FindAll(id => Array.IndexOf(skus, id) >= 0)
                .ConvertAll(id => new GooglePurchase { productId = id }));

        /// <summary>Unpaid: the purchase fails with the service's "user cancelled" response.</summary>
        public static void purchaseProduct(string sku, string developerPayload) =>
            GoogleIABManager.PurchaseFailed("Purchase not completed: no billing service here", 1);

        /// <summary>
        /// Consuming fails even for a SKU a test completed, so s_Owned never shrinks except through
        /// Reset.
        /// </summary>
        public static void consumeProduct(string sku) => GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
        public static void consumeProducts(string[] skus) { foreach (var sku in skus) consumeProduct(sku); }

        /// <summary>Test side only: completes a purchase of the product, which is then owned.</summary>
        public static void CompletePurchaseForTest(string sku)
        {
            s_Owned.Add(sku);
            GoogleIABManager.PurchaseSucceeded(new GooglePurchase { productId = sku });
        }
    }

    public static class Utils
    {
        public static void logObject(object obj) => Debug.Log(obj is System.Collections.IEnumerable e && !(obj is string)
            ? "[" + string.Join(", ", System.Linq.Enumerable.Cast<object>(e)) + "]" : obj);
    }
}
