/*
 * Declares the XML shapes of the requests and replies exchanged with the points service, all under
 * the root element HHONORSHCOM. Each request class passes its fixed REQUEST_TYPE (ACCOUNT_INFO,
 * REDEEM or REFUND) to the base constructor, together with the shared header and the account. Its
 * parameterless constructor is the one XmlSerializer needs to build it. Because every reply class
 * uses the same root name, one reply text can be read as any of them: elements a class lacks are
 * skipped, and fields with no matching element keep their defaults.
 */
using System.Xml.Serialization;

namespace Garberex.GarberexRequestResponse
{
    #region Requests
    /// <summary>
    /// The part that every request to Mercury carries: who asks, for which account, and which operation (REQUEST_TYPE).
    /// The request is sent as XML in MercuryRequest's astrXML.
    /// </summary>
    public abstract class HhonorshcomRequest
    {
        /// <summary>
        /// Fixed by each derived constructor; on the parameterless path it stays null until the
        /// field is set directly.
        /// </summary>
        public string REQUEST_TYPE;
        public string CLIENT_IDENTIFIER;
        public string PROGRAM_ID;
        public string ACTION_CODE;
        public HHONORSHCOMACCOUNT ACCOUNT;

        /// <summary>
        /// Leaves every field null, and gives the derived parameterless constructors, which
        /// XmlSerializer uses, a base to call.
        /// </summary>
        protected HhonorshcomRequest()
        {
        }

        protected HhonorshcomRequest(string requestType, string clientIdentifier, string accountNumber, string pin, string programId, string actionCode)
        {
            REQUEST_TYPE = requestType;
            CLIENT_IDENTIFIER = clientIdentifier;
            PROGRAM_ID = programId;
            ACTION_CODE = actionCode;
            // The full constructor always creates ACCOUNT, so that element is always written; a
            // null number or pin leaves out only that child element.
            ACCOUNT = new HHONORSHCOMACCOUNT { NUMBER = accountNumber, PIN = pin };
        }
    }

    [XmlRoot("HHONORSHCOM")]
    public class AccountInfoRequest : HhonorshcomRequest
    {
        public AccountInfoRequest()
        {
        }

        public AccountInfoRequest(string clientIdentifier, string accountNumber, string pin, string programId, string actionCode)
            : base("ACCOUNT_INFO", clientIdentifier, accountNumber, pin, programId, actionCode)
        {
        }
    }

    [XmlRoot("HHONORSHCOM")]
    public class RedeemPointsRequest : HhonorshcomRequest
    {
        /// <summary>
        /// Stays null after construction and must be set by the caller; a null TRANSACTION is left
        /// out of the XML altogether.
        /// </summary>
        public HhonorshcomTransaction_RedeemRequest TRANSACTION;

        public RedeemPointsRequest()
        {
        }

        public RedeemPointsRequest(string clientIdentifier, string accountNumber, string pin, string programId, string actionCode)
            : base("REDEEM", clientIdentifier, accountNumber, pin, programId, actionCode)
        {
        }
    }

    [XmlRoot("HHONORSHCOM")]
    public class RefundPointsRequest : HhonorshcomRequest
    {
        public HhonorshcomTransaction_RefundPoints TRANSACTION;

        public RefundPointsRequest()
        {
        }

        public RefundPointsRequest(string clientIdentifier, string accountNumber, string pin, string programId, string actionCode)
            : base("REFUND", clientIdentifier, accountNumber, pin, programId, actionCode)
        {
        }
    }

    public class HhonorshcomTransaction_RedeemRequest
    {
        public string REWARD_CODE;
        public int REWARD_POINTS;
    }

    public class HhonorshcomTransaction_RefundPoints
    {
        public int REWARD_POINTS;
        public int TRANSACTION_CODE;
        public long CERTIFICATE_NUMBER;
    }
    #endregion

    #region Replies
    /// <summary>The account reply.</summary>
    [XmlRoot("HHONORSHCOM")]
    public class HHONORSHCOM
    {
        public HHONORSHCOMACCOUNT ACCOUNT;
        /// <summary>May hold thousands separators.</summary>
        public string POINT_BALANCE;
        public string MEMBER_FNAME;
        public string MEMBER_LNAME;
        public string EMAIL_ADDRESS;
        public string PHONE_NUM;
        public string FAX_PHONE_NUM;
        public HHONORSHCOMBILLING_ADDRESS BILLING_ADDRESS;
        public string HHONORS_PROGRAM_STATUS;
        public string TIER;
        /// <summary>
        /// XmlArrayItem makes the list read as a PRODUCTS element holding one PRODUCT element per
        /// entry, each with a CODE child.
        /// </summary>
        [XmlArrayItem("PRODUCT")]
        public HHONORSHCOMPRODUCT[] PRODUCTS;
        public string TRANSACTION_STATUS;
    }

    public class HHONORSHCOMACCOUNT
    {
        public string NUMBER;
        public string PIN;
    }

    public class HHONORSHCOMBILLING_ADDRESS
    {
        public string ADDRESS_LINE_1;
        public string ADDRESS_LINE_2;
        public string ADDRESS_LINE_3;
        public string CITY;
        public string STATE;
        public string ZIP_POSTAL_CODE;
        public string COUNTRY;
    }

    public class HHONORSHCOMPRODUCT
    {
        public string CODE;
    }

    /// <summary>An error reply without a TRANSACTION element.</summary>
    [XmlRoot("HHONORSHCOM")]
    public class HHONORSHCOM_
    {
        public string REASON_CODE;
        public string REASON_DESCRIPTION;
    }

    /// <summary>An error reply about the transaction asked for, such as an unknown reward code.</summary>
    [XmlRoot("HHONORSHCOM")]
    public class HHONORSHCOM_RewardCodeError
    {
        public HhonorshcomTransaction_Error TRANSACTION;
    }

    public class HhonorshcomTransaction_Error
    {
        public string REASON_CODE;
        public string REASON_DESCRIPTION;
    }

    /// <summary>
    /// Same shape as HHONORSHCOM_RefunPointsResponse, so a reply reads the same into either class.
    /// </summary>
    [XmlRoot("HHONORSHCOM")]
    public class HHONORSHCOM_RedeemResponse
    {
        public HhonorshcomTransaction_Reply TRANSACTION;
        public string TRANSACTION_STATUS;
    }

    [XmlRoot("HHONORSHCOM")]
    public class HHONORSHCOM_RefunPointsResponse
    {
        public HhonorshcomTransaction_Reply TRANSACTION;
        public string TRANSACTION_STATUS;
    }

    public class HhonorshcomTransaction_Reply
    {
        /// <summary>
        /// Because these fields are int and long, deserialization throws when the reply holds an
        /// empty or non-numeric value in any of these elements.
        /// </summary>
        public int REWARD_POINTS;
        public long CERTIFICATE_NUMBER;
        public int TRANSACTION_CODE;
    }
    #endregion
}
