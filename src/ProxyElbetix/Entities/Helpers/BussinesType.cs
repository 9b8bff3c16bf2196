/*
 * Exposes one fixed business type code through the read-only L1BRE property.
 */
namespace ProxyElbetix.Entities.Helpers
{
    public static class BussinesType
    {
        public static string L1BRE
        {
            get { return "CCL1BRE"; }
        }
    }
}
