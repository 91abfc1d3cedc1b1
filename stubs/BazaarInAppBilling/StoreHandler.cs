// Stand-in for the BazaarInAppBilling billing service (see README.md): a billing service is not
// rebuilt. It answers unpaid: every purchase is refused unless a test's own call switches it to pay.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BazaarInAppBilling
{
    [Serializable]
    public class Product
    {
        public string productId;

        /// <summary>
        /// The price text the store lists, set in the scene as the inspector would.
        /// </summary>
        public string price;
    }

    public class Purchase
    {
        public string productId;
        public string orderId;
    }

    public class StoreHandler : MonoBehaviour
    {
        /// <summary>
        /// Stand-in only: the error code a refused purchase reports; the shop shows it in its error
        /// dialog.
        /// </summary>
        public const int PaymentRefused = 1;

        /// <summary>
        /// Stand-in only: the error code of an inventory check that finds nothing.
        /// </summary>
        public const int NotInInventory = 8;

        /// <summary>
        /// Stand-in only: the error code of a billing service that fails to start.
        /// </summary>
        public const int ServiceUnavailable = 2;

        public static StoreHandler instance;

        public Product[] products;
        public bool validatePurchases;

        readonly Dictionary<string, Purchase> inventory = new Dictionary<string, Purchase>();
        bool pays;
        bool failsToStart;

        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Stand-in only, for a test's own call: makes purchases succeed. Off by default; no start,
        /// scene or setting sets it.
        /// </summary>
        public void PayInTest(bool pay)
        {
            pays = pay;
        }

        /// <summary>
        /// Stand-in only, for a test's own call: makes the billing service fail to start, as on a
        /// device without the store. Off by default.
        /// </summary>
        public void FailToStartInTest(bool fail)
        {
            failsToStart = fail;
        }

        public void InitializeBillingService(Action<int, string> onFailed, Action onSuccess)
        {
            if (failsToStart)
            {
                onFailed(ServiceUnavailable, "The billing service is unavailable.");
                return;
            }
            onSuccess();
        }

        /// <summary>
        /// The prices are the ones the scene set.
        /// </summary>
        public void LoadProductPrices(Action<int, string> onFailed, Action onSuccess)
        {
            onSuccess();
        }

        public void Purchase(int productIndex, Action<int, string> onFailed, Action<Purchase, int> onSuccess)
        {
            if (!pays)
            {
                onFailed(PaymentRefused, "Payment refused: the billing stand-in takes no payment.");
                return;
            }
            var purchase = new Purchase { productId = products[productIndex].productId, orderId = Guid.NewGuid().ToString() };
            inventory[purchase.productId] = purchase;
            onSuccess(purchase, productIndex);
        }

        public void CheckInventory(int productIndex, Action<int, string> onFailed, Action<Purchase, int> onSuccess)
        {
            if (inventory.TryGetValue(products[productIndex].productId, out Purchase purchase))
                onSuccess(purchase, productIndex);
            else
                onFailed(NotInInventory, "The product is not in the inventory.");
        }
    }
}
