/*
 * Fixed customer data for simulation mode: each static read-only property returns the same
 * literal, so no instance is needed.
 */
namespace ProxyElbetix.Entities.Helpers
{
    /// <summary>
    /// The customer that the service answers with in simulation mode, without the backend.
    /// </summary>
    public class SampleCustomer
    {
        public static string ExternalID { get { return "SIM-0001"; } }
        public static string FirstName { get { return "Juan"; } }
        public static string LastName { get { return "Pérez"; } }
        public static string SecondLastName { get { return "López"; } }
        /// <summary>
        /// Birthdate is yyyy-MM-dd text, unlike the dd/MM/yyyy that request validation expects for
        /// dates.
        /// </summary>
        public static string Birthdate { get { return "1980-05-17"; } }
        public static string AddressStreet { get { return "Av. Reforma"; } }
        public static string AddressNumber { get { return "100"; } }
        public static string City { get { return "Cuauhtémoc"; } }
        public static string StateOrProvince { get { return "Ciudad de México"; } }
        /// <summary>
        /// The postal code is text, so its leading zero is kept.
        /// </summary>
        public static string PostalCode { get { return "06600"; } }
    }
}
