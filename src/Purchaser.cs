/*
 * Registers the ConstData product ids with Unity IAP as consumables at Start, and buys them by id
 * on request. Initialization runs asynchronously, and only OnInitialized sets the controller that
 * BuyProductID needs. A failed purchase runs InAppManager's failure callback, when one is set,
 * before showing the store's reason in a popup.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace InappPurchase
{
    /// <summary>
    /// Sells the store products of ConstData. A purchase the store confirms goes to
    /// InAppManager.PurchaseProductSuccess with its product id.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        public static Purchaser instance;

        IStoreController storeController;

        /// <summary>
        /// Start registers only the ids in this list. An id left out is unknown to the controller,
        /// so WithID gives null for it and its Buy method shows the failure popup.
        /// </summary>
        static readonly string[] productIds =
        {
            ConstData.Portfolio40, ConstData.Portfolio30, ConstData.Portfolio20, ConstData.Portfolio10,
            ConstData.VirtualCurrency10, ConstData.VirtualCurrency5, ConstData.VirtualCurrency3,
            ConstData.Withdrawal100, ConstData.Withdrawal80, ConstData.Withdrawal60, ConstData.Withdrawal40, ConstData.Withdrawal20
        };

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (string id in productIds)
            {
                // As consumables, these products can be bought again and again, and the store
                // keeps no record that the player owns them.
                builder.AddProduct(id, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyPortfolio40() { BuyProductID(ConstData.Portfolio40); }
        public void BuyPortfolio30() { BuyProductID(ConstData.Portfolio30); }
        public void BuyPortfolio20() { BuyProductID(ConstData.Portfolio20); }
        public void BuyPortfolio10() { BuyProductID(ConstData.Portfolio10); }
        public void BuyVirtualCurrency10() { BuyProductID(ConstData.VirtualCurrency10); }
        public void BuyVirtualCurrency5() { BuyProductID(ConstData.VirtualCurrency5); }
        public void BuyVirtualCurrency3() { BuyProductID(ConstData.VirtualCurrency3); }
        public void BuyWithdrawal100() { BuyProductID(ConstData.Withdrawal100); }
        public void BuyWithdrawal80() { BuyProductID(ConstData.Withdrawal80); }
        public void BuyWithdrawal60() { BuyProductID(ConstData.Withdrawal60); }
        public void BuyWithdrawal40() { BuyProductID(ConstData.Withdrawal40); }
        public void BuyWithdrawal20() { BuyProductID(ConstData.Withdrawal20); }

        void BuyProductID(string id)
        {
            // storeController stays null until OnInitialized runs, and stays null for good if
            // initialization failed. A tap before the store is ready, or without one, therefore
            // ends in the popup instead of a null reference.
            Product product = storeController == null ? null : storeController.products.WithID(id);
            if (product == null || !product.availableToPurchase)
            {
                GenericPopup.Instance.PopupMessage("PURCHASE FAILED", "THE STORE IS NOT AVAILABLE");
                return;
            }
            storeController.InitiatePurchase(product);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Store initialization failed: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            InAppManager.Instance.PurchaseProductSuccess(e.purchasedProduct.definition.id);
            // Complete tells Unity IAP the purchase is finished, so it is not delivered again. If
            // PurchaseProductSuccess fails to grant the item, the purchase will not come back.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            if (InAppManager.Instance.OnInAppPurchaseFailed != null)
                InAppManager.Instance.OnInAppPurchaseFailed();
            // The popup shows the reason enum's name upper-cased, so UserCancelled becomes
            // USERCANCELLED.
            GenericPopup.Instance.PopupMessage("PURCHASE FAILED", reason.ToString().ToUpper());
        }
    }
}
