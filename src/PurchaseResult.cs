/// <summary>
/// The outcome of a purchase.
/// </summary>
public enum PurchaseResult
{
    Success,
    GeneralFailure,
    NotInitialized,
    IncifficientFunds
}
