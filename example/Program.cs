// The start: a short console program that does the MARS host's part for one call. It creates the
// provider as the host does, fills the client setup and the parent event, builds the operation's
// input from the arguments, calls the operation and prints the status and the result's data.
using System;
using System.Collections.Generic;
using System.Reflection;
using Garberex;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework;
using MarsFramework.Entities;
using MarsFramework.Helpers;
using MarsFramework.Interfaces;

namespace Garberex.Example
{
    public static class Program
    {
        /// <summary>
        /// Printed to standard error whenever the operation name is unknown, a required argument is
        /// missing or the points value isn't a number; the process then exits with 2.
        /// </summary>
        private const string Usage = @"Usage: Example.exe <operation> [arguments]
  accountinfo <account> <pin>
  redeem <account> <pin> <points>
  return <account> <pin> <points> <certificate> <transactionCode>
  cancel <account> <pin> <points> <certificate> <transactionCode>
  demographics | pointbalance [<account> <pin>]
  issuepoints | reversepoints | transactionhistory | holdpoints | servicestatuscheck";

        /// <summary>
        /// Exits with 2 for usage errors and with 0 once the result is printed. Any exception other
        /// than FormatException or IndexOutOfRangeException, including one thrown by the provider,
        /// escapes Main.
        /// </summary>
        public static int Main(string[] args)
        {
            IPointsBankImpl provider = new GarberexPointBankService();
            ImplementationDataObject data = new ImplementationDataObject();
            data.appData = new ApplicationData(new Dictionary<string, string> { { "ClientIdentifier", "MARS" }, { "ProgramId", "HHGIFT" }, { "RewardCode", "MARSGIFT" } });
            // Each run gets new GUIDs for EventID and TransactionID, so no two runs share an
            // event.
            data.iEvent = new MMSEvent { EventID = Guid.NewGuid(), TransactionID = Guid.NewGuid().ToString(), ClientName = "MARS Gift Portal", StartDateTime = DateTime.Now, Mode = Mode.Start };
            // Every switch branch either assigns result or throws, and the catch returns, so
            // result is definitely assigned when Print runs.
            object result;
            try
            {
                // Lower-casing makes operation names case-insensitive; with no arguments the empty
                // string falls to default and prints the usage.
                switch (args.Length > 0 ? args[0].ToLowerInvariant() : "")
                {
                    case "accountinfo": data.MethodData = Identity(args, 3); result = provider.AccountInfo(data); break;
                    case "redeem":
                        // Identity(args, 4) runs first in the initializer, so a missing points
                        // argument fails its count check before args[3] is read. decimal.Parse
                        // uses the current culture and throws FormatException on text such as
                        // "ten".
                        data.MethodData = new RedeemPointsSearchOptions { participantIdentity = Identity(args, 4), redemptionDetails = new RedemptionDetails { redemptionInformation = new RedemptionInformation { pointAmount = decimal.Parse(args[3]) } } };
                        result = provider.RedeemPoints(data);
                        break;
                    case "return":
                        // Arguments map by position: args[4], the certificate, becomes
                        // originalTransactionId, and args[5], the transaction code, becomes
                        // originalTransactionReferenceCode; both are passed as unchecked strings.
                        data.MethodData = new ReturnPointsSearchOptions { participantIdentity = Identity(args, 6), returnDetails = new ReturnDetails { returnInformation = new ReturnInformation { pointAmount = decimal.Parse(args[3]), originalTransactionId = args[4], originalTransactionReferenceCode = args[5] } } };
                        result = provider.ReturnPoints(data);
                        break;
                    case "cancel":
                        data.MethodData = new CancelPointsSearchOptions { participantIdentity = Identity(args, 6), cancelDetails = new CancelDetails { cancelInformation = new CancelInformation { pointAmount = decimal.Parse(args[3]), originalTransactionId = args[4], originalTransactionReferenceCode = args[5] } } };
                        result = provider.CancelPoints(data);
                        break;
                    // A count of 1 never fails here because args[0] exists. "pointbalance 123" has
                    // only two arguments and so also yields a null identity.
                    case "demographics": data.MethodData = Identity(args, 1); result = provider.Demographics(data); break;
                    case "pointbalance": data.MethodData = Identity(args, 1); result = provider.PointBalance(data); break;
                    // These operations take empty search options and ignore any further arguments.
                    case "issuepoints": data.MethodData = new IssuePointsSearchOptions(); result = provider.IssuePoints(data); break;
                    case "reversepoints": data.MethodData = new ReversePointsSearchOptions(); result = provider.ReversePoints(data); break;
                    case "transactionhistory": data.MethodData = new TransactionSearchOptions(); result = provider.TransactionHistory(data); break;
                    case "holdpoints": data.MethodData = new HoldPointsSearchOptions(); result = provider.HoldPoints(data); break;
                    case "servicestatuscheck": data.MethodData = new ServiceStatusCheckSearchOptions(); result = provider.ServiceStatusCheck(data); break;
                    // Throwing FormatException routes unknown names into the same usage path as
                    // bad arguments.
                    default: throw new FormatException();
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException)
            {
                Console.Error.WriteLine(Usage);
                return 2;
            }
            // Print sits outside the try, so its failures are not reported as usage errors.
            Print(result);
            return 0;
        }

        /// <summary>The participant of arguments 1 and 2; the operation needs at least <paramref name="count"/> arguments.</summary>
        private static ParticipantIdentity Identity(string[] args, int count)
        {
            // For example, "redeem 123 456" has three arguments against a count of 4 and throws
            // here.
            if (args.Length < count)
            {
                throw new IndexOutOfRangeException();
            }
            // An identity is built only when both account and pin are present; otherwise null is
            // handed to the operation.
            return args.Length > 2 ? new ParticipantIdentity { accountIdentifier = args[1], accountPassword = args[2] } : null;
        }

        private static void Print(object result)
        {
            // The result's type must have a public field named status that holds a ServiceStatus.
            // Without one, GetField returns null and the next call throws NullReferenceException.
            ServiceStatus status = (ServiceStatus)result.GetType().GetField("status").GetValue(result);
            Console.WriteLine("StatusCode: {0}", status.StatusCode);
            Console.WriteLine("StatusMessage: {0}", status.StatusMessage);
            // DetailedMessage must not be null, since foreach throws on a null collection.
            foreach (string detail in status.DetailedMessage)
            {
                Console.WriteLine("DetailedMessage: {0}", detail);
            }
            Console.WriteLine("DisplayMessage: {0}", status.DisplayMessage);
            // Every other public field with a non-null value is turned into text by GetRequestXml
            // and printed, so absent data prints nothing.
            foreach (FieldInfo field in result.GetType().GetFields())
            {
                object value = field.GetValue(result);
                if (field.Name != "status" && value != null)
                {
                    Console.WriteLine(EventServiceHelper.GetRequestXml(value));
                }
            }
        }
    }
}
