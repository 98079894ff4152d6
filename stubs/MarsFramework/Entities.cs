// Stand-in for the MMS entity libraries of the MARS gateway framework: the events, statuses,
// participant data, and the options and results of the points-bank operations. Only the members
// that the provider and the host's part read or write are here.
using System;
using System.Collections.ObjectModel;
using Maritz.MMS.Entities.Common;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Performance.Interfaces;

namespace Maritz.MMS.Entities.Performance.Interfaces
{
    public interface IEvent
    {
        IEvent ParentEvent { get; set; }
        Guid EventID { get; set; }
        string TransactionID { get; set; }
        int ServiceID { get; set; }
        string ClientName { get; set; }
        DateTime StartDateTime { get; set; }
        DateTime EndDateTime { get; set; }
        Maritz.MMS.Entities.Performance.Mode Mode { get; set; }
    }
}

namespace Maritz.MMS.Entities.Performance
{
    public enum Mode { Start, Pass, Fail }

    public enum Severity { Information, Error }

    public class MMSEvent : IEvent
    {
        public IEvent ParentEvent { get; set; }
        public Guid EventID { get; set; }
        public string TransactionID { get; set; }
        public int ServiceID { get; set; }
        public string ClientName { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public Mode Mode { get; set; }
    }
}

namespace Maritz.MMS.Entities.Core
{
    public class ServiceStatus
    {
        public long StatusCode;
        public string StatusMessage;
        public Collection<string> DetailedMessage;
        public string DisplayMessage;
    }
}

namespace Maritz.MMS.Entities.Common
{
    public class NameValueParameter
    {
        public string parameterName;
        public string parameterValue;
    }
}

namespace Maritz.MMS.Entities.Participant
{
    public class Participant
    {
        public ParticipantIdentity participantIdentity;
        public ParticipantPointBalance pointBalance;
        public IndividualInformation contactInformation;
        public ParticipantConfigurations participantConfigurations;
    }

    public class ParticipantIdentity
    {
        public string accountIdentifier;
        public string accountPassword;
        public Collection<AccountParm> accountParms;
    }

    public class AccountParm
    {
        public string parmName;
        public string parmValue;
    }

    public class ParticipantPointBalance
    {
        public string pointBalance;
    }

    public class IndividualInformation
    {
        public ParticipantDemographics contactInformation;
    }

    public class ParticipantDemographics
    {
        public ContactName contactName;
        public string emailAddress;
        public Collection<ContactNumber> contactNumbers;
        public Collection<Address> addresses;
    }

    public class ContactName
    {
        public string firstName;
        public string lastName;
    }

    public enum PhoneType { M, W }

    public class ContactNumber
    {
        public string phoneNumber;
        public PhoneType phoneType;
    }

    public class Address
    {
        public string addressLine1;
        public string addressLine2;
        public string addressLine3;
        public string city;
        public string stateProvince;
        public string postalCode;
        public string countryCode;
    }

    public class ParticipantConfigurations
    {
        public Collection<NameValueParameter> participantMiscConfigurations;
    }
}

namespace Maritz.MMS.Entities.PointsBank
{
    public class AccountInfoSearchResult
    {
        public ServiceStatus status;
        public Maritz.MMS.Entities.Participant.Participant participant;
    }

    public class RedeemPointsSearchResult
    {
        public ServiceStatus status;
        public RedemptionDetails redemptionDetails;
        public TransactionInformation transactionInformation;
    }

    public class ReturnPointsSearchResult
    {
        public ServiceStatus status;
        public ReturnDetails returnDetails;
        public TransactionInformation transactionInformation;
    }

    public class CancelPointsSearchResult
    {
        public ServiceStatus status;
        public CancelDetails cancelDetails;
        public TransactionInformation transactionInformation;
    }

    public class DemographicsSearchResult { public ServiceStatus status; }
    public class IssuePointsSearchResult { public ServiceStatus status; }
    public class PointBalanceSearchResult { public ServiceStatus status; }
    public class ReversePointsSearchResult { public ServiceStatus status; }
    public class TransactionSearchResult { public ServiceStatus status; }
    public class HoldPointsSearchResult { public ServiceStatus status; }
    public class ServiceStausSearchResult { public ServiceStatus status; }

    public class RedeemPointsSearchOptions
    {
        public ParticipantIdentity participantIdentity;
        public RedemptionDetails redemptionDetails;
    }

    public class ReturnPointsSearchOptions
    {
        public ParticipantIdentity participantIdentity;
        public ReturnDetails returnDetails;
    }

    public class CancelPointsSearchOptions
    {
        public ParticipantIdentity participantIdentity;
        public CancelDetails cancelDetails;
    }

    public class IssuePointsSearchOptions { }
    public class ReversePointsSearchOptions { }
    public class TransactionSearchOptions { }
    public class HoldPointsSearchOptions { }
    public class ServiceStatusCheckSearchOptions { }

    public class RedemptionDetails
    {
        public RedemptionInformation redemptionInformation;
    }

    public class RedemptionInformation
    {
        public decimal pointAmount;
    }

    public class ReturnDetails
    {
        public ReturnInformation returnInformation;
    }

    public class ReturnInformation
    {
        public decimal pointAmount;
        public string originalTransactionReferenceCode;
        public string originalTransactionId;
    }

    public class CancelDetails
    {
        public CancelInformation cancelInformation;
    }

    public class CancelInformation
    {
        public decimal pointAmount;
        public string originalTransactionReferenceCode;
        public string originalTransactionId;
    }

    public class TransactionInformation
    {
        public string providerTransactionId;
        public string transactionReferenceCode;
    }
}
