namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Request for the block and unblock motives. It carries no fields.
    /// </summary>
    public class ReasonBlockUnBlockRequest
    {
    }
}
