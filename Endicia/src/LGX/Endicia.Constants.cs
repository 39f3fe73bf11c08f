/*
 * Declares string constants for the partial Endicia class in LGX.Carriers, each spelled exactly
 * like its own identifier. With no access modifier they are private to Endicia, and every part of
 * the partial class shares them, so each element name has one spelling in one place.
 */
namespace LGX
{
    namespace Carriers
    {
        public partial class Endicia
        {
            // Element names of the LGX request, configuration and result XML that Endicia reads and writes.
            const string ACCOUNT = "ACCOUNT";
            const string CARRIER = "CARRIER";
            const string CODE = "CODE";
            const string COMMON = "COMMON";
            const string DATA = "DATA";
            const string DIMENSION = "DIMENSION";
            const string DIMENSIONS = "DIMENSIONS";
            const string DOCUMENT = "DOCUMENT";
            const string ENGINES = "ENGINES";
            const string ERROR = "ERROR";
            const string GLOBAL = "GLOBAL";
            const string HAZARDOUS = "HAZARDOUS";
            const string HTS_CODE = "HTS_CODE";
            const string ID = "ID";
            const string IMAGETYPE = "IMAGETYPE";
            const string LABEL_TYPE = "LABEL_TYPE";
            const string LOG = "LOG";
            const string LOGFILE = "LOGFILE";
            const string LOGLEVEL = "LOGLEVEL";
            const string MANIFEST = "MANIFEST";
            const string MANIFEST_NUMBER = "MANIFEST_NUMBER";
            const string MESSAGE = "MESSAGE";
            const string PACKAGE = "PACKAGE";
            const string PACKAGING = "PACKAGING";
            const string PASSPHRASE = "PASSPHRASE";
            const string PHONE = "PHONE";
            const string POSTAGE_BALANCE = "POSTAGE_BALANCE";
            const string PURCHASE_AMOUNT = "PURCHASE_AMOUNT";
            const string QUANTITY = "QUANTITY";
            const string REFERENCE = "REFERENCE";
            const string SHIPPERS = "SHIPPERS";
            const string STATUS = "STATUS";
            /// <summary>
            /// Editing a value here renames the XML element everywhere Endicia uses that constant,
            /// while the identifier stays the same; TEST and TESTMODE are separate element names.
            /// </summary>
            const string TEST = "TEST";
            const string TESTMODE = "TESTMODE";
            const string TRACKING_NUMBER = "TRACKING_NUMBER";
            const string TYPE = "TYPE";
            const string VALUE = "VALUE";
            const string VOID_RESULT = "VOID_RESULT";
            const string WEIGHT = "WEIGHT";
        }
    }
}
