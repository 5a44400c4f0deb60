// Stands in for Unity IAP (in-app billing): a store that initializes at once and declines every
// payment unless a test sets UnityPurchasing.Paid, and a receipt validator that accepts only the
// plain, unsigned receipts this store issues for this app.
//
// Receipt format: one entry per line, each "GooglePlay|<bundle id>|<product id>|<transaction id>|
// <purchase date, ISO 8601>". Nothing is signed or encoded.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class Product
    {
        public string id;
        public ProductType type;

        // The receipt of the latest paid purchase, or null.
        public string receipt;
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    // Collects the products the game sells.
    public class ConfigurationBuilder
    {
        readonly List<Product> productList = new List<Product>();

        ConfigurationBuilder(IPurchasingModule module)
        {
            this.module = module;
        }

        public IPurchasingModule module { get; private set; }

        // The products added so far, in order.
        public IList<Product> products
        {
            get { return productList; }
        }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            return new ConfigurationBuilder(module);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Product product = new Product();
            product.id = id;
            product.type = type;
            productList.Add(product);
            return this;
        }
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        // While false (the default) every purchase is declined; only a test sets it.
        public static bool Paid;

        static int transactions;

        // Hands the listener its controller at once.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            listener.OnInitialized(new StoreController(listener, builder), new ExtensionProvider());
        }

        internal static string MakeReceipt(string productId)
        {
            transactions++;
            return "GooglePlay|" + Application.bundleIdentifier + "|" + productId
                + "|T" + transactions.ToString(CultureInfo.InvariantCulture)
                + "|" + DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
        }

        sealed class ExtensionProvider : IExtensionProvider
        {
        }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            readonly List<Product> products;

            public StoreController(IStoreListener listener, ConfigurationBuilder builder)
            {
                this.listener = listener;
                products = builder != null ? new List<Product>(builder.products) : new List<Product>();
            }

            // Declines the payment unless Paid is set; then the product gets a fresh receipt and
            // goes to ProcessPurchase. An id that was never added still gets a product of its own.
            public void InitiatePurchase(string productId)
            {
                Product product = products.Find(p => p.id == productId);
                if (product == null)
                {
                    product = new Product();
                    product.id = productId;
                }

                if (!Paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                product.receipt = MakeReceipt(productId);
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }

        DateTime purchaseDate { get; }

        string transactionID { get; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    // No key data: the stand-in store signs nothing.
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    // Accepts a receipt only when every entry was issued by the stand-in store ("GooglePlay")
    // for appBundleId; the key arguments are not used.
    public class CrossPlatformValidator
    {
        readonly string appBundleId;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string receipt)
        {
            if (string.IsNullOrEmpty(receipt))
                throw new IAPSecurityException("No receipt");

            List<IPurchaseReceipt> entries = new List<IPurchaseReceipt>();
            foreach (string line in receipt.Split('\n'))
            {
                string entry = line.TrimEnd('\r');
                if (entry.Length == 0)
                    continue;

                string[] parts = entry.Split('|');
                if (parts.Length != 5)
                    throw new IAPSecurityException("Garbled receipt");
                if (parts[0] != "GooglePlay")
                    throw new IAPSecurityException("Receipt not issued by this store");
                if (parts[1] != appBundleId)
                    throw new IAPSecurityException("Receipt issued for another app");
                if (parts[2].Length == 0 || parts[3].Length == 0)
                    throw new IAPSecurityException("Garbled receipt");

                DateTime date;
                if (!DateTime.TryParse(parts[4], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out date))
                    throw new IAPSecurityException("Garbled receipt");

                entries.Add(new Entry(parts[2], date, parts[3]));
            }

            if (entries.Count == 0)
                throw new IAPSecurityException("Garbled receipt");
            return entries.ToArray();
        }

        sealed class Entry : IPurchaseReceipt
        {
            public Entry(string productID, DateTime purchaseDate, string transactionID)
            {
                this.productID = productID;
                this.purchaseDate = purchaseDate;
                this.transactionID = transactionID;
            }

            public string productID { get; private set; }

            public DateTime purchaseDate { get; private set; }

            public string transactionID { get; private set; }
        }
    }
}
