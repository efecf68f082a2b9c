// Possible BillingKitContexts
public class BillingKitContext
{
    /// <summary>
    /// Text label for the context; BillingKit passes it as the context argument of its IAP
    /// analytics event.
    /// </summary>
    public string value;
    private BillingKitContext(string value) { this.value = value;}

    /// <summary>
    /// Each read builds a new instance, so two reads of Store are different objects; compare value,
    /// not references.
    /// </summary>
    public static BillingKitContext Store { get { return new BillingKitContext("Store");} }
    public static BillingKitContext Gift { get { return new BillingKitContext("Gift");} } 
    public static BillingKitContext Reward { get { return new BillingKitContext("Reward");} } 
}
