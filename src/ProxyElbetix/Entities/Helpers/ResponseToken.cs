namespace ProxyElbetix.Entities.Helpers
{
    /// <summary>
    /// Token route reply: status 0 with the new token, any other status without one.
    /// </summary>
    public class ResponseToken
    {
        public int status { get; set; }
        public string token { get; set; }
    }
}
