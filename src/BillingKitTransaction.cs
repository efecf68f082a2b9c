/*
 * Wraps a plugin BillingTransaction so callers can read its fields without null checks. Each
 * getter copies the field out through the NotNull extension when a transaction is wrapped, and
 * otherwise returns a default. BillingKit builds one per finished purchase and one per restored
 * transaction.
 */
using System;
using VoxelBusters.NativePlugins;
using TalroRex.Extensions;

// A wrapper containing all information about a transaction made (=purchase, restore)
public class BillingKitTransaction {

    private BillingTransaction m_transaction;

    /// <summary>
    /// The private setters are empty, so every value always comes from the wrapped transaction;
    /// with none wrapped, the string properties return null.
    /// </summary>
    public string ProductIdentifier { get { string productIdentifier = null; m_transaction.NotNull(() => { productIdentifier = m_transaction.ProductIdentifier; }); return productIdentifier; } private set{} }
    /// <summary>
    /// Falls back to DateTime.Now when no transaction is wrapped, so a missing transaction still
    /// yields a date instead of throwing; TransactionDateLocal uses the same fallback.
    /// </summary>
    public DateTime TransactionDateUTC { get { DateTime transactionDateUTC = DateTime.Now; m_transaction.NotNull(() => { transactionDateUTC = m_transaction.TransactionDateUTC; }); return transactionDateUTC; } private set{} }
    public DateTime TransactionDateLocal { get { DateTime transactionDateLocal = DateTime.Now; m_transaction.NotNull(() => { transactionDateLocal = m_transaction.TransactionDateLocal; }); return transactionDateLocal; } private set{} }
    public string TransactionIdentifier { get { string transactionIdentifier = null; m_transaction.NotNull(() => { transactionIdentifier = m_transaction.TransactionIdentifier; }); return transactionIdentifier; } private set{} }
    public string TransactionReceipt { get { string transactionReceipt = null; m_transaction.NotNull(() => { transactionReceipt = m_transaction.TransactionReceipt; }); return transactionReceipt; } private set{} }
    public string Error { get { string error = null; m_transaction.NotNull(() => { error = m_transaction.Error; }); return error; } private set{} }
    public string RawPurchaseData { get { string rawPurchaseData = null; m_transaction.NotNull(() => { rawPurchaseData = m_transaction.RawPurchaseData; }); return rawPurchaseData; } private set{} }

    /// <summary>
    /// transaction may be null; each getter then returns its fallback.
    /// </summary>
    public BillingKitTransaction(BillingTransaction transaction) {
        m_transaction = transaction;
    }

}
