/*
 * Finds and creates customer user accounts in the user-accounts project, keyed by an external
 * customer ID. Create maps an external information response into a Customer. AddToDB checks
 * GetIDFromExternalID first and writes a record only when no match exists. Every path that
 * produces no account ID returns -5555. The session, the account collection and the user-accounts
 * project are fixed at construction and shared by all calls.
 */
using System.Threading.Tasks;

namespace RoutingServiceElbetix
{
    class CustomerManager
    {
        /// <summary>
        /// Field names resolved with GetFirstField on any table source when building a new account
        /// record.
        /// </summary>
        const string FLD_FIRST_NAME = "First_Name";
        const string FLD_LAST_NAME = "Last_Name";
        const string FLD_SECOND_LAST_NAME = "Second_Last_Name";
        const string FLD_ADDRESS_1 = "Address_1";
        const string FLD_CITY = "City";
        const string FLD_STATE_PROVINCE = "State_Province";
        const string FLD_POSTAL_CODE = "Zip";
        const string FLD_PHONE_1 = "tWorkPhone";
        const string FLD_PHONE_2 = "Phone_2";
        const string FLD_BIRTHDATE = "FechaNacimiento";

        MqCenCore.MqCensusSessionCore _session;
        MqCenCore.UserAccountCollection _userAccounts;
        MqCenCore.VNProject _usersProject;

        public CustomerManager(MqCenCore.MqCensusSessionCore session)
        {
            this._session = session;
            this._userAccounts = new MqCenCore.UserAccountCollection(session);
            // Resolved once, from the session's UserAccounts template project; every record
            // written here goes into it.
            this._usersProject = this._session.Projects.Get(MqCenCore.VNProject.ProjTemplate.UserAccounts);
        }

