/*
 * Plain field container for a customer's identity, contact details and authentication state. Every
 * member is a public field with no validation, so an unset Birthdate stays DateTime.MinValue.
 */
using MqCenCore;
using System;

namespace RoutingServiceElbetix
{
    public class Customer
    {
        public Int32 Authentication;
        public UserAccount.SecurityType SecurityType;
        public String FullName;
        public String FirstName;
        public String LastName;
        public String SecondLastName;
        public DateTime Birthdate;
        public String Address_1;
        public String City;
        public String StateOrProvince;
        public String PostalCode;
        public String Phone_1;
        public String Phone_2;
        public String EmailAddress;
        public String ExternalCustomerID;
    }
}
