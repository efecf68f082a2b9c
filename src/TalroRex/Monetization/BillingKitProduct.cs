/*
 * Wraps a plugin BillingProduct so its fields can be read without null checks. Each getter copies
 * the field through NotNull and falls back to null, false or 0 when no product is wrapped.
 * BillingKit maps fetched products into these wrappers and hands Product back to the plugin for
 * purchase checks and buying.
 */
using VoxelBusters.NativePlugins;
using TalroRex.Extensions;

namespace TalroRex.Monetization {

    // A wrapper class containing all information about a billing product
    public class BillingKitProduct {

        private BillingProduct m_product;

        public string Name { get { string name = null; m_product.NotNull(() => { name = m_product.Name; }); return name; } private set { } }
        public string Description { get { string description = null; m_product.NotNull(() => { description = m_product.Description; }); return description; } private set { } }
        public bool IsConsumable { get { bool isConsumable = false; m_product.NotNull(() => { isConsumable = m_product.IsConsumable; }); return isConsumable; } private set { } }
        /// <summary>
        /// Returns 0 when no product is wrapped; BillingKit reports this value as the price in its
        /// IAP analytics event.
        /// </summary>
        public float Price { get { float price = 0.0f; m_product.NotNull(() => { price = m_product.Price; }); return price; } private set { } }
        public string LocalizedPrice { get { string localizedPrice = null; m_product.NotNull(() => { localizedPrice = m_product.LocalizedPrice; }); return localizedPrice; } private set { } }
        public string CurrencyCode { get { string currencyCode = null; m_product.NotNull(() => { currencyCode = m_product.CurrencyCode; }); return currencyCode; } private set { } }
        public string CurrencySymbol { get { string currencySymbol = null; m_product.NotNull(() => { currencySymbol = m_product.CurrencySymbol; }); return currencySymbol; } private set { } }
        public string ProductIdentifier { get { string productIdentifier = null; m_product.NotNull(() => { productIdentifier = m_product.ProductIdentifier; }); return productIdentifier; } private set { } }
        public string DeveloperPayload { get { string developerPayload = null; m_product.NotNull(() => { developerPayload = m_product.DeveloperPayload; }); return developerPayload; } private set { } }
        /// <summary>
        /// Exposes the wrapped plugin object, possibly null, for plugin calls that need that type.
        /// </summary>
        public BillingProduct Product { get { return m_product; } private set { } }

        /// <summary>
        /// Leaves m_product null, and since the field is private, an instance built this way
        /// reports the default for every property.
        /// </summary>
        protected BillingKitProduct() {}
        public BillingKitProduct(BillingProduct product) {
            m_product = product;
        }

        /// <summary>
        /// Reads through the guarded getters, so a wrapper with no product prints empty fields
        /// instead of throwing; Description, Price and DeveloperPayload are left out.
        /// </summary>
        public override string ToString () {
            return string.Format ("[BillingProduct: Name={0}, ProductIdentifier={1}, IsConsumable={2}, LocalizedPrice={3}, CurrencyCode={4}, CurrencySymbol={5}]", Name, ProductIdentifier, IsConsumable, LocalizedPrice, CurrencyCode, CurrencySymbol);
        }
    
    }

}
