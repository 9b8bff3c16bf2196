namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Wrapper whose property name matches the backend's root object.
    /// </summary>
    public class AccountInfoResponse
    {
        public RespuestaWsCCConsultaInformacionCuentaEje RespuestaWsCCConsultaInformacionCuentaEje { get; set; }
    }
}
