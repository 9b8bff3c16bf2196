namespace ProxyElbetix.Entities.Helpers
{
    /// <summary>
    /// Stored: the held token may be used. Expired: the backend refused it, so a new one is fetched.
    /// </summary>
    public enum SessionStatus
    {
        Stored,
        Expired
    }
}
