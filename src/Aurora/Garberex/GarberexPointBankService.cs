/*
 * Connects a points-bank interface to a remote SOAP service reached through
 * MercuryWebServiceSoapClient, sending and receiving XML strings in the request and response
 * bodies. Each public ImplementationDataObject method unpacks its request, calls a private
 * overload, and turns any exception that escapes into a PROCESS_FAILURE status. AccountInfo,
 * RedeemPoints, ReturnPoints and CancelPoints follow the same steps: validate, build the request
 * XML, invoke the service, then parse and map the reply. The other operations return
 * NOT_IMPLEMENTED. Every operation first stores its caller's event in marsEvent, and each remote
 * call opens a child providerEvent that is written at start and again at pass or fail.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework;
using MarsFramework.Interfaces;
using MarsFramework.Entities;
using MarsFramework.Helpers;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.Performance.Interfaces;
using Maritz.MMS.Entities.Core;
using Garberex.GarberexRequestResponse;
using System.Xml;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Common;
using System.Configuration;
using MarsFramework.Statuses;
using MMS.Entities.Common;
using MMS.Loyalty.GatewayProviders.MARS;
using Maritz.Loyalty.GatewayProviders;

namespace Garberex
{
    /// <summary>
    /// Keeps no connections between calls. Its two event fields are overwritten at the start of
    /// each operation, so the event used for logging and as a parent belongs to the most recent
    /// call on this instance.
    /// </summary>
    [Serializable]
    public class GarberexPointBankService : MarshalByRefObject, IPointsBankImpl, IDisposable
    {
        #region Constants
        /// <summary>
        /// Parameter names that ProcessAccountInfoResponse writes into
        /// participantMiscConfigurations. They carry the reply's HHONORS_PROGRAM_STATUS and TIER
        /// values unchanged.
        /// </summary>
        private const string conHH_Prgm_Status = "HHONROS_PROGRAM_STATUS";
        private const string conTIER = "TIER";

        /// <summary>
        /// Names and fixed values for the two AccountParm entries added to
        /// participantIdentity.accountParms. The segment value is chosen from the three value
        /// constants using product codes and tier. The sub-segment carries the raw tier.
        /// </summary>
        private const string conProductParam = "ProductSegment";
        private const string conProductSubSegmentParam = "ProductSubSegment";
        private const string conProductTMValue = "Team-Member";
        private const string conProductConsumerValue = "Consumer";
        private const string conProductDiamondValue = "Diamond";
        #endregion

        #region Fields
        /// <summary>
        /// Caller-supplied event for the current operation, assigned first by every private
        /// operation method. It is the parent of each provider event, and the wrapper catch blocks
        /// and the gift-eligibility lookup log under it.
        /// </summary>
        private IEvent marsEvent;
        /// <summary>
        /// Child event for the one remote call in progress. InitializeProviderEvent creates it and
        /// UpdateProviderEvent finishes it; the Invoke methods read it between those two calls to
        /// stamp times and attach log entries.
        /// </summary>
        private IEvent providerEvent;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Adds TLS 1.1 and 1.2 to the process-wide ServicePointManager protocol set with a bitwise
        /// OR, so protocols already enabled stay enabled. The setting is static, so constructing
        /// one instance changes it for every outgoing connection in the AppDomain.
        /// </summary>
        public GarberexPointBankService()
        {
            // Currently (v1.0.3.5) this service makes use of the inherited MarsFramework DLL from the previous years, created for NET3.5.
            // NET3.5 could use the TLS1.0 protocol... for NET4.5 or higher, we should use the TLS1.2 protocol... hence this addition:
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
        }
        #endregion

        #region IPointsBankImpl Members
        /// <summary>
        /// Entry point for account lookup, using the pattern all ten ImplementationDataObject
        /// methods repeat. It casts MethodData, calls the private overload with appData and iEvent,
        /// and turns any exception that escapes into a result with a PROCESS_FAILURE status.
        /// Callers therefore receive a result object, not an exception.
        /// </summary>
        public AccountInfoSearchResult AccountInfo(ImplementationDataObject data)
        {
            AccountInfoSearchResult accountInfoSearchResult = null;
            try
            {
                // The as cast yields null when MethodData is not a ParticipantIdentity. A null
                // identity is not checked on this path; it fails while the request is being built
                // and lands in the catch below.
                accountInfoSearchResult = AccountInfo(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                // When the private overload throws, the assignment above never completes. This
                // branch therefore always creates a fresh result, and any partial data the
                // overload built is lost.
                if (accountInfoSearchResult == null)
                {
                    accountInfoSearchResult = new AccountInfoSearchResult();
                }
                // PopulateStatus substitutes these keys into the description part of the
                // PROCESS_FAILURE string; that method shows how placeholders are replaced and
                // braces stripped.
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                accountInfoSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                // Logged under marsEvent, which the private overload assigns as its first step.
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return accountInfoSearchResult;
        }

        /// <summary>
        /// Same wrapper pattern as AccountInfo. If MethodData is of another type,
        /// ValidateCancelPointsRequest receives null and returns INVALID_DATA_TYPE rather than
        /// PROCESS_FAILURE.
        /// </summary>
        public CancelPointsSearchResult CancelPoints(ImplementationDataObject data)
        {
            CancelPointsSearchResult cancelPointsSearchResult = null;
            try
            {
                cancelPointsSearchResult = CancelPoints(data.MethodData as CancelPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (cancelPointsSearchResult == null)
                {
                    cancelPointsSearchResult = new CancelPointsSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                cancelPointsSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return cancelPointsSearchResult;
        }

        /// <summary>
        /// Wraps Demographics, which only reports NOT_IMPLEMENTED. This catch is reached only if
        /// building that status or its log entry throws.
        /// </summary>
        public DemographicsSearchResult Demographics(ImplementationDataObject data)
        {
            DemographicsSearchResult demographicsSearchResult = null;
            try
            {
                demographicsSearchResult = Demographics(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (demographicsSearchResult == null)
                {
                    demographicsSearchResult = new DemographicsSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                demographicsSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return demographicsSearchResult;
        }

        /// <summary>
        /// Wraps IssuePoints. The inner method makes no remote call and returns NOT_IMPLEMENTED.
        /// </summary>
        public IssuePointsSearchResult IssuePoints(ImplementationDataObject data)
        {
            IssuePointsSearchResult issuePointsSearchResult = null;
            try
            {
                issuePointsSearchResult = IssuePoints(data.MethodData as IssuePointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (issuePointsSearchResult == null)
                {
                    issuePointsSearchResult = new IssuePointsSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                issuePointsSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return issuePointsSearchResult;
        }

        /// <summary>
        /// Wraps PointBalance, which returns NOT_IMPLEMENTED. A balance is returned only through
        /// AccountInfo, in participant.pointBalance.
        /// </summary>
        public PointBalanceSearchResult PointBalance(ImplementationDataObject data)
        {
            PointBalanceSearchResult pointBalanceSearchResult = null;
            try
            {
                pointBalanceSearchResult = PointBalance(data.MethodData as ParticipantIdentity, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (pointBalanceSearchResult == null)
                {
                    pointBalanceSearchResult = new PointBalanceSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                pointBalanceSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return pointBalanceSearchResult;
        }

        /// <summary>
        /// Wraps RedeemPoints. Failures while building the request, such as a point amount
        /// Convert.ToInt32 cannot parse, reach this catch and become PROCESS_FAILURE. Remote-call
        /// failures do not, because the Invoke method turns them into TIMEOUT or SUBSYTEM_EXCEPTION
        /// statuses.
        /// </summary>
        public RedeemPointsSearchResult RedeemPoints(ImplementationDataObject data)
        {
            RedeemPointsSearchResult redeemPointsSearchResult = null;
            try
            {
                redeemPointsSearchResult = RedeemPoints(data.MethodData as RedeemPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (redeemPointsSearchResult == null)
                {
                    redeemPointsSearchResult = new RedeemPointsSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                redeemPointsSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return redeemPointsSearchResult;
        }

        /// <summary>
        /// Wraps ReturnPoints. If the original transaction id, reference code or point amount does
        /// not convert to a number, BuildReturnPointsRequest throws and the failure is reported
        /// here as PROCESS_FAILURE.
        /// </summary>
        public ReturnPointsSearchResult ReturnPoints(ImplementationDataObject data)
        {
            ReturnPointsSearchResult returnPointsSearchResult = null;
            try
            {
                returnPointsSearchResult = ReturnPoints(data.MethodData as ReturnPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (returnPointsSearchResult == null)
                {
                    returnPointsSearchResult = new ReturnPointsSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                returnPointsSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return returnPointsSearchResult;
        }

        /// <summary>
        /// Wraps ReversePoints, which returns NOT_IMPLEMENTED without contacting the remote
        /// service.
        /// </summary>
        public ReversePointsSearchResult ReversePoints(ImplementationDataObject data)
        {
            ReversePointsSearchResult reversePointsSearchResult = null;
            try
            {
                reversePointsSearchResult = ReversePoints(data.MethodData as ReversePointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (reversePointsSearchResult == null)
                {
                    reversePointsSearchResult = new ReversePointsSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                reversePointsSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return reversePointsSearchResult;
        }

        /// <summary>
        /// Wraps TransactionHistory, which returns NOT_IMPLEMENTED and performs no lookup.
        /// </summary>
        public TransactionSearchResult TransactionHistory(ImplementationDataObject data)
        {
            TransactionSearchResult transactionSearchResult = null;
            try
            {
                transactionSearchResult = TransactionHistory(data.MethodData as TransactionSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (transactionSearchResult == null)
                {
                    transactionSearchResult = new TransactionSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                transactionSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return transactionSearchResult;
        }

        /// <summary>
        /// Wraps the public HoldPoints overload, which returns NOT_IMPLEMENTED.
        /// </summary>
        public HoldPointsSearchResult HoldPoints(ImplementationDataObject data)
        {
            HoldPointsSearchResult holdPointsSearchResult = null;
            try
            {
                holdPointsSearchResult = HoldPoints(data.MethodData as HoldPointsSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (holdPointsSearchResult == null)
                {
                    holdPointsSearchResult = new HoldPointsSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                holdPointsSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return holdPointsSearchResult;
        }

        /// <summary>
        /// Wraps the public ServiceStatusCheck overload. It returns NOT_IMPLEMENTED, so no
        /// reachability check of the remote service takes place.
        /// </summary>
        public ServiceStausSearchResult ServiceStatusCheck(ImplementationDataObject data)
        {
            ServiceStausSearchResult serviceStatusSearchResult = null;
            try
            {
                serviceStatusSearchResult = ServiceStatusCheck(data.MethodData as ServiceStatusCheckSearchOptions, data.appData, data.iEvent);
            }
            catch (Exception ex)
            {
                if (serviceStatusSearchResult == null)
                {
                    serviceStatusSearchResult = new ServiceStausSearchResult();
                }
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("ExternalServiceCallName", "Garberex");
                parameters.Add("ErrorCode", this.GetStatusCodeFromErrorMessage(ErrorFields.PROCESS_FAILURE).ToString());
                parameters.Add("ErrorDescription", "ProcessingError");
                serviceStatusSearchResult.status = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, parameters, true);
                EventServiceHelper.MakeLogEntry("ProcessingError", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return serviceStatusSearchResult;
        }
        #endregion



        #region Helper Methods

        #region AccountInfo
        /// <summary>
        /// This method interfaces with Garberex to get account information like point balance for the supplied accoustInformation
        /// </summary>
        /// <param name="participantIdentity">accoutIdentity</param>
        /// <param name="appData">config values that are sent in request</param>
        /// <returns>returns point balance information for the account</returns>
        private AccountInfoSearchResult AccountInfo(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            AccountInfoSearchResult accountInfoSearchResult = null;
            // Must be set before the Invoke call. InitializeProviderEvent reads marsEvent for both
            // the parent event and ClientName.
            marsEvent = iEvent;
            accountInfoSearchResult = InitializeAccountInfoResponse();
            // ValidateAccountInfoRequest returns SUCCESS unconditionally, so no field of
            // participantIdentity is checked before the request is built.
            ServiceStatus serviceCallStatus = ValidateAccountInfoRequest();
            if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
            {
                MercuryRequestRequest accountInfoRequest = BuildAccountInfoRequest(participantIdentity, appData, iEvent);

                // Replaces the freshly initialized result with the one ProcessAccountInfoResponse
                // builds. That method sets a status in every branch, so the status is set whenever
                // this returns normally.
                accountInfoSearchResult = ProcessAccountInfoResponse(accountInfoRequest);

                // If Garberex is configured for this feature and if Garberex AccountInfo is successful, also call the MARS-GetGiftEligibilityInfo API...
                if (!string.IsNullOrEmpty(appData.GetAttributeValueByCd("ClientIdentifier")) && accountInfoSearchResult.status != null && accountInfoSearchResult.status.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    // Runs only when ClientIdentifier is configured and the status is SUCCESS. It
                    // appends to the result through ref, and its return value is not used. Its own
                    // catch logs and swallows errors, so a failed gift lookup never changes the
                    // account status. A SUCCESS mapped from reason code SM057 carries no
                    // participant, so the lookup throws on participant and is only logged.
                    getGiftEligibilityInfo(participantIdentity, appData, ref accountInfoSearchResult);
                }
            }
            else
            {
                // A validation failure returns the empty initialized result, carrying only the
                // validation status.
                accountInfoSearchResult.status = serviceCallStatus;
            }
            return accountInfoSearchResult;
        }

        /// <summary>
        /// Calls the remote service, decides success from the reply's TRANSACTION_STATUS element,
        /// and maps the HHONORSHCOM graph onto a participant. A transport failure keeps the status
        /// from the Invoke method. A business error is translated by
        /// GetMarsStatusFromGarberexResponse. Parse and mapping exceptions are rethrown to the
        /// public wrapper.
        /// </summary>
        private AccountInfoSearchResult ProcessAccountInfoResponse(MercuryRequestRequest garberexAccountInfoRequest)
        {
            ServiceStatus serviceCallStatus;
            AccountInfoSearchResult accountInfoSearchResult = new AccountInfoSearchResult();

            try
            {
                // Invoke Garberex for Account Info
                MercuryRequestResponse response = InvokeGarberexForAccountInfo(garberexAccountInfoRequest, out serviceCallStatus);

                // Only a SUCCESS transport status guarantees a non-null response. On TIMEOUT the
                // response is null, and on SUBSYTEM_EXCEPTION it is usually null, so it must not
                // be read on those paths.
                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    // Preprocess the response XML to replace ampersands...
                    string sResponseXmlCopied = response.Body.astrXML.Replace("&", "&amp;");

                    // Check for error response by checking TRANSACTION_STATUS in the response
                    XmlDocument dom = new XmlDocument();
                    // The ampersand-escaped copy is used for parsing, deserialization and error
                    // mapping alike. Clearing the resolver keeps LoadXml from fetching external
                    // DTDs or entities named in the reply.
                    dom.XmlResolver = null;
                    dom.LoadXml(sResponseXmlCopied);
                    
                    // The XmlNodeList indexer returns null when there is no TRANSACTION_STATUS
                    // element, so a reply without one goes to error mapping. The text test is a
                    // case-insensitive substring match: 'ERROR', 'Error: x' and 'errors' all count
                    // as errors. Any other text, including empty text, counts as success.
                    if(dom.GetElementsByTagName("TRANSACTION_STATUS")[0] is XmlNode && (!dom.GetElementsByTagName("TRANSACTION_STATUS")[0].InnerText.ToLower().Contains("error")))
                    {
                        // Deserialize the XML into an object graph
                        HHONORSHCOM garberexAccountInfoResponse = new HHONORSHCOM();
                        // XmlHelper.XmlToObject deserializes the escaped XML into the type of the
                        // instance passed in. If an element is missing and is later dereferenced
                        // with ToString or Replace, the code throws, and the public wrapper
                        // reports PROCESS_FAILURE.
                        garberexAccountInfoResponse = (HHONORSHCOM)XmlHelper.XmlToObject(garberexAccountInfoResponse, sResponseXmlCopied);

                        // Map the Garberex object graph to MARS object graph
                        accountInfoSearchResult.participant = new Participant();
                        // Every nested container is created before any field is copied, so the
                        // assignments below never hit a null parent object.
                        accountInfoSearchResult.participant.participantIdentity = new ParticipantIdentity();
                        accountInfoSearchResult.participant.pointBalance = new ParticipantPointBalance();
                        accountInfoSearchResult.participant.contactInformation = new IndividualInformation();
                        accountInfoSearchResult.participant.contactInformation.contactInformation = new ParticipantDemographics();
                        accountInfoSearchResult.participant.contactInformation.contactInformation.contactName = new ContactName();
                        accountInfoSearchResult.participant.contactInformation.contactInformation.addresses = new Collection<Address>();

                        // The reply's account number and PIN fill a new ParticipantIdentity on the
                        // result. The caller's identity object is left untouched.
                        accountInfoSearchResult.participant.participantIdentity.accountIdentifier = garberexAccountInfoResponse.ACCOUNT.NUMBER.ToString();
                        accountInfoSearchResult.participant.participantIdentity.accountPassword = garberexAccountInfoResponse.ACCOUNT.PIN.ToString();
                        // Thousands separators are stripped, so a reply balance of '12,345' is
                        // returned as the string '12345'. The value stays a string and is not
                        // range-checked.
                        accountInfoSearchResult.participant.pointBalance.pointBalance = garberexAccountInfoResponse.POINT_BALANCE.Replace(",", "");
                        
                        accountInfoSearchResult.participant.contactInformation.contactInformation.contactName.firstName = garberexAccountInfoResponse.MEMBER_FNAME;
                        accountInfoSearchResult.participant.contactInformation.contactInformation.contactName.lastName = garberexAccountInfoResponse.MEMBER_LNAME;
                        accountInfoSearchResult.participant.contactInformation.contactInformation.emailAddress = garberexAccountInfoResponse.EMAIL_ADDRESS.ToString();
                        accountInfoSearchResult.participant.contactInformation.contactInformation.contactNumbers = new Collection<ContactNumber>();
                        // Blank phone values are skipped. PHONE_NUM is tagged PhoneType.M and
                        // FAX_PHONE_NUM PhoneType.W, so at most two numbers are returned. When
                        // both are blank, contactNumbers is an empty collection.
                        if (!string.IsNullOrWhiteSpace(garberexAccountInfoResponse.PHONE_NUM))
                        {
                            ContactNumber cnMobile = new ContactNumber();
                            cnMobile.phoneNumber = garberexAccountInfoResponse.PHONE_NUM;
                            cnMobile.phoneType = PhoneType.M;

                            accountInfoSearchResult.participant.contactInformation.contactInformation.contactNumbers.Add(cnMobile);
                        }
                        if (!string.IsNullOrWhiteSpace(garberexAccountInfoResponse.FAX_PHONE_NUM))
                        {
                            ContactNumber cnBusiness = new ContactNumber();
                            cnBusiness.phoneNumber = garberexAccountInfoResponse.FAX_PHONE_NUM;
                            cnBusiness.phoneType = PhoneType.W;

                            accountInfoSearchResult.participant.contactInformation.contactInformation.contactNumbers.Add(cnBusiness);
                        }
                        
                        // Populate the address that was included in the ResponseXML
                        if (!string.IsNullOrWhiteSpace(garberexAccountInfoResponse.BILLING_ADDRESS.ADDRESS_LINE_1) && !string.IsNullOrWhiteSpace(garberexAccountInfoResponse.BILLING_ADDRESS.CITY))
                        {
                            // A billing address is returned only when both ADDRESS_LINE_1 and CITY
                            // are non-blank; otherwise addresses stays an empty collection. Lines
                            // two and three and the state are copied as received.
                            Address addr = new Address();
                            addr.addressLine1 = garberexAccountInfoResponse.BILLING_ADDRESS.ADDRESS_LINE_1;
                            addr.addressLine2 = garberexAccountInfoResponse.BILLING_ADDRESS.ADDRESS_LINE_2;
                            addr.addressLine3 = garberexAccountInfoResponse.BILLING_ADDRESS.ADDRESS_LINE_3;
                            addr.city         = garberexAccountInfoResponse.BILLING_ADDRESS.CITY;
                            addr.stateProvince = garberexAccountInfoResponse.BILLING_ADDRESS.STATE;
                            addr.postalCode   = garberexAccountInfoResponse.BILLING_ADDRESS.ZIP_POSTAL_CODE.ToString();
                            // COUNTRY is upper-cased using the current culture, so 'us' becomes
                            // 'US'.
                            addr.countryCode  = garberexAccountInfoResponse.BILLING_ADDRESS.COUNTRY.ToUpper();

                            accountInfoSearchResult.participant.contactInformation.contactInformation.addresses.Add(addr);
                        }

                        // Populate account configurations
                        accountInfoSearchResult.participant.participantConfigurations = new ParticipantConfigurations();
                        
                        // getGiftEligibilityInfo later appends IsEligibleForGift to this
                        // collection, so it must exist before that call. When this method
                        // finishes, the collection holds the program status entry and then the
                        // tier entry.
                        accountInfoSearchResult.participant.participantConfigurations.participantMiscConfigurations = new Collection<NameValueParameter>();
                        
                        NameValueParameter programStatusParameter = new NameValueParameter();
                        programStatusParameter.parameterName = conHH_Prgm_Status;
                        programStatusParameter.parameterValue = garberexAccountInfoResponse.HHONORS_PROGRAM_STATUS;

                        //MMS-22543  As per Mercury note, client will change the custom paramater from MemberTierCode to Tier
                        NameValueParameter tierParameter = new NameValueParameter();
                        tierParameter.parameterName = conTIER;

                        // Kept in a local so the Diamond test below compares exactly the string
                        // placed in the TIER parameter.
                        String tierValue = garberexAccountInfoResponse.TIER;

                        tierParameter.parameterValue = tierValue;

                        accountInfoSearchResult.participant.participantConfigurations.participantMiscConfigurations.Add(programStatusParameter);
                        accountInfoSearchResult.participant.participantConfigurations.participantMiscConfigurations.Add(tierParameter);

                        // Populate the "product mix" values - as discussed with Garberex, we'll indicate Consumer, Team-Member, Diamond
                        accountInfoSearchResult.participant.participantIdentity.accountParms = new Collection<AccountParm>();
                        // The segment starts as Consumer. It becomes Team-Member if any product
                        // code matches below, and otherwise Diamond when the tier is exactly 'D'.
                        AccountParm productSegmentParm = new AccountParm();
                        productSegmentParm.parmName = conProductParam;
                        productSegmentParm.parmValue = conProductConsumerValue;

                        if (garberexAccountInfoResponse.PRODUCTS != null && garberexAccountInfoResponse.PRODUCTS.Length > 0)
                        {
                            foreach (HHONORSHCOMPRODUCT garberexProduct in garberexAccountInfoResponse.PRODUCTS)
                            {
                                // Codes are upper-cased before the substring tests, so matching is
                                // case-insensitive, and a code that only contains one of these
                                // fragments still matches. The loop stops at the first matching
                                // product. A null or empty PRODUCTS array skips the loop and
                                // leaves Consumer.
                                if (garberexProduct.CODE.ToUpper().Contains("TM") || garberexProduct.CODE.ToUpper().Contains("TMVP") || garberexProduct.CODE.ToUpper().Contains("TMH") ||
                                    garberexProduct.CODE.ToUpper().Contains("TMQA") || garberexProduct.CODE.ToUpper().Contains("TMBP") || garberexProduct.CODE.ToUpper().Contains("TMGM") || garberexProduct.CODE.ToUpper().Contains("TMV"))
                                {
                                    //Product Segment = "Team-Member", if Product Segment != "Diamond" or "Team-Member"
                                    productSegmentParm.parmValue = conProductTMValue;
                                    break;
                                }
                            }
                        }

                        //Product Segment = "Diamond", if Product Segment != "Diamond" or "Team-Member"
                        if (productSegmentParm.parmValue == conProductConsumerValue && tierValue == "D")
                        {
                            // Team-Member takes precedence over Diamond, because this step only
                            // replaces a Consumer value. For example, products ['tmvp'] with tier
                            // 'D' give Team-Member, and no products with tier 'D' give Diamond.
                            // Tier 'd' or 'DIAMOND' stays Consumer, because the comparison is
                            // exact and case-sensitive.
                            productSegmentParm.parmValue = conProductDiamondValue;
                        }

                        // ProductSubSegment carries the raw TIER. The two parms are appended in
                        // the order segment, then sub-segment.
                        AccountParm productSubSegmentParm = new AccountParm();
                        productSubSegmentParm.parmName = conProductSubSegmentParam;
                        productSubSegmentParm.parmValue = garberexAccountInfoResponse.TIER;
                        accountInfoSearchResult.participant.participantIdentity.accountParms.Add(productSegmentParm);
                        accountInfoSearchResult.participant.participantIdentity.accountParms.Add(productSubSegmentParm);

                        // The parameter dictionary is empty, so PopulateStatus never enters its
                        // substitution loop and any braces in the SUCCESS description are kept.
                        accountInfoSearchResult.status = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                    }
                    else
                    {
                        // This is to accomadate the situation where the tags are different as compared to error response
                        accountInfoSearchResult.status = this.GetMarsStatusFromGarberexResponse(sResponseXmlCopied);
                    }
                }
                else
                {
                    // Transport failure: the result has no participant and carries the TIMEOUT or
                    // SUBSYTEM_EXCEPTION status from the Invoke method.
                    accountInfoSearchResult.status = serviceCallStatus;
                }
            }
            catch
            {
                // Rethrows unchanged with the original stack trace, so parse and mapping errors
                // reach the public wrapper's catch. Every bare catch-and-throw in this class
                // behaves this way.
                throw;
            }
            return accountInfoSearchResult;
        }


        /// <summary>
        /// Translates a remote reason code into a status using exact, case-sensitive string
        /// comparisons and returns on the first match. Every branch sets DisplayMessage to the
        /// remote description, so callers can show the remote text. SM001, SM002, SM080 and SM034
        /// give PARTICIPANT_ERROR; SM010, SM011 and SM059 give INVALID_TRANSACTIONID; SM047 and
        /// SM048 give INVALID_EMAIL. SM004, SM008, SM017, SM018 and SM019 give PROCESS_FAILURE.
        /// </summary>
        private ServiceStatus GetServiceStatus(string reasonCode, string reasonDescription)
        {
            ServiceStatus severStatus = null;

            // Loop through the HUBS STATUS Codes similar to the MMS.Services for MSM, Campaign, UC
            // First order of business: Check if the reason code maps to any of the error codes we know about...
            if (reasonCode == "SM001")//Participant not found for this client
            {
                severStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM002")//PIN is not matching
            {
                severStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM080")//Service will not gurantee the access, due to system error
            {
                severStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM015")//Missing required input params like STATUS_ID
            {
                // SM015 maps to FAILOVER_SUCCESS rather than to one of the failure categories used
                // for the other codes.
                severStatus = this.PopulateStatus(ErrorFields.FAILOVER_SUCCESS, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM018")//UPDATEPROFILE scenario - cant be completed because of non availability of primary & secondatry email address
            {
                severStatus = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM019")//SHOWMEDATA scenario - >1 row is selected for the scenario - Not able to update the account with multiple records
            {
                severStatus = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM004")//Cant able to find PRODUCT_CODE in EPI
            {
                severStatus = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM008")//Cant able to find REWARD_CODE in EPI
            {
                severStatus = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM010")//CERTIFICATE_NUMBER is not matching with the mentioned number in the original REDEEM request
            {
                severStatus = this.PopulateStatus(ErrorFields.INVALID_TRANSACTIONID, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM011")//TRANSACTION_CODE is not matching with the mentioned number in the original REDEEM request
            {
                severStatus = this.PopulateStatus(ErrorFields.INVALID_TRANSACTIONID, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM059")//Cant able to find REFUND_CODE in EPI
            {
                severStatus = this.PopulateStatus(ErrorFields.INVALID_TRANSACTIONID, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            // Matches only the exact four-character string 'SM09', so a code such as 'SM090' falls
            // through to UNKNOWN_ERROR. 'SM00' behaves the same way.
            if (reasonCode == "SM09")//Some unknown error
            {
                severStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM020")//Non approved points for the "APPROVEDPTSONLY" type transactions in the program maintained at HUBS EPI/MHVAC 
            {
                severStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM034")//Record not found in EPI for the MILESPLUS activity
            {
                severStatus = this.PopulateStatus(ErrorFields.PARTICIPANT_ERROR, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM047")// Inactive email
            {
                severStatus = this.PopulateStatus(ErrorFields.INVALID_EMAIL, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM048")// Corupt email
            {
                severStatus = this.PopulateStatus(ErrorFields.INVALID_EMAIL, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM057")// Registration process complete - account number email sent to participants on primary and secondary email
            {
                // Just Pass through...
                severStatus = this.PopulateStatus(ErrorFields.SUCCESS, null, true);
                // SM057 yields a SUCCESS status even though it arrives through the error path. The
                // result then carries SUCCESS with no participant, redemption or transaction data
                // mapped.
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM00")//Needs Attention
            {
                severStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM017")//No valid email address on file to email card retention certificate
            {
                severStatus = this.PopulateStatus(ErrorFields.PROCESS_FAILURE, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }
            if (reasonCode == "SM003")//Not enough POINTS
            {
                // SM003 is the only code mapped to PAYMENT_POINTS_ERROR.
                severStatus = this.PopulateStatus(ErrorFields.PAYMENT_POINTS_ERROR, null, true);
                severStatus.DisplayMessage = reasonDescription;
                return severStatus;
            }

            // If we are here - it means that we did not catch the specific ReasonCode and DescriptionCode from Garberex...
            severStatus = this.PopulateStatus(ErrorFields.UNKNOWN_ERROR, null, false);
            severStatus.DisplayMessage = reasonDescription;
            return severStatus;
        }

        /// <summary>
        /// Reads one of two error shapes. If the reply has any TRANSACTION element, it is read as
        /// HHONORSHCOM_RewardCodeError and the reason fields come from TRANSACTION. Otherwise it is
        /// read as HHONORSHCOM_, with the reason fields at the top level. The code and description
        /// then go to GetServiceStatus, and load or deserialization failures are rethrown.
        /// </summary>
        private ServiceStatus GetMarsStatusFromGarberexResponse(string strError)
        {
            ServiceStatus serviceStatus = null;

            try
            {
                // Check if Error node is present or not
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strError);

                HHONORSHCOM_RewardCodeError garberex_RewardCodeErrorResponse = null;
                HHONORSHCOM_ garberex_ErrorResponse = null;
                // GetElementsByTagName searches the whole document, so a TRANSACTION element at
                // any depth selects the nested shape.
                if (xmlDoc.GetElementsByTagName("TRANSACTION").Count > 0)
                {
                    // Deserialize to HHONORSHCOM_RewardCodeError class
                    garberex_RewardCodeErrorResponse = new HHONORSHCOM_RewardCodeError();
                    garberex_RewardCodeErrorResponse = (HHONORSHCOM_RewardCodeError)XmlHelper.XmlToObject(garberex_RewardCodeErrorResponse, strError);

                    serviceStatus = this.GetServiceStatus(garberex_RewardCodeErrorResponse.TRANSACTION.REASON_CODE, garberex_RewardCodeErrorResponse.TRANSACTION.REASON_DESCRIPTION);
                }
                else
                {
                    // Deserialize to HHONORSHCOM_ class
                    garberex_ErrorResponse = new HHONORSHCOM_();
                    garberex_ErrorResponse = (HHONORSHCOM_)XmlHelper.XmlToObject(garberex_ErrorResponse, strError);

                    serviceStatus = this.GetServiceStatus(garberex_ErrorResponse.REASON_CODE, garberex_ErrorResponse.REASON_DESCRIPTION);
                }
            }
            catch
            {
                throw;
            }

            return serviceStatus;
        }
        #endregion

        #region RedeemPoints
        /// <summary>
        /// Redeem version of the call-then-map flow. It checks the transport status first, then the
        /// TRANSACTION_STATUS text, then either maps a success from HHONORSHCOM_RedeemResponse or
        /// translates the reason code.
        /// </summary>
        private RedeemPointsSearchResult ProcessRedeemPointsResponse(MercuryRequestRequest garberexRedeemPointsRequest)
        {
            ServiceStatus serviceCallStatus;
            RedeemPointsSearchResult redeemPointsSearchResult = new RedeemPointsSearchResult();

            try
            {
                // Invoke Garberex for RedeemPoints
                MercuryRequestResponse response = this.InvokeGarberexForRedeemPoints(garberexRedeemPointsRequest, out serviceCallStatus);

                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    // Check for error response by checking TRANSACTION_STATUS in the response
                    XmlDocument dom = new XmlDocument();
                    dom.XmlResolver = null;
                    // The raw body is parsed without ampersand escaping. A bare '&' in the reply
                    // makes LoadXml throw, and the public wrapper reports that as PROCESS_FAILURE.
                    dom.LoadXml(response.Body.astrXML);
                    if (dom.GetElementsByTagName("TRANSACTION_STATUS")[0] is XmlNode && (!dom.GetElementsByTagName("TRANSACTION_STATUS")[0].InnerText.ToLower().Contains("error")))
                    {
                        HHONORSHCOM_RedeemResponse garberexRedeemPointsResponse = new HHONORSHCOM_RedeemResponse();
                        garberexRedeemPointsResponse = (HHONORSHCOM_RedeemResponse)XmlHelper.XmlToObject(garberexRedeemPointsResponse, response.Body.astrXML);

                        redeemPointsSearchResult.redemptionDetails = new RedemptionDetails();
                        redeemPointsSearchResult.redemptionDetails.redemptionInformation = new RedemptionInformation();
                        // The caller receives the point amount the remote reply reports in
                        // REWARD_POINTS, not the amount it asked to redeem.
                        redeemPointsSearchResult.redemptionDetails.redemptionInformation.pointAmount = garberexRedeemPointsResponse.TRANSACTION.REWARD_POINTS;


                        redeemPointsSearchResult.transactionInformation = new TransactionInformation();
                        // CERTIFICATE_NUMBER becomes providerTransactionId, and TRANSACTION_CODE
                        // becomes transactionReferenceCode. Return and cancel requests send these
                        // back as originalTransactionId (converted with Convert.ToInt64) and
                        // originalTransactionReferenceCode (converted with Convert.ToInt32), so
                        // together they identify the redemption being reversed.
                        redeemPointsSearchResult.transactionInformation.providerTransactionId = garberexRedeemPointsResponse.TRANSACTION.CERTIFICATE_NUMBER.ToString();
                        redeemPointsSearchResult.transactionInformation.transactionReferenceCode = garberexRedeemPointsResponse.TRANSACTION.TRANSACTION_CODE.ToString();
                        redeemPointsSearchResult.status = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                    }
                    else
                    {
                        // This is to accomadate the situation where the tags are different as compared to error response
                        redeemPointsSearchResult.status = this.GetMarsStatusFromGarberexResponse(response.Body.astrXML);
                    }
                }
                else
                {
                    redeemPointsSearchResult.status = serviceCallStatus;
                }
            }
            catch
            {
                throw;
            }
            return redeemPointsSearchResult;
        }
        #endregion

        #region ReturnPoints
        /// <summary>
        /// Return version of the same flow. It deserializes a success reply as
        /// HHONORSHCOM_RefunPointsResponse and exposes the reported points and transaction
        /// identifiers in returnDetails and transactionInformation.
        /// </summary>
        private ReturnPointsSearchResult ProcessReturnPointsResponse(MercuryRequestRequest garberexReturnPointsRequest)
        {
            ServiceStatus serviceCallStatus;
            ReturnPointsSearchResult returnPointsSearchResult = new ReturnPointsSearchResult();

            try
            {
                // Invoke Garberex for ReturnPoints
                MercuryRequestResponse response = this.InvokeGarberexForReturnPoints(garberexReturnPointsRequest, out serviceCallStatus);

                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    // Check for error response by checking TRANSACTION_STATUS in the response
                    XmlDocument dom = new XmlDocument();
                    dom.XmlResolver = null;
                    dom.LoadXml(response.Body.astrXML);
                    if (dom.GetElementsByTagName("TRANSACTION_STATUS")[0] is XmlNode && (!dom.GetElementsByTagName("TRANSACTION_STATUS")[0].InnerText.ToLower().Contains("error")))
                    {
                        // Deserialize the XML into an object graph
                        HHONORSHCOM_RefunPointsResponse garberexReturnPointsResponse = new HHONORSHCOM_RefunPointsResponse();
                        garberexReturnPointsResponse = (HHONORSHCOM_RefunPointsResponse)XmlHelper.XmlToObject(garberexReturnPointsResponse, response.Body.astrXML);

                        returnPointsSearchResult.returnDetails = new ReturnDetails();
                        returnPointsSearchResult.returnDetails.returnInformation = new ReturnInformation();

                        // pointAmount is taken from the reply's REWARD_POINTS, as in the redeem
                        // and cancel mappings.
                        returnPointsSearchResult.returnDetails.returnInformation.pointAmount = garberexReturnPointsResponse.TRANSACTION.REWARD_POINTS;
                        
                        returnPointsSearchResult.transactionInformation = new TransactionInformation();
                        returnPointsSearchResult.transactionInformation.providerTransactionId = garberexReturnPointsResponse.TRANSACTION.CERTIFICATE_NUMBER.ToString();
                        returnPointsSearchResult.transactionInformation.transactionReferenceCode = garberexReturnPointsResponse.TRANSACTION.TRANSACTION_CODE.ToString();

                        returnPointsSearchResult.status = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                    }
                    else
                    {
                        // This is to accomadate the situation where the tags are different as compared to error response
                        returnPointsSearchResult.status = this.GetMarsStatusFromGarberexResponse(response.Body.astrXML);
                    }
                }
                else
                {
                    returnPointsSearchResult.status = serviceCallStatus;
                }
            }
            catch
            {
                throw;
            }
            return returnPointsSearchResult;
        }
        #endregion

        #region CancelPoints
        /// <summary>
        /// Cancel uses the same remote request shape and reply class as ReturnPoints. Only the
        /// result differs: it fills cancelDetails instead of returnDetails.
        /// </summary>
        private CancelPointsSearchResult ProcessCancelPointsResponse(MercuryRequestRequest garberexCancelPointsRequest)
        {
            // The call goes through InvokeGarberexForReturnPoints, so a cancel's provider event
            // and log entries are recorded under the operation name 'ReturnPoints', with service
            // code 'Garberex.ReturnPoints'.
            ServiceStatus serviceCallStatus;
            CancelPointsSearchResult cancelPointsSearchResult = new CancelPointsSearchResult();

            try
            {
                // Invoke Garberex for ReturnPoints
                MercuryRequestResponse response = this.InvokeGarberexForReturnPoints(garberexCancelPointsRequest, out serviceCallStatus);

                if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
                {
                    // Check for error response by checking TRANSACTION_STATUS in the response
                    XmlDocument dom = new XmlDocument();
                    dom.XmlResolver = null;
                    dom.LoadXml(response.Body.astrXML);
                    if (dom.GetElementsByTagName("TRANSACTION_STATUS")[0] is XmlNode && (!dom.GetElementsByTagName("TRANSACTION_STATUS")[0].InnerText.ToLower().Contains("error")))
                    {
                        // Deserialize the XML into an object graph
                        HHONORSHCOM_RefunPointsResponse garberexCancelPointsResponse = new HHONORSHCOM_RefunPointsResponse();
                        garberexCancelPointsResponse = (HHONORSHCOM_RefunPointsResponse)XmlHelper.XmlToObject(garberexCancelPointsResponse, response.Body.astrXML);

                        cancelPointsSearchResult.cancelDetails = new CancelDetails();
                        cancelPointsSearchResult.cancelDetails.cancelInformation = new CancelInformation();
                        cancelPointsSearchResult.cancelDetails.cancelInformation.pointAmount = garberexCancelPointsResponse.TRANSACTION.REWARD_POINTS;

                        cancelPointsSearchResult.transactionInformation = new TransactionInformation();
                        cancelPointsSearchResult.transactionInformation.providerTransactionId = garberexCancelPointsResponse.TRANSACTION.CERTIFICATE_NUMBER.ToString();
                        cancelPointsSearchResult.transactionInformation.transactionReferenceCode = garberexCancelPointsResponse.TRANSACTION.TRANSACTION_CODE.ToString();

                        cancelPointsSearchResult.status = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
                    }
                    else
                    {
                        // This is to accomadate the situation where the tags are different as compared to error response
                        cancelPointsSearchResult.status = this.GetMarsStatusFromGarberexResponse(response.Body.astrXML);
                    }
                }
                else
                {
                    cancelPointsSearchResult.status = serviceCallStatus;
                }
            }
            catch
            {
                throw;
            }
            return cancelPointsSearchResult;
        }
        #endregion

        #region Call Garberex API
        /// <summary>
        /// To Invoke Garberex's API for AccountInfo
        /// </summary>
        /// <param name="getAccountInfoRequest"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private MercuryRequestResponse InvokeGarberexForAccountInfo(MercuryRequestRequest getAccountInfoRequest, out ServiceStatus serviceCallStatus)
        {
            // Runs one request through a new SOAP client and reports the outcome in
            // serviceCallStatus instead of throwing. It sets SUCCESS with the response, TIMEOUT on
            // TimeoutException, and SUBSYTEM_EXCEPTION on any other exception. The provider event
            // is opened before the client is created and closed as Pass or Fail. The finally block
            // passes the client to CloseGarberexClient on every path.
            MercuryWebServiceSoapClient mercuryClient = null;
            MercuryRequestResponse accountInfoResponse = null;
            // Assigned before the try so the out parameter is definitely set on every path; each
            // branch then replaces it.
            serviceCallStatus = new ServiceStatus();
            try
            {
                // Initialize the provider logging event
                InitializeProviderEvent(marsEvent, "AccountInfo");

                // Create the client
                mercuryClient = new MercuryWebServiceSoapClient();

                // Invoke the service
                string message = maskSensitiveInfo(getAccountInfoRequest.Body.astrXML);
                // The request XML goes through maskSensitiveInfo before logging. If masking
                // throws, the request is never sent and the call is reported as
                // SUBSYTEM_EXCEPTION.
                EventServiceHelper.MakeLogEntry("Sending AccountInfoRequest to Garberex", providerEvent, AppDomain.CurrentDomain.FriendlyName, message, Severity.Information);

                // Restamped just before the call so the provider event's start-to-end span covers
                // the remote request itself, not event creation, client construction or request
                // logging.
                providerEvent.StartDateTime = DateTime.Now;

                accountInfoResponse = mercuryClient.MercuryRequest(getAccountInfoRequest);

                // Marked Pass as soon as the reply arrives. If masking the reply then throws, the
                // catch marks the same event Fail and writes it again. The status becomes
                // SUBSYTEM_EXCEPTION even though a response object is returned.
                UpdateProviderEvent(Mode.Pass);
                message = maskSensitiveInfo(accountInfoResponse.Body.astrXML);
                EventServiceHelper.MakeLogEntry("Received AccountInfoResponse from Garberex", providerEvent, AppDomain.CurrentDomain.FriendlyName, message, Severity.Information);

                serviceCallStatus = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
            }
            catch (TimeoutException tex)
            {
                // Timeouts are reported separately as TIMEOUT, and the response stays null.
                UpdateProviderEvent(Mode.Fail);
                serviceCallStatus = this.PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, tex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            catch (Exception ex)
            {
                // Every other exception, including CommunicationException and SOAP faults derived
                // from it, becomes SUBSYTEM_EXCEPTION.
                UpdateProviderEvent(Mode.Fail);
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            finally
            {
                // Runs on every path. The client is null when its construction or the event setup
                // threw first, and CloseGarberexClient ignores a null client.
                CloseGarberexClient(mercuryClient);
                mercuryClient = null;
            }
            return accountInfoResponse;
        }

        /// <summary>
        /// Masks configured values before messages are logged. The SensitiveInfo app setting lists
        /// XPath expressions separated by ';'. Each is evaluated against the parsed message, and
        /// every non-empty selected value is replaced throughout the whole string by asterisks of
        /// the same length. A null message, or a missing or blank setting, returns the message
        /// unchanged without parsing.
        /// </summary>
        private string maskSensitiveInfo(string message)
        {
            string sensitiveInfo = "";
            XmlDocument xmldoc;
            string sensitiveNodeValue = "";
            XmlNodeList sensitiveInfoNodes;
            String[] sensitiveInfoPaths = null;

            try
            {
                // Read on every call. An absent key leaves sensitiveInfo empty, which skips
                // masking entirely.
                if (System.Configuration.ConfigurationManager.AppSettings["SensitiveInfo"] != null)
                {
                    sensitiveInfo = System.Configuration.ConfigurationManager.AppSettings["SensitiveInfo"].ToString();
                }

                // only parse xml if sensitive nodes are defined in web.config
                if (message != null && !string.IsNullOrWhiteSpace(sensitiveInfo))
                {
                    // parse the sensitive node xpaths. multiple nodes delimited by ;
                    sensitiveInfoPaths = sensitiveInfo.Split(';');

                    if (sensitiveInfoPaths != null && sensitiveInfoPaths.Length > 0)
                    {
                        // xml document to load message
                        xmldoc = new System.Xml.XmlDocument();
                        xmldoc.XmlResolver = null;
                        // Once masking is configured, the message must be well-formed XML.
                        // Otherwise LoadXml throws, and the exception is rethrown to the Invoke
                        // method, which reports SUBSYTEM_EXCEPTION.
                        xmldoc.LoadXml(message);
                        if (xmldoc != null)
                        {
                            foreach (string nodePath in sensitiveInfoPaths)
                            {
                                // Each entry is an XPath expression evaluated from the document
                                // root. An expression that matches nothing leaves the message
                                // unchanged.
                                sensitiveInfoNodes = xmldoc.SelectNodes(nodePath);

                                foreach (XmlNode node in sensitiveInfoNodes)
                                {

                                    if (node != null)
                                    {
                                        // XmlNode.Value is null for element nodes. Only paths that
                                        // select text nodes or attributes, such as //PIN/text(),
                                        // produce a value to mask.
                                        sensitiveNodeValue = node.Value;
                                    }
                                    else
                                    {
                                        sensitiveNodeValue = "";
                                    }


                                    // replace the text with asterisk of equal length
                                    if (!string.IsNullOrEmpty(sensitiveNodeValue))
                                    {
                                        // This is plain string substitution over the entire
                                        // message, so every occurrence of the value is masked,
                                        // including matches inside unrelated elements. For
                                        // example, a PIN of '1234' turns '<PIN>1234</PIN>' into
                                        // '<PIN>****</PIN>' and also an account number '991234'
                                        // into '99****'.
                                        message = message.Replace(sensitiveNodeValue, new string('*', sensitiveNodeValue.Length));
                                    }


                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                xmldoc = null;
                sensitiveInfoNodes = null;
                sensitiveInfoPaths = null;
            }

            return message;
        }

        /// <summary>
        /// To Invoke Garberex's API for RedeemPoints
        /// </summary>
        /// <param name="redeemPointsRequest"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private MercuryRequestResponse InvokeGarberexForRedeemPoints(MercuryRequestRequest redeemPointsRequest, out ServiceStatus serviceCallStatus)
        {
            // Same call, logging and status rules as InvokeGarberexForAccountInfo, with the
            // provider event named 'RedeemPoints'. Masking is applied inline to the logged request
            // and response XML.
            MercuryWebServiceSoapClient mercuryClient = null;
            MercuryRequestResponse redeemPointsResponse = null;
            serviceCallStatus = new ServiceStatus();
            try
            {
                // Initialize the provider logging event
                InitializeProviderEvent(marsEvent, "RedeemPoints");

                // Create the client
                mercuryClient = new MercuryWebServiceSoapClient();

                // Invoke the service
                EventServiceHelper.MakeLogEntry("Sending RedeemPoints request to Garberex", providerEvent, AppDomain.CurrentDomain.FriendlyName, maskSensitiveInfo(redeemPointsRequest.Body.astrXML), Severity.Information);

                // Restamped so the measured span covers only the remote call, as in the
                // account-info invoker.
                providerEvent.StartDateTime = DateTime.Now;

                redeemPointsResponse = mercuryClient.MercuryRequest(redeemPointsRequest);

                UpdateProviderEvent(Mode.Pass);
                EventServiceHelper.MakeLogEntry("Received RedeemPoints Response from Garberex", providerEvent, AppDomain.CurrentDomain.FriendlyName, maskSensitiveInfo(redeemPointsResponse.Body.astrXML), Severity.Information);

                serviceCallStatus = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
            }
            catch (TimeoutException tex)
            {
                UpdateProviderEvent(Mode.Fail);
                serviceCallStatus = this.PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, tex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            catch (Exception ex)
            {
                UpdateProviderEvent(Mode.Fail);
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            finally
            {
                CloseGarberexClient(mercuryClient);
                mercuryClient = null;
            }
            return redeemPointsResponse;
        }

        /// <summary>
        /// To Invoke Garberex's API for ReturnPoints
        /// </summary>
        /// <param name="returnPointsRequest"></param>
        /// <param name="serviceCallStatus"></param>
        /// <returns></returns>
        private MercuryRequestResponse InvokeGarberexForReturnPoints(MercuryRequestRequest returnPointsRequest, out ServiceStatus serviceCallStatus)
        {
            // Serves both ReturnPoints and CancelPoints. Apart from the event name and log texts,
            // it matches the other two Invoke methods step for step.
            MercuryWebServiceSoapClient mercuryClient = null;
            MercuryRequestResponse returnPointsResponse = null;
            serviceCallStatus = new ServiceStatus();
            try
            {
                // Initialize the provider logging event
                InitializeProviderEvent(marsEvent, "ReturnPoints");

                // Create the client
                mercuryClient = new MercuryWebServiceSoapClient();

                // Invoke the service
                EventServiceHelper.MakeLogEntry("Sending ReturnPoints Request to Garberex", providerEvent, AppDomain.CurrentDomain.FriendlyName, maskSensitiveInfo(returnPointsRequest.Body.astrXML), Severity.Information);

                providerEvent.StartDateTime = DateTime.Now;

                returnPointsResponse = mercuryClient.MercuryRequest(returnPointsRequest);

                UpdateProviderEvent(Mode.Pass);
                EventServiceHelper.MakeLogEntry("Received ReturnPoints Response from Garberex", providerEvent, AppDomain.CurrentDomain.FriendlyName, maskSensitiveInfo(returnPointsResponse.Body.astrXML), Severity.Information);

                serviceCallStatus = this.PopulateStatus(ErrorFields.SUCCESS, new Dictionary<string, string>(), true);
            }
            catch (TimeoutException tex)
            {
                UpdateProviderEvent(Mode.Fail);
                serviceCallStatus = this.PopulateStatus(ErrorFields.TIMEOUT, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, tex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            catch (Exception ex)
            {
                UpdateProviderEvent(Mode.Fail);
                serviceCallStatus = this.PopulateStatus(ErrorFields.SUBSYTEM_EXCEPTION, new Dictionary<string, string>(), true);
                EventServiceHelper.MakeLogEntry("ProcessingError", providerEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            finally
            {
                CloseGarberexClient(mercuryClient);
                mercuryClient = null;
            }
            return returnPointsResponse;
        }

        /// <summary>
        /// To close the Garberex client's channel, or abort it where it cannot close
        /// </summary>
        /// <param name="mercuryClient"></param>
        private void CloseGarberexClient(MercuryWebServiceSoapClient mercuryClient)
        {
            // Null when client construction or InitializeProviderEvent threw before a client
            // existed.
            if (mercuryClient == null)
            {
                return;
            }
            try
            {
                // A faulted channel cannot be closed gracefully, so it is aborted; otherwise Close
                // is tried first.
                if (mercuryClient.State == CommunicationState.Faulted)
                {
                    mercuryClient.Abort();
                }
                else
                {
                    mercuryClient.Close();
                }
            }
            catch (CommunicationException)
            {
                // Close can throw CommunicationException or TimeoutException while shutting down,
                // and Abort then releases the channel immediately. Other exception types are not
                // caught here and leave the caller's finally block.
                mercuryClient.Abort();
            }
            catch (TimeoutException)
            {
                mercuryClient.Abort();
            }
        }
        #endregion

        #region Miscellaneous
        /// <summary>
        /// Builds a child event with a new EventID and the parent's TransactionID, so log entries
        /// correlate. It also looks up the ServiceID from the service code, starts the clock now
        /// and sets Mode.Start. The parent must not be null, because its TransactionID is read
        /// directly. ParentEvent is set through an as cast, so a parent that is not an MMSEvent
        /// leaves ParentEvent null.
        /// </summary>
        private Maritz.MMS.Entities.Performance.Interfaces.IEvent InitializeEvent(string serviceCode, string clientName, Maritz.MMS.Entities.Performance.Interfaces.IEvent parentEvent)
        {
            Maritz.MMS.Entities.Performance.Interfaces.IEvent evt = null;
            try
            {
                evt = new MMSEvent();
                evt.ParentEvent = parentEvent as MMSEvent;
                evt.EventID = Guid.NewGuid();
                evt.TransactionID = parentEvent.TransactionID;
                // EventServiceHelper resolves the numeric ServiceID from the dotted service code
                // built by InitializeProviderEvent.
                evt.ServiceID = EventServiceHelper.GetServiceIdFromServiceCode(serviceCode);
                evt.ClientName = clientName;
                evt.StartDateTime = DateTime.Now;
                evt.Mode = Mode.Start;
            }
            catch
            {
                throw;
            }
            return evt;
        }

        private void InitializeProviderEvent(Maritz.MMS.Entities.Performance.Interfaces.IEvent parentEvent, string operationName)
        {
            try
            {
                // The service code is 'Garberex.' plus the operation name, for example
                // 'Garberex.AccountInfo'. ClientName is read from marsEvent, which every caller
                // also passes as parentEvent.
                this.providerEvent = InitializeEvent("Garberex." + (operationName), marsEvent.ClientName, parentEvent);
                MMSEvent evt = this.providerEvent as MMSEvent;
                // The start record is written immediately. Every remote call therefore makes two
                // CreateEvent writes: this one in Mode.Start, and one from UpdateProviderEvent
                // with Pass or Fail.
                EventServiceHelper.CreateEvent(evt);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Closes the current provider event with an end time and the given mode and writes it
        /// again. InitializeProviderEvent must already have set providerEvent for this call.
        /// </summary>
        private void UpdateProviderEvent(Mode mode)
        {
            try
            {
                this.providerEvent.EndDateTime = DateTime.Now;
                this.providerEvent.Mode = mode;
                MMSEvent evt = this.providerEvent as MMSEvent;
                EventServiceHelper.CreateEvent(evt);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Serializes an AccountInfoRequest into the SOAP body's astrXML string. It is built from
        /// the configured ClientIdentifier and ProgramId, the caller's account number and password,
        /// and a random action code. The parentEvent argument is not read.
        /// </summary>
        private MercuryRequestRequest BuildAccountInfoRequest(ParticipantIdentity participantIdentity, ApplicationData applicationData, IEvent parentEvent)
        {
            MercuryRequestRequest accountInfoRequest = null;

            try
            {
                accountInfoRequest = new MercuryRequestRequest();
                accountInfoRequest.Body = new MercuryRequestRequestBody();

                // Lets generate a random number as Action_Code
                Random random = new Random();
                // Random.Next excludes its upper bound, so the action code is a five-digit value
                // from 10000 through 99999. It is not stored or compared with the reply.
                int randomNumber = random.Next(10000, 100000);
                AccountInfoRequest garberexAccountInfoRequest = new AccountInfoRequest(applicationData.GetAttributeValueByCd("ClientIdentifier"),
                                                                                     participantIdentity.accountIdentifier,
                                                                                     participantIdentity.accountPassword,
                                                                                     applicationData.GetAttributeValueByCd("ProgramId"),
                                                                                     randomNumber.ToString());

                // GetRequestXml turns the request object into the XML string the remote service
                // receives. Only the logged copy of this string is masked.
                accountInfoRequest.Body.astrXML = EventServiceHelper.GetRequestXml(garberexAccountInfoRequest);

                // Every request built in this class sends astrError as an empty string.
                accountInfoRequest.Body.astrError = "";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return accountInfoRequest;
        }

        /// <summary>
        /// Builds the redeem request: the same identity header as the account request, plus a
        /// TRANSACTION carrying the configured reward code and the requested point amount.
        /// </summary>
        private MercuryRequestRequest BuildRedeemPointsRequest(RedeemPointsSearchOptions searchOptions, ApplicationData applicationData, IEvent parentEvent)
        {
            MercuryRequestRequest redeemPointsRequest = null;

            try
            {
                // Lets generate a random number as Action_Code
                Random random = new Random();
                int randomNumber = random.Next(10000, 100000);

                redeemPointsRequest = new MercuryRequestRequest();
                redeemPointsRequest.Body = new MercuryRequestRequestBody();

                RedeemPointsRequest garberexRedeemPointRequest = new RedeemPointsRequest(applicationData.GetAttributeValueByCd("ClientIdentifier"),
                                                                                                 searchOptions.participantIdentity.accountIdentifier,
                                                                                                 searchOptions.participantIdentity.accountPassword,
                                                                                                 applicationData.GetAttributeValueByCd("ProgramId"),
                                                                                                 randomNumber.ToString());

                garberexRedeemPointRequest.TRANSACTION = new HhonorshcomTransaction_RedeemRequest();
                // The reward code comes from application configuration, not from the caller's
                // options, so every redemption for an application uses the same code.
                garberexRedeemPointRequest.TRANSACTION.REWARD_CODE = applicationData.GetAttributeValueByCd("RewardCode");
                // Convert.ToInt32 throws for text that is not an integer or is outside the 32-bit
                // range. The exception propagates out of this builder and becomes PROCESS_FAILURE
                // in the public wrapper.
                garberexRedeemPointRequest.TRANSACTION.REWARD_POINTS = Convert.ToInt32(searchOptions.redemptionDetails.redemptionInformation.pointAmount);

                redeemPointsRequest.Body.astrXML = EventServiceHelper.GetRequestXml(garberexRedeemPointRequest);

                redeemPointsRequest.Body.astrError = "";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return redeemPointsRequest;
        }

        /// <summary>
        /// Builds a refund request that names the original redemption by its transaction code and
        /// certificate number, together with the points to give back.
        /// </summary>
        private MercuryRequestRequest BuildReturnPointsRequest(ReturnPointsSearchOptions searchOptions, ApplicationData applicationData, IEvent parentEvent)
        {
            MercuryRequestRequest returnPointsRequest = null;

            try
            {
                // Lets generate a random number as Action_Code
                Random random = new Random();
                int randomNumber = random.Next(10000, 100000);

                returnPointsRequest = new MercuryRequestRequest();
                returnPointsRequest.Body = new MercuryRequestRequestBody();

                RefundPointsRequest garberexReturnPointRequest = new RefundPointsRequest(applicationData.GetAttributeValueByCd("ClientIdentifier"),
                                                                                                 searchOptions.participantIdentity.accountIdentifier,
                                                                                                 searchOptions.participantIdentity.accountPassword,
                                                                                                 applicationData.GetAttributeValueByCd("ProgramId"),
                                                                                                 randomNumber.ToString());


                garberexReturnPointRequest.TRANSACTION = new HhonorshcomTransaction_RefundPoints();
                garberexReturnPointRequest.TRANSACTION.REWARD_POINTS = Convert.ToInt32(searchOptions.returnDetails.returnInformation.pointAmount);
                // originalTransactionReferenceCode must fit an Int32 and originalTransactionId an
                // Int64. They are the TRANSACTION_CODE and CERTIFICATE_NUMBER values a redeem
                // reply returned. A value that does not convert throws before anything is sent.
                garberexReturnPointRequest.TRANSACTION.TRANSACTION_CODE = Convert.ToInt32(searchOptions.returnDetails.returnInformation.originalTransactionReferenceCode);
                garberexReturnPointRequest.TRANSACTION.CERTIFICATE_NUMBER = Convert.ToInt64(searchOptions.returnDetails.returnInformation.originalTransactionId);

                returnPointsRequest.Body.astrXML = EventServiceHelper.GetRequestXml(garberexReturnPointRequest);
                returnPointsRequest.Body.astrError = "";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return returnPointsRequest;
        }

        /// <summary>
        /// Same as BuildReturnPointsRequest, except that the amount and identifiers come from
        /// cancelDetails.cancelInformation. The remote service receives the same
        /// RefundPointsRequest shape for both.
        /// </summary>
        private MercuryRequestRequest BuildCancelPointsRequest(CancelPointsSearchOptions searchOptions, ApplicationData applicationData, IEvent parentEvent)
        {
            MercuryRequestRequest cancelPointsRequest = null;

            try
            {
                // Lets generate a random number as Action_Code
                Random random = new Random();
                int randomNumber = random.Next(10000, 100000);

                cancelPointsRequest = new MercuryRequestRequest();
                cancelPointsRequest.Body = new MercuryRequestRequestBody();

                RefundPointsRequest garberexCancelPointRequest = new RefundPointsRequest(applicationData.GetAttributeValueByCd("ClientIdentifier"),
                                                                                                 searchOptions.participantIdentity.accountIdentifier,
                                                                                                 searchOptions.participantIdentity.accountPassword,
                                                                                                 applicationData.GetAttributeValueByCd("ProgramId"),
                                                                                                 randomNumber.ToString());


                garberexCancelPointRequest.TRANSACTION = new HhonorshcomTransaction_RefundPoints();
                garberexCancelPointRequest.TRANSACTION.REWARD_POINTS = Convert.ToInt32(searchOptions.cancelDetails.cancelInformation.pointAmount);
                garberexCancelPointRequest.TRANSACTION.TRANSACTION_CODE = Convert.ToInt32(searchOptions.cancelDetails.cancelInformation.originalTransactionReferenceCode);
                garberexCancelPointRequest.TRANSACTION.CERTIFICATE_NUMBER = Convert.ToInt64(searchOptions.cancelDetails.cancelInformation.originalTransactionId);

                cancelPointsRequest.Body.astrXML = EventServiceHelper.GetRequestXml(garberexCancelPointRequest);
                cancelPointsRequest.Body.astrError = "";
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return cancelPointsRequest;
        }


        /// <summary>
        /// Performs no checks and returns SUCCESS, with the SUCCESS description stored without
        /// substitution because parameters is null.
        /// </summary>
        private ServiceStatus ValidateAccountInfoRequest()
        {
            ServiceStatus serviceStatus = null;
            try
            {
                serviceStatus = PopulateStatus(ErrorFields.SUCCESS, null, true);
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }


        /// <summary>
        /// Accepts the request only when the request and its participantIdentity are non-null and
        /// accountPassword parses as an unsigned 16-bit number.
        /// </summary>
        private ServiceStatus ValidateRedeemPointsRequest(RedeemPointsSearchOptions request)
        {
            ServiceStatus serviceStatus = null;
            try
            {
                // UInt16.TryParse accepts integer text from 0 through 65535, so '1234' and '0042'
                // pass. '70000', '-1', '12a', empty text and null fail.
                ushort intAccountPassword;
                //For RedeemPoints, request.participantIdentity.accountPassword must be numeric
                bool blnAccoutPasswordResult = request != null && request.participantIdentity != null && UInt16.TryParse(request.participantIdentity.accountPassword, out intAccountPassword);

                if (request != null && request.participantIdentity != null && blnAccoutPasswordResult != false)
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.SUCCESS, null, true);
                }
                else
                {
                    // Every failure, including a null request or identity, is reported as
                    // INVALID_DATA_TYPE naming accountPassword, which PopulateStatus substitutes
                    // into the description.
                    serviceStatus = this.PopulateStatus(ErrorFields.INVALID_DATA_TYPE, new Dictionary<string, string>() { { "RequiredFieldName", "accountPassword" } }, true);
                }
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Same password rule as ValidateRedeemPointsRequest, applied to return requests.
        /// </summary>
        private ServiceStatus ValidateReturnPointsRequest(ReturnPointsSearchOptions request)
        {
            ServiceStatus serviceStatus = null;
            try
            {
                ushort intAccountPassword;
                //For ReturnPoints, request.participantIdentity.accountPassword must be numeric
                bool blnAccoutPasswordResult = request != null && request.participantIdentity != null && UInt16.TryParse(request.participantIdentity.accountPassword, out intAccountPassword);

                if (request != null && request.participantIdentity != null && blnAccoutPasswordResult != false)
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.SUCCESS, null, true);
                }
                else
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.INVALID_DATA_TYPE, new Dictionary<string, string>() { { "RequiredFieldName", "accountPassword" } }, true);
                }
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Same password rule as ValidateRedeemPointsRequest, applied to cancel requests.
        /// </summary>
        private ServiceStatus ValidateCancelPointsRequest(CancelPointsSearchOptions request)
        {
            ServiceStatus serviceStatus = null;
            try
            {
                ushort intAccountPassword;
                //For CancelPoints, request.participantIdentity.accountPassword must be numeric
                bool blnAccoutPasswordResult = request != null && request.participantIdentity != null && UInt16.TryParse(request.participantIdentity.accountPassword, out intAccountPassword);

                if (request != null && request.participantIdentity != null && blnAccoutPasswordResult != false)
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.SUCCESS, null, true);
                }
                else
                {
                    serviceStatus = this.PopulateStatus(ErrorFields.INVALID_DATA_TYPE, new Dictionary<string, string>() { { "RequiredFieldName", "accountPassword" } }, true);
                }
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Returns an empty result whose status stays null until a caller assigns one.
        /// </summary>
        private AccountInfoSearchResult InitializeAccountInfoResponse()
        {
            AccountInfoSearchResult accountInfoSearchResult = null;
            try
            {
                accountInfoSearchResult = new AccountInfoSearchResult();
            }
            catch
            {
                throw;
            }
            return accountInfoSearchResult;
        }

        /// <summary>
        /// Cancel flow: validate the numeric password, build the refund request, then call the
        /// service and map the reply. If validation fails, the empty result is returned with only
        /// that status, and no remote call is made.
        /// </summary>
        private CancelPointsSearchResult CancelPoints(CancelPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            CancelPointsSearchResult cancelPointsSearchResult = null;
            marsEvent = iEvent;
            cancelPointsSearchResult = this.InitializeCancelPointsResponse();
            ServiceStatus serviceCallStatus = this.ValidateCancelPointsRequest(searchOptions);
            if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
            {
                MercuryRequestRequest cancelPointsRequest = BuildCancelPointsRequest(searchOptions, appData, iEvent);

                // Replaces the empty initialized result, so the object returned comes from
                // ProcessCancelPointsResponse.
                cancelPointsSearchResult = ProcessCancelPointsResponse(cancelPointsRequest);
            }
            else
            {
                cancelPointsSearchResult.status = serviceCallStatus;
            }
            return cancelPointsSearchResult;
        }

        /// <summary>
        /// Stub operation. It records marsEvent, returns NOT_IMPLEMENTED, and logs the whole result
        /// object under marsEvent at Information severity.
        /// </summary>
        private DemographicsSearchResult Demographics(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            DemographicsSearchResult demographicsSearchResult = null;
            try
            {
                marsEvent = iEvent;
                demographicsSearchResult = new DemographicsSearchResult();
                demographicsSearchResult.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("DemographicsResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, demographicsSearchResult, Severity.Information);
            }
            catch
            {
                throw;
            }
            return demographicsSearchResult;
        }

        /// <summary>
        /// Stub returning NOT_IMPLEMENTED, with the same logging as Demographics.
        /// </summary>
        private IssuePointsSearchResult IssuePoints(IssuePointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            IssuePointsSearchResult issuePointsSearchResult = null;
            try
            {
                marsEvent = iEvent;
                issuePointsSearchResult = new IssuePointsSearchResult();
                issuePointsSearchResult.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("IssuePointsResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, issuePointsSearchResult, Severity.Information);
            }
            catch
            {
                throw;
            }
            return issuePointsSearchResult;
        }

        /// <summary>
        /// Stub returning NOT_IMPLEMENTED, with the same logging as Demographics.
        /// </summary>
        private PointBalanceSearchResult PointBalance(ParticipantIdentity participantIdentity, ApplicationData appData, IEvent iEvent)
        {
            PointBalanceSearchResult pointBalanceSearchResult = null;
            try
            {
                marsEvent = iEvent;
                pointBalanceSearchResult = new PointBalanceSearchResult();
                pointBalanceSearchResult.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("PointBalanceResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, pointBalanceSearchResult, Severity.Information);
            }
            catch
            {
                throw;
            }
            return pointBalanceSearchResult;
        }

        /// <summary>
        /// Redeem flow in the same validate, build, process order as CancelPoints. marsEvent is set
        /// first because the Invoke method makes it the parent of its provider event.
        /// </summary>
        private RedeemPointsSearchResult RedeemPoints(RedeemPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            RedeemPointsSearchResult redeemPointsSearchResult = null;
            marsEvent = iEvent;
            redeemPointsSearchResult = this.InitializeRedeemPointsResponse();
            ServiceStatus serviceCallStatus = this.ValidateRedeemPointsRequest(searchOptions);
            if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
            {
                MercuryRequestRequest redeemPointsRequest = BuildRedeemPointsRequest(searchOptions, appData, iEvent);

                redeemPointsSearchResult = ProcessRedeemPointsResponse(redeemPointsRequest);
            }
            else
            {
                redeemPointsSearchResult.status = serviceCallStatus;
            }
            return redeemPointsSearchResult;
        }

        private RedeemPointsSearchResult InitializeRedeemPointsResponse()
        {
            RedeemPointsSearchResult redeemPointsSearchResult = null;
            try
            {
                redeemPointsSearchResult = new RedeemPointsSearchResult();
            }
            catch
            {
                throw;
            }
            return redeemPointsSearchResult;
        }

        private ReturnPointsSearchResult InitializeReturnPointsResponse()
        {
            ReturnPointsSearchResult returnPointsSearchResult = null;
            try
            {
                returnPointsSearchResult = new ReturnPointsSearchResult();
            }
            catch
            {
                throw;
            }
            return returnPointsSearchResult;
        }

        private CancelPointsSearchResult InitializeCancelPointsResponse()
        {
            CancelPointsSearchResult cancelPointsSearchResult = null;
            try
            {
                cancelPointsSearchResult = new CancelPointsSearchResult();
            }
            catch
            {
                throw;
            }
            return cancelPointsSearchResult;
        }

        /// <summary>
        /// Return flow, built the same way as RedeemPoints and CancelPoints.
        /// </summary>
        private ReturnPointsSearchResult ReturnPoints(ReturnPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            ReturnPointsSearchResult returnPointsSearchResult = null;
            marsEvent = iEvent;
            returnPointsSearchResult = this.InitializeReturnPointsResponse();
            ServiceStatus serviceCallStatus = this.ValidateReturnPointsRequest(searchOptions);
            if (serviceCallStatus.StatusCode == GetStatusCodeFromErrorMessage(ErrorFields.SUCCESS))
            {
                MercuryRequestRequest returnPointsRequest = BuildReturnPointsRequest(searchOptions, appData, iEvent);

                returnPointsSearchResult = ProcessReturnPointsResponse(returnPointsRequest);
            }
            else
            {
                returnPointsSearchResult.status = serviceCallStatus;
            }
            return returnPointsSearchResult;
        }

        /// <summary>
        /// Stub returning NOT_IMPLEMENTED, with the same logging as Demographics.
        /// </summary>
        private ReversePointsSearchResult ReversePoints(ReversePointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            ReversePointsSearchResult reversePointsSearchResult = null;
            try
            {
                marsEvent = iEvent;
                reversePointsSearchResult = new ReversePointsSearchResult();
                reversePointsSearchResult.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("ReversePointsResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, reversePointsSearchResult, Severity.Information);
            }
            catch
            {
                throw;
            }
            return reversePointsSearchResult;
        }

        /// <summary>
        /// Stub returning NOT_IMPLEMENTED, with the same logging as Demographics.
        /// </summary>
        private TransactionSearchResult TransactionHistory(TransactionSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            TransactionSearchResult transactionSearchResult = null;
            try
            {
                marsEvent = iEvent;
                transactionSearchResult = new TransactionSearchResult();
                transactionSearchResult.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("TransactionHistoryResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, transactionSearchResult, Severity.Information);
            }
            catch
            {
                throw;
            }
            return transactionSearchResult;
        }

        /// <summary>
        /// Turns an ErrorFields string of the form code|description|message into a ServiceStatus.
        /// StatusCode is part 0 parsed as an int, or 0 when it is not numeric, and StatusMessage is
        /// part 2. When populateDetailedMessage is true, part 1 is added to DetailedMessage after
        /// parameter substitution. Part 2 is always read, so the string must have at least three
        /// '|'-separated parts, or an IndexOutOfRangeException is thrown.
        /// </summary>
        private ServiceStatus PopulateStatus(string errorMessage, Dictionary<string, string> parameters, bool populateDetailedMessage)
        {
            int result = 0;
            ServiceStatus serviceStatus = null;
            try
            {
                serviceStatus = new ServiceStatus();
                serviceStatus.DetailedMessage = new Collection<string>();
                string[] separator = { "|" };
                // Split the error message into three parts.  Baisically,
                // codes are stored as code|description|message
                string[] temparray = errorMessage.Split(separator, StringSplitOptions.None);
                if (temparray.Length > 0)
                {
                    serviceStatus.StatusCode = int.TryParse(temparray[0], out result) ? result : 0; //base error

                    if (populateDetailedMessage)
                    {
                        string detailedMessage = temparray[1];
                        if (parameters != null)
                        {
                            foreach (KeyValuePair<string, string> keyValuePair in parameters)
                            {
                                // Each key is replaced as plain text wherever it appears, and then
                                // all braces are removed. For example, '{RequiredFieldName} is
                                // invalid' with RequiredFieldName=accountPassword becomes
                                // '{accountPassword} is invalid', then 'accountPassword is
                                // invalid'. Braces are stripped only inside the loop, so with null
                                // or empty parameters the description keeps them.
                                detailedMessage = detailedMessage.Replace(string.Format("{0}", keyValuePair.Key), keyValuePair.Value);
                                detailedMessage = detailedMessage.Replace("{", "");
                                detailedMessage = detailedMessage.Replace("}", "");
                            }
                        }
                        serviceStatus.DetailedMessage.Add(detailedMessage); // desc
                    }
                    serviceStatus.StatusMessage = temparray[2]; // message
                }
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Builds the status exactly as the three-argument form does, then overrides DisplayMessage
        /// with the supplied text.
        /// </summary>
        private ServiceStatus PopulateStatus(string errorMessage, Dictionary<string, string> parameters, bool populateDetailedMessage, string displayMessage)
        {
            ServiceStatus serviceStatus = null;
            try
            {
                serviceStatus = PopulateStatus(errorMessage, parameters, populateDetailedMessage);
                serviceStatus.DisplayMessage = displayMessage;
            }
            catch
            {
                throw;
            }
            return serviceStatus;
        }

        /// <summary>
        /// Extracts the numeric code from an ErrorFields string so it can be compared with
        /// ServiceStatus.StatusCode. '1234|desc|msg' gives 1234. A null or blank string, or a
        /// non-numeric first part, gives 0.
        /// </summary>
        private Int64 GetStatusCodeFromErrorMessage(string errorMessage)
        {
            System.Int64 statusCode = 0;
            try
            {
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    String[] seperator = { "|" };
                    // Split the error message into three parts.  Baisically,
                    // codes are stored as code|description|message
                    String[] temparray = errorMessage.Split(seperator, StringSplitOptions.None);

                    if (temparray.Length > 0)
                    {
                        // The TryParse result is ignored. On failure TryParse sets statusCode to
                        // 0, which is then returned.
                        Int64.TryParse(temparray[0], out statusCode);
                    }
                }
            }
            catch
            {
                throw;
            }
            return statusCode;
        }

        /// <summary>
        /// Adds an IsEligibleForGift entry to the account result by asking
        /// GiftPortalParticipantService for the participant's configuration. The lookup key is the
        /// account number from the result, not the caller's identity. Any exception, including a
        /// missing participant or a missing IsEligibleForGift parameter, is logged under marsEvent
        /// and swallowed, leaving the result as it was. The result is changed in place through ref
        /// and is also returned.
        /// </summary>
        private AccountInfoSearchResult getGiftEligibilityInfo(ParticipantIdentity participantIdentity, ApplicationData appData, ref AccountInfoSearchResult accountInfoSearchResult)
        {
            try
            {
                // Create an instance of MARS-GiftParticipantService
                MarsFramework.Entities.ImplementationDataObject imp = new ImplementationDataObject();
                // MethodData carries only the account identifier string. appData and the current
                // marsEvent are passed along so the nested service uses the same configuration and
                // logging parent.
                imp.MethodData = accountInfoSearchResult.participant.participantIdentity.accountIdentifier;
                imp.appData = appData;
                imp.iEvent = marsEvent;

                GiftPortalParticipantService giftPortalParticipantService = new GiftPortalParticipantService();
                // There is no need to pass LoggedID here in header, Since I am calling this webservice inside GarberexPointBank Service!!
                ParticipantConfigurationSearchResult participantConfigurationSearchResult = giftPortalParticipantService.ParticipantConfiguration(imp);
                // Continues only when the result, its setup and a non-empty custom-parameter list
                // are all present.
                if (participantConfigurationSearchResult != null && participantConfigurationSearchResult.participantSetup != null && participantConfigurationSearchResult.participantSetup.participantSetupCustomParameters != null && participantConfigurationSearchResult.participantSetup.participantSetupCustomParameters.Count > 0)
                {
                    // There is data in the custom Parameter returned from MARS-GetGiftEligibilityInfo()
                    // Find out if the customParameter IsEligibleForGift exists...
                    String strIsEligibleForGift = ((NameValueParameter)participantConfigurationSearchResult.participantSetup.participantSetupCustomParameters.FirstOrDefault(p => ((NameValueParameter)p).parameterName.Equals("IsEligibleForGift"))).parameterValue;
                    // FirstOrDefault returns null when no parameter is named IsEligibleForGift, so
                    // reading parameterValue throws and the catch logs it. The name match is exact
                    // and case-sensitive. An empty value adds nothing.
                    if (!String.IsNullOrEmpty(strIsEligibleForGift))
                    {
                        // Appends after the program status and tier entries created by
                        // ProcessAccountInfoResponse. Each account lookup builds a fresh
                        // collection, so one entry is added per successful lookup.
                        if (accountInfoSearchResult.participant != null && accountInfoSearchResult.participant.participantConfigurations != null && accountInfoSearchResult.participant.participantConfigurations.participantMiscConfigurations != null)
                        {
                            accountInfoSearchResult.participant.participantConfigurations.participantMiscConfigurations.Add(new NameValueParameter { parameterName = "IsEligibleForGift", parameterValue = strIsEligibleForGift });
                            EventServiceHelper.MakeLogEntry("GetGiftEligibilityInfo", marsEvent, AppDomain.CurrentDomain.FriendlyName, "Eligible" , Severity.Information);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at Error severity and never change the account status
                // already set.
                EventServiceHelper.MakeLogEntry("GetGiftEligibilityInfo", marsEvent, ex, AppDomain.CurrentDomain.FriendlyName, Severity.Error);
            }
            return accountInfoSearchResult;
        }

        #endregion
        #endregion

        #region Not Implemented
        /// <summary>
        /// Public overload returning NOT_IMPLEMENTED with a log entry. Like every operation, it
        /// sets marsEvent first.
        /// </summary>
        public HoldPointsSearchResult HoldPoints(HoldPointsSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            HoldPointsSearchResult holdPointsSearchResult = null;
            try
            {
                marsEvent = iEvent;
                holdPointsSearchResult = new HoldPointsSearchResult();
                holdPointsSearchResult.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("HoldPointsResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, holdPointsSearchResult, Severity.Information);
            }
            catch
            {
                throw;
            }
            return holdPointsSearchResult;
        }
        /// <summary>
        /// Public overload returning NOT_IMPLEMENTED with a log entry. The remote service is not
        /// contacted.
        /// </summary>
        public ServiceStausSearchResult ServiceStatusCheck(ServiceStatusCheckSearchOptions searchOptions, ApplicationData appData, IEvent iEvent)
        {
            ServiceStausSearchResult serviceStatusSearchResult = null;
            try
            {
                marsEvent = iEvent;
                serviceStatusSearchResult = new ServiceStausSearchResult();
                serviceStatusSearchResult.status = this.PopulateStatus(ErrorFields.NOT_IMPLEMENTED, null, true);
                EventServiceHelper.MakeLogEntry("ServiceStatusCheckResponse", marsEvent, AppDomain.CurrentDomain.FriendlyName, serviceStatusSearchResult, Severity.Information);
            }
            catch
            {
                throw;
            }
            return serviceStatusSearchResult;
        }
        #endregion


        #region IDisposable Members
        /// <summary>
        /// Finalizer path. Dispose(false) only marks the instance disposed, because SOAP clients
        /// are created and closed within each call and no field holds one.
        /// </summary>
        ~GarberexPointBankService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Standard dispose pattern: marks the instance disposed and suppresses finalization so the
        /// finalizer does not run later.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Safe to call more than once; a second call sees disposed already set and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposeManagedResources)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        /// <summary>
        /// Set once by Dispose(bool) and never cleared.
        /// </summary>
        private bool disposed;
        #endregion
    }
}
