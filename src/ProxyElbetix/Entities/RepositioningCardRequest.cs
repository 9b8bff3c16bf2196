namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card reposition request.
    /// </summary>
    public class RepositioningCardRequest
    {
        public string numeroDeCuenta { get; set; }
    }
}
