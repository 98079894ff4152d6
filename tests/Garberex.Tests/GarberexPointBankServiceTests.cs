/*
 * Drives the Garberex points-bank provider through IPointsBankImpl, as the host would, against an
 * in-process MercuryServer, and checks the statuses, mapped fields and balance changes it reports.
 * Each test builds its request with Data, which wraps the options with fixed client attributes and
 * a new event, and checks statuses with AssertStatus. xUnit makes a new instance of the class for
 * each test, so each test gets a freshly loaded server: balances start from MercuryData.xml and
 * certificate numbers restart at 7000000001. Some tests stop the server, either to show that a
 * call never reaches it or to simulate an outage, and start it again at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garberex;
using Maritz.MMS.Entities.Core;
using Maritz.MMS.Entities.Participant;
using Maritz.MMS.Entities.Performance;
using Maritz.MMS.Entities.PointsBank;
using MarsFramework;
using MarsFramework.Entities;
using MarsFramework.Interfaces;
using MarsFramework.Statuses;
using MercuryService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Garberex.Tests
{
    /// <summary>
    /// Calls the provider through IPointsBankImpl as the MARS host does, against a fresh Garberex
    /// Mercury replacement started on the address that src/App.config names.
    /// </summary>
    public class GarberexPointBankServiceTests : IDisposable
    {
        /// <summary>
        /// These are the account and PIN that the successful calls use. The AccountInfo test
        /// expects this account to start at 25000 points, and the balance checks in the other tests
        /// count from that.
        /// </summary>
        private const string Consumer = "100000001", ConsumerPin = "1234";
        private readonly MercuryServer mercury;
        private readonly IPointsBankImpl provider = new GarberexPointBankService();

        /// <summary>
        /// xUnit runs this before each test and Dispose after it, so each test loads the data file
        /// again and starts with no certificates. Every instance listens on the same configured
        /// address, which is why the assembly-level CollectionBehavior attribute turns off parallel
        /// tests.
        /// </summary>
        public GarberexPointBankServiceTests()
        {
            mercury = new MercuryServer(MercuryServer.ConfiguredAddress(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MercuryData.xml"));
            mercury.Start();
        }

        public void Dispose()
        {
            // Closing the listener frees the address for the next test's server.
            mercury.Stop();
        }

        [Fact]
        public void AccountInfo_MapsTheMembersData()
        {
            AccountInfoSearchResult result = provider.AccountInfo(Data(Identity(Consumer, ConsumerPin)));

            AssertStatus(ErrorFields.SUCCESS, result.status);
            Participant participant = result.participant;
            // The server sends the balance with N0 grouping (25,000), and the test expects the
            // provider to hand on the plain digits 25000.
            Assert.Equal("25000", participant.pointBalance.pointBalance);
            ParticipantDemographics contact = participant.contactInformation.contactInformation;
            Assert.Equal("Ada Byron", contact.contactName.firstName + " " + contact.contactName.lastName);
            Assert.Equal("ada.byron@example.com", contact.emailAddress);
            Assert.Equal(new[] { "M 3145550101", "W 3145550102" }, contact.contactNumbers.Select(n => n.phoneType + " " + n.phoneNumber));
            Address address = contact.addresses.Single();
            // string.Join writes null as an empty string, so the empty third part passes whether
            // addressLine3 is null or empty.
            Assert.Equal("12 Analytical Way|Suite 3||Fenton|MO|63026|US",
                string.Join("|", address.addressLine1, address.addressLine2, address.addressLine3, address.city, address.stateProvince, address.postalCode, address.countryCode));
            // Assert.Equal compares these sequences item by item, so the order of the entries
            // matters.
            Assert.Equal(new[] { "HHONROS_PROGRAM_STATUS=A", "TIER=G", "IsEligibleForGift=true" },
                participant.participantConfigurations.participantMiscConfigurations.Select(p => p.parameterName + "=" + p.parameterValue));
            // The expected G is the same as the TIER entry above.
            Assert.Equal("G", Parm(participant, "ProductSubSegment"));
        }

        [Fact]
        public void RedeemPoints_IssuesCertificateAndTransactionCode_AndLowersBalance()
        {
            RedeemPointsSearchResult result = Redeem(Consumer, ConsumerPin, 500);

            AssertStatus(ErrorFields.SUCCESS, result.status);
            Assert.Equal(500, result.redemptionDetails.redemptionInformation.pointAmount);
            // The first certificate a fresh server issues is 7000000001, which is above
            // int.MaxValue, so it is parsed as a long. The transaction code starts at 500001 and
            // fits in an int.
            Assert.True(long.Parse(result.transactionInformation.providerTransactionId) > 0);
            Assert.True(int.Parse(result.transactionInformation.transactionReferenceCode) > 0);
            // 25000 - 500 = 24500. The server keeps the lowered balance in memory for the rest of
            // the test.
            Assert.Equal("24500", Balance(Consumer, ConsumerPin));
        }

        [Fact]
        public void ReturnPoints_GivesThePointsOfARedemptionBack()
        {
            TransactionInformation redeemed = Redeem(Consumer, ConsumerPin, 500).transactionInformation;

            // The certificate goes back as originalTransactionId and the transaction code as
            // originalTransactionReferenceCode. The server refunds only when both match the
            // redemption and the amount is no more than the 500 points still unrefunded.
            ReturnPointsSearchResult result = provider.ReturnPoints(Data(new ReturnPointsSearchOptions
            {
                participantIdentity = Identity(Consumer, ConsumerPin),
                returnDetails = new ReturnDetails { returnInformation = new ReturnInformation { pointAmount = 500, originalTransactionId = redeemed.providerTransactionId, originalTransactionReferenceCode = redeemed.transactionReferenceCode } }
            }));

            AssertStatus(ErrorFields.SUCCESS, result.status);
            Assert.Equal(500, result.returnDetails.returnInformation.pointAmount);
            // The server echoes the certificate of the original redemption rather than issuing a
            // new one.
            Assert.Equal(redeemed.providerTransactionId, result.transactionInformation.providerTransactionId);
            Assert.Equal("25000", Balance(Consumer, ConsumerPin));
        }

        [Fact]
        public void CancelPoints_GivesThePointsOfARedemptionBack()
        {
            TransactionInformation redeemed = Redeem(Consumer, ConsumerPin, 500).transactionInformation;

            CancelPointsSearchResult result = Cancel(Consumer, ConsumerPin, 500, redeemed.providerTransactionId, redeemed.transactionReferenceCode);

            AssertStatus(ErrorFields.SUCCESS, result.status);
            Assert.Equal(500, result.cancelDetails.cancelInformation.pointAmount);
            Assert.Equal(redeemed.transactionReferenceCode, result.transactionInformation.transactionReferenceCode);
            Assert.Equal("25000", Balance(Consumer, ConsumerPin));
        }

        [Fact]
        public void TheSevenOtherOperations_AnswerNotImplemented()
        {
            // Demographics and PointBalance get an identity and the rest get empty options. The
            // test expects 501 whatever the input.
            ServiceStatus[] statuses =
            {
                provider.Demographics(Data(Identity(Consumer, ConsumerPin))).status,
                provider.IssuePoints(Data(new IssuePointsSearchOptions())).status,
                provider.PointBalance(Data(Identity(Consumer, ConsumerPin))).status,
                provider.ReversePoints(Data(new ReversePointsSearchOptions())).status,
                provider.TransactionHistory(Data(new TransactionSearchOptions())).status,
                provider.HoldPoints(Data(new HoldPointsSearchOptions())).status,
                provider.ServiceStatusCheck(Data(new ServiceStatusCheckSearchOptions())).status,
            };

            Assert.All(statuses, status => AssertStatus(ErrorFields.NOT_IMPLEMENTED, status));
        }

        [Theory]
        [InlineData("100000002", "2345", "Team-Member")]
        [InlineData("100000003", "3456", "Diamond")]
        [InlineData(Consumer, ConsumerPin, "Consumer")]
        public void AccountInfo_ProductSegmentFollowsProductsAndTier(string account, string pin, string segment)
        {
            // Each row pairs an account and PIN with the ProductSegment account parm expected for
            // it.
            Assert.Equal(segment, Parm(provider.AccountInfo(Data(Identity(account, pin))).participant, "ProductSegment"));
        }

        [Fact]
        public void GarberexReasonCodes_MapToStatuses()
        {
            // For an unknown account the server answers reason SM001 at the top level. The test
            // expects 404, with the server's reason description as DisplayMessage.
            ServiceStatus unknownAccount = provider.AccountInfo(Data(Identity("999999999", "1234"))).status;
            AssertStatus(ErrorFields.PARTICIPANT_ERROR, unknownAccount);
            Assert.Equal("Participant not found for this client", unknownAccount.DisplayMessage);

            // A wrong PIN gives SM002 from the server, and the test expects the same 404 status.
            ServiceStatus wrongPin = provider.AccountInfo(Data(Identity(Consumer, "4321"))).status;
            AssertStatus(ErrorFields.PARTICIPANT_ERROR, wrongPin);
            Assert.Equal("PIN is not matching", wrongPin.DisplayMessage);

            // Account 100000002 holds 800 points, so 801 fails the server's balance check (SM003)
            // and the balance stays at 800.
            AssertStatus(ErrorFields.PAYMENT_POINTS_ERROR, Redeem("100000002", "2345", 801).status);
            Assert.Equal("800", Balance("100000002", "2345"));

            // The reward code travels in the appData attribute RewardCode, not in the options. The
            // server rejects NO-SUCH-REWARD with SM008 before it checks the balance.
            RedeemPointsSearchOptions redeem = new RedeemPointsSearchOptions { participantIdentity = Identity(Consumer, ConsumerPin), redemptionDetails = new RedemptionDetails { redemptionInformation = new RedemptionInformation { pointAmount = 10 } } };
            ServiceStatus unknownRewardCode = provider.RedeemPoints(Data(redeem, "NO-SUCH-REWARD")).status;
            AssertStatus(ErrorFields.PROCESS_FAILURE, unknownRewardCode);
            Assert.Contains("NO-SUCH-REWARD", unknownRewardCode.DisplayMessage);

            // Failed redemptions use up no numbers, so this first successful one gets certificate
            // 7000000001 and transaction code 500001. otherCode is then 500002, which the server
            // refuses with SM011.
            TransactionInformation redeemed = Redeem(Consumer, ConsumerPin, 10).transactionInformation;
            string otherCode = (int.Parse(redeemed.transactionReferenceCode) + 1).ToString();
            AssertStatus(ErrorFields.INVALID_TRANSACTIONID, Cancel(Consumer, ConsumerPin, 10, redeemed.providerTransactionId, otherCode).status);
            // 25000 - 10 = 24990: only the successful 10-point redemption counted, and the refused
            // cancel gave nothing back.
            Assert.Equal("24990", Balance(Consumer, ConsumerPin));
        }

        [Fact]
        public void APinThatIsNotANumber_GivesInvalidDataType_WithoutCallingTheService()
        {
            // With the server stopped, any call that reached it would give 503, so a 400 shows the
            // PIN was rejected before any request was sent.
            mercury.Stop();

            // The return carries no returnDetails at all, so the PIN check is expected to come
            // before the details are read.
            ServiceStatus[] statuses =
            {
                Redeem(Consumer, "12a4", 10).status,
                provider.ReturnPoints(Data(new ReturnPointsSearchOptions { participantIdentity = Identity(Consumer, "12a4") })).status,
                Cancel(Consumer, "12a4", 10, "7000000001", "1").status,
            };

            Assert.All(statuses, status =>
            {
                AssertStatus(ErrorFields.INVALID_DATA_TYPE, status);
                // The single detail line is expected to begin with the name of the bad field.
                Assert.StartsWith("accountPassword", status.DetailedMessage.Single());
            });
            // Start makes a new listener on the same server object, so balances and certificates
            // carry on, and Dispose stops it afterwards.
            mercury.Start();
        }

        [Fact]
        public void TheServiceUnreachable_GivesSubsystemException()
        {
            // Once the listener is closed, connections to the configured address fail. Each
            // operation is expected to report 503 rather than throw.
            mercury.Stop();

            ServiceStatus[] statuses =
            {
                provider.AccountInfo(Data(Identity(Consumer, ConsumerPin))).status,
                Redeem(Consumer, ConsumerPin, 10).status,
                Cancel(Consumer, ConsumerPin, 10, "7000000001", "1").status,
            };

            Assert.All(statuses, status => AssertStatus(ErrorFields.SUBSYTEM_EXCEPTION, status));
            mercury.Start();
        }

        [Fact]
        public void MissingMethodData_GivesProcessFailureNamingGarberex()
        {
            // Data(null) leaves MethodData null, so there is no identity to read.
            ServiceStatus status = provider.AccountInfo(Data(null)).status;

            AssertStatus(ErrorFields.PROCESS_FAILURE, status);
            Assert.StartsWith("Garberex ", status.DetailedMessage.Single());
        }

        /// <summary>
        /// Builds the data that the host passes: the options as MethodData, client attributes read
        /// through GetAttributeValueByCd, and a new event on each call. RewardCode defaults to
        /// MARSGIFT, which must be in the server's REWARD_CODES for a redemption to succeed.
        /// </summary>
        private static ImplementationDataObject Data(object methodData, string rewardCode = "MARSGIFT")
        {
            return new ImplementationDataObject
            {
                MethodData = methodData,
                appData = new ApplicationData(new Dictionary<string, string> { { "ClientIdentifier", "MARS" }, { "ProgramId", "HHGIFT" }, { "RewardCode", rewardCode } }),
                iEvent = new MMSEvent { EventID = Guid.NewGuid(), TransactionID = Guid.NewGuid().ToString(), ClientName = "Tests", Mode = Mode.Start }
            };
        }

        private static ParticipantIdentity Identity(string account, string pin)
        {
            return new ParticipantIdentity { accountIdentifier = account, accountPassword = pin };
        }

        private RedeemPointsSearchResult Redeem(string account, string pin, int points)
        {
            return provider.RedeemPoints(Data(new RedeemPointsSearchOptions
            {
                participantIdentity = Identity(account, pin),
                redemptionDetails = new RedemptionDetails { redemptionInformation = new RedemptionInformation { pointAmount = points } }
            }));
        }

        /// <summary>
        /// certificate and transactionCode are the providerTransactionId and
        /// transactionReferenceCode of the redemption result, placed in the same fields as the
        /// ReturnPoints test uses.
        /// </summary>
        private CancelPointsSearchResult Cancel(string account, string pin, int points, string certificate, string transactionCode)
        {
            return provider.CancelPoints(Data(new CancelPointsSearchOptions
            {
                participantIdentity = Identity(account, pin),
                cancelDetails = new CancelDetails { cancelInformation = new CancelInformation { pointAmount = points, originalTransactionId = certificate, originalTransactionReferenceCode = transactionCode } }
            }));
        }

        private string Balance(string account, string pin)
        {
            // Reads the balance through AccountInfo, so it reflects the server's state after the
            // earlier calls in the same test.
            return provider.AccountInfo(Data(Identity(account, pin))).participant.pointBalance.pointBalance;
        }

        private static string Parm(Participant participant, string name)
        {
            // Single throws when the parm is missing or repeated, which fails the test either way.
            return participant.participantIdentity.accountParms.Single(p => p.parmName == name).parmValue;
        }

        private static void AssertStatus(string expected, ServiceStatus status)
        {
            // Compares only the code and the last part of an entry and skips the description in
            // the middle. For example, PROCESS_FAILURE must come back as 500 Process failure.
            Assert.Equal(expected.Split('|')[0] + " " + expected.Split('|')[2], status.StatusCode + " " + status.StatusMessage);
        }
    }
}
