// Stand-in for the MARS gateway framework (MarsFramework.dll): the host that loads points-bank
// providers through IPointsBankImpl, hands them an ImplementationDataObject per call, and gives
// them its logging, event and XML helpers. Only the members that the provider calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.Performance.Interfaces;
using Maritz.MMS.Entities.PointsBank;
using Maritz.MMS.Entities.Participant;

namespace MarsFramework
{
    /// <summary>The client setup attributes that the host hands to a provider, looked up by code.</summary>
    public class ApplicationData
    {
        private readonly Dictionary<string, string> attributes;

        public ApplicationData(Dictionary<string, string> attributes)
        {
            this.attributes = attributes;
        }

        public string GetAttributeValueByCd(string code)
        {
            string value;
            return attributes != null && attributes.TryGetValue(code, out value) ? value : null;
        }
    }
}

namespace MarsFramework.Entities
{
    /// <summary>What the host passes to each provider operation.</summary>
    public class ImplementationDataObject
    {
        public object MethodData;
        public ApplicationData appData;
        public IEvent iEvent;
    }
}

namespace MarsFramework.Interfaces
{
    using MarsFramework.Entities;

    /// <summary>The points-bank provider contract that the host calls.</summary>
    public interface IPointsBankImpl
    {
        AccountInfoSearchResult AccountInfo(ImplementationDataObject data);
        CancelPointsSearchResult CancelPoints(ImplementationDataObject data);
        DemographicsSearchResult Demographics(ImplementationDataObject data);
        IssuePointsSearchResult IssuePoints(ImplementationDataObject data);
        PointBalanceSearchResult PointBalance(ImplementationDataObject data);
        RedeemPointsSearchResult RedeemPoints(ImplementationDataObject data);
        ReturnPointsSearchResult ReturnPoints(ImplementationDataObject data);
        ReversePointsSearchResult ReversePoints(ImplementationDataObject data);
        TransactionSearchResult TransactionHistory(ImplementationDataObject data);
        HoldPointsSearchResult HoldPoints(ImplementationDataObject data);
        ServiceStausSearchResult ServiceStatusCheck(ImplementationDataObject data);
    }
}

namespace MarsFramework.Helpers
{
    /// <summary>Logging and event recording: entries and events are written to standard error.</summary>
    public static class EventServiceHelper
    {
        private static readonly Dictionary<string, int> serviceIds = new Dictionary<string, int>();

        public static void MakeLogEntry(string message, IEvent evt, string appName, object data, Severity severity)
        {
            WriteEntry(message, evt, appName, data as string ?? (data == null ? "" : GetRequestXml(data)), severity);
        }

        public static void MakeLogEntry(string message, IEvent evt, Exception ex, string appName, Severity severity)
        {
            WriteEntry(message, evt, appName, ex, severity);
        }

        public static void CreateEvent(MMSEvent evt)
        {
            Console.Error.WriteLine("[Event] {0} service {1} {2}: transaction {3}, client {4}, parent {5}, {6:s} - {7:s}",
                evt.EventID, evt.ServiceID, evt.Mode, evt.TransactionID, evt.ClientName, EventId(evt.ParentEvent), evt.StartDateTime, evt.EndDateTime);
        }

        public static int GetServiceIdFromServiceCode(string serviceCode)
        {
            lock (serviceIds)
            {
                int id;
                if (!serviceIds.TryGetValue(serviceCode, out id))
                {
                    id = serviceIds.Count + 1;
                    serviceIds.Add(serviceCode, id);
                }
                return id;
            }
        }

        public static string GetRequestXml(object request)
        {
            XmlSerializerNamespaces noNamespaces = new XmlSerializerNamespaces();
            noNamespaces.Add("", "");
            using (StringWriter text = new StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
                {
                    new XmlSerializer(request.GetType()).Serialize(writer, request, noNamespaces);
                }
                return text.ToString();
            }
        }

        private static void WriteEntry(string message, IEvent evt, string appName, object detail, Severity severity)
        {
            Console.Error.WriteLine("[{0}] {1} {2} (event {3}): {4}{5}{6}", severity, DateTime.Now.ToString("s"), appName, EventId(evt), message, Environment.NewLine, detail);
        }

        private static string EventId(IEvent evt)
        {
            return evt == null ? "none" : evt.EventID.ToString();
        }
    }

    public static class XmlHelper
    {
        /// <summary>Reads the XML into a new object of the type of the one given.</summary>
        public static object XmlToObject(object target, string xml)
        {
            using (StringReader reader = new StringReader(xml))
            {
                return new XmlSerializer(target.GetType()).Deserialize(reader);
            }
        }
    }
}

namespace MarsFramework.Statuses
{
    /// <summary>The host's statuses, each "code|description|message"; the description may hold {placeholders}.</summary>
    public static class ErrorFields
    {
        public const string SUCCESS = "200|The request was processed successfully|Success";
        public const string FAILOVER_SUCCESS = "203|The request was processed with missing input|Failover success";
        public const string INVALID_DATA_TYPE = "400|{RequiredFieldName} does not have the required data type|Invalid data type";
        public const string PAYMENT_POINTS_ERROR = "402|The account does not have enough points|Payment points error";
        public const string PARTICIPANT_ERROR = "404|The participant was not found or the credentials do not match|Participant error";
        public const string INVALID_TRANSACTIONID = "409|The transaction does not match the original redemption|Invalid transaction id";
        public const string INVALID_EMAIL = "422|The participant's e-mail address is not usable|Invalid e-mail";
        public const string PROCESS_FAILURE = "500|{ExternalServiceCallName} failed with error {ErrorCode}: {ErrorDescription}|Process failure";
        public const string NOT_IMPLEMENTED = "501|The operation is not implemented by this provider|Not implemented";
        public const string SUBSYTEM_EXCEPTION = "503|The points bank could not be reached or failed|Subsystem exception";
        public const string TIMEOUT = "504|The points bank did not answer in time|Timeout";
        public const string UNKNOWN_ERROR = "520|The points bank answered with an unknown error|Unknown error";
    }
}