        /// <summary>
        /// Returns the ID of the first SupportCustomer account whose ExternalID equals the
        /// argument. It returns -5555 for a null or empty argument or when nothing matches.
        /// Accounts of other security types are not considered.
        /// </summary>
        public int GetIDFromExternalID(string externalCustomerID)
        {
            int ret = -5555;
            if (!string.IsNullOrEmpty(externalCustomerID))
            {
                MqCenCore.UserAccount u;
                u = (MqCenCore.UserAccount)this._userAccounts.FindFirstOfType(
                    MqCenCore.UserAccount.DtsFields.ExternalID.Name, externalCustomerID, MqCenCore.UserAccount.SecurityType.SupportCustomer);
                if (u != null)
                {
                    ret = u.ID;
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a SupportCustomer from the external response and saves it. It returns -5555 both
        /// for an empty external ID and, through AddToDB, for an ID that already has an account.
        /// </summary>
        public int Create(string externalCustomerID, ProxyElbetix.Entities.RespuestaWsCCObtieneInformacionCliente customerInfo, int sourceSystemType)
        {
            int ret;
            if (!string.IsNullOrEmpty(externalCustomerID))
            {
                Customer newCustomer = new Customer();
                newCustomer.FirstName = customerInfo.Nombre;
                newCustomer.LastName = customerInfo.ApellidoPaterno;
                newCustomer.SecondLastName = customerInfo.ApellidoMaterno;
                // Parts are joined with single spaces. Example: "A", "B", "C" gives "A B C"; an
                // empty second last name leaves a trailing space.
                newCustomer.FullName = newCustomer.FirstName + " " + newCustomer.LastName + " " + newCustomer.SecondLastName;
              
                newCustomer.City = customerInfo.Municipio;
                newCustomer.StateOrProvince = customerInfo.Estado;
                newCustomer.PostalCode = customerInfo.CodigoPostal;
                newCustomer.Birthdate = MqUtilsNET.MqCenUtils.IfNullDate(customerInfo.FechaNacimiento);
                // Example: street "X", number 10, interior 2, neighbourhood "Y" gives "X 10, Int.
                // 2, Col. Y". An empty interior number still leaves ", Int. ," in the text.
                newCustomer.Address_1 = customerInfo.Calle + " " + customerInfo.NumeroExterior + ", Int. " + customerInfo.NumeroInterior + ", Col. " + customerInfo.Colonia;

                newCustomer.ExternalCustomerID = externalCustomerID;
                newCustomer.SecurityType = MqCenCore.UserAccount.SecurityType.SupportCustomer;
                // The source system type is stored in the Authentication field.
                newCustomer.Authentication = sourceSystemType;
                ret = this.AddToDB(newCustomer);
            }
            else
            {
                ret = -5555;
            }
            return ret;
        }

        /// <summary>
        /// Writes a new account only when GetIDFromExternalID finds none for the customer's
        /// external ID. Email and phone values are written as the Customer carries them; Create
        /// does not assign them.
        /// </summary>
        public int AddToDB(Customer customer)
        {
            MqUtilsNET.MqEventLog.LogInformation("Customer.AddToDB, Checking if [" + customer.FullName + "] exists, ExternalID:" + customer.ExternalCustomerID);
            if (GetIDFromExternalID(customer.ExternalCustomerID) == -5555)
            {
                MqCenCore.FieldValueCollection fv = new MqCenCore.FieldValueCollection(this._usersProject);

                fv.Add(MqCenCore.UserAccount.DtsFields.Full_Name, customer.FullName);
                fv.Add(MqCenCore.UserAccount.DtsFields.Email_1, customer.EmailAddress);
                fv.Add(MqCenCore.UserAccount.DtsFields.First_Name, customer.FirstName);
                fv.Add(MqCenCore.UserAccount.DtsFields.Last_Name, customer.LastName);
                fv.Add(this._usersProject.Fields.GetFirstField(FLD_SECOND_LAST_NAME,
                    VNDBUtils.TableRelationshipType.AnySource), customer.SecondLastName);
               
                fv.Add(this._usersProject.Fields.GetFirstField(FLD_ADDRESS_1, VNDBUtils.TableRelationshipType.AnySource), customer.Address_1);
                fv.Add(this._usersProject.Fields.GetFirstField(FLD_CITY, VNDBUtils.TableRelationshipType.AnySource), customer.City);
                fv.Add(this._usersProject.Fields.GetFirstField(FLD_STATE_PROVINCE, VNDBUtils.TableRelationshipType.AnySource), customer.StateOrProvince);
                fv.Add(this._usersProject.Fields.GetFirstField(FLD_POSTAL_CODE, VNDBUtils.TableRelationshipType.AnySource), customer.PostalCode);
                fv.Add(this._usersProject.Fields.GetFirstField(FLD_PHONE_1, VNDBUtils.TableRelationshipType.AnySource), customer.Phone_1);
                fv.Add(this._usersProject.Fields.GetFirstField(FLD_PHONE_2, VNDBUtils.TableRelationshipType.AnySource), customer.Phone_2);
                fv.Add(this._usersProject.Fields.GetFirstField(FLD_BIRTHDATE, VNDBUtils.TableRelationshipType.AnySource), customer.Birthdate);

                fv.Add(MqCenCore.UserAccount.DtsFields.ExternalID, customer.ExternalCustomerID);

                // Authentication is resolved with GetField, while the extra fields above are
                // resolved by name with GetFirstField.
                fv.Add(this._usersProject.Fields.GetField(MqCenCore.UserAccount.DtsFields.Authentication), customer.Authentication);

                fv.Add(MqCenCore.UserAccount.DtsFields.Security_Type, (int)customer.SecurityType);

                MqUtilsNET.MqEventLog.LogInformation("Customer.AddToDB, Adding it to the DB: [" + customer.FullName + "], ExternalID:" + customer.ExternalCustomerID);

                // Returns the ID produced by CreateNew.
                return MqCenCore.DtsRecord.CreateNew(this._usersProject, fv);
            }
            MqUtilsNET.MqEventLog.LogInformation("Customer.AddToDB, Customer [" + customer.FullName + "] already exists, ExternalID:" + customer.ExternalCustomerID);
            // The same -5555 returned for "not found" also signals an existing account, so callers
            // cannot tell the two apart by the result.
            return -5555;
        }
    }
}
