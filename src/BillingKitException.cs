/*
 * Two exception types with fixed messages, reported when a billing request is already pending or a
 * product is already owned.
 */
using System;

public class BillingKitAlreadyRunningException : Exception {
    public BillingKitAlreadyRunningException() : base("BillingKit is already running") {}
}

public class BillingProductAlreadyPurchasedException : Exception {
    public BillingProductAlreadyPurchasedException() : base("Billing product is already purchased") {}
}
