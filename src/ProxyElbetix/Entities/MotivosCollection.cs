namespace ProxyElbetix.Entities
{
    /// <summary>
    /// One block, unblock or cancellation motive.
    /// </summary>
    public class MotivosCollection
    {
        public string IdMotivo { get; set; }
        public string DescripcionMotivo { get; set; }
    }
}
