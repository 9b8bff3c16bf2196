namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Request for the cancellation motives. It carries no fields.
    /// </summary>
    public class ReasonCancellationRequest
    {
    }
}
