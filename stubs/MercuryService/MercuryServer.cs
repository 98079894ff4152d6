// Replacement of the Garberex "Mercury" web service (SOAP 1.1, namespace
// http://www.guestrewards.example/webservices/). It answers the MercuryRequest operation, and only
// that, at the address that the client endpoint of the configuration names (src/App.config). Members
// and reward codes come from MercuryData.xml; balances and issued certificates live while it runs.
// The request XML in astrXML names its operation in REQUEST_TYPE: ACCOUNT_INFO, REDEEM or REFUND.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Configuration;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace MercuryService
{
    public class MercuryServer
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Ws = "http://www.guestrewards.example/webservices/";

        private class Redemption
        {
            public string Account;
            public int TransactionCode;
            public int PointsLeft;
        }

        private readonly string address;
        private readonly List<XElement> members;
        private readonly HashSet<string> rewardCodes;
        private readonly Dictionary<long, Redemption> certificates = new Dictionary<long, Redemption>();
        private long nextCertificate = 7000000001;
        private int nextTransactionCode = 500001;
        private HttpListener listener;

        public MercuryServer(string address, string dataFile)
        {
            this.address = address;
            XElement data = XElement.Load(dataFile);
            members = data.Element("MEMBERS").Elements("MEMBER").ToList();
            rewardCodes = new HashSet<string>(data.Element("REWARD_CODES").Elements("CODE").Select(c => c.Value));
        }

        /// <summary>The address of the Garberex.MercuryWebServiceSoap client endpoint in this program's configuration.</summary>
        public static string ConfiguredAddress()
        {
            ClientSection client = (ClientSection)System.Configuration.ConfigurationManager.GetSection("system.serviceModel/client");
            return client.Endpoints.Cast<ChannelEndpointElement>().First(e => e.Contract == "Garberex.MercuryWebServiceSoap").Address.ToString();
        }

        public static void Main(string[] args)
        {
            MercuryServer server = new MercuryServer(ConfiguredAddress(), Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MercuryData.xml"));
            server.Start();
            Console.WriteLine("Garberex Mercury replacement listening at {0} (Ctrl+C stops it)", server.address);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(new Uri(address).GetLeftPart(UriPartial.Authority) + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start(listener);
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve(object state)
        {
            HttpListener serving = (HttpListener)state;
            while (serving.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = serving.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            XElement body;
            try
            {
                string action = (context.Request.Headers["SOAPAction"] ?? "").Trim('"');
                if (action != Ws.NamespaceName + "MercuryRequest")
                {
                    throw new InvalidOperationException("Only " + Ws.NamespaceName + "MercuryRequest is answered, not '" + action + "'");
                }
                XDocument envelope = XDocument.Load(context.Request.InputStream);
                XElement request = XElement.Parse(envelope.Descendants(Ws + "astrXML").First().Value);
                body = new XElement(Ws + "MercuryRequestResponse",
                    new XElement(Ws + "MercuryRequestResult", "true"),
                    new XElement(Ws + "astrXML", Process(request).ToString()),
                    new XElement(Ws + "astrError", ""));
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                body = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", ex.Message));
            }
            XDocument reply = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", body)));
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private XElement Process(XElement request)
        {
            string number = (string)request.Element("ACCOUNT").Element("NUMBER");
            XElement member = members.FirstOrDefault(m => (string)m.Element("ACCOUNT").Element("NUMBER") == number);
            if (member == null)
            {
                return Error(false, "SM001", "Participant not found for this client");
            }
            if ((string)member.Element("ACCOUNT").Element("PIN") != (string)request.Element("ACCOUNT").Element("PIN"))
            {
                return Error(false, "SM002", "PIN is not matching");
            }
            XElement transaction = request.Element("TRANSACTION");
            switch ((string)request.Element("REQUEST_TYPE"))
            {
                case "ACCOUNT_INFO":
                    return new XElement("HHONORSHCOM",
                        member.Elements().Select(e => e.Name == "POINT_BALANCE" ? new XElement(e.Name, Balance(member).ToString("N0", CultureInfo.InvariantCulture)) : e),
                        new XElement("TRANSACTION_STATUS", "SUCCESS"));
                case "REDEEM":
                    return Redeem(member, number, transaction);
                case "REFUND":
                    return Refund(member, number, transaction);
                default:
                    return Error(false, "SM09", "Unknown REQUEST_TYPE");
            }
        }

        private XElement Redeem(XElement member, string number, XElement transaction)
        {
            int points = (int)transaction.Element("REWARD_POINTS");
            if (!rewardCodes.Contains((string)transaction.Element("REWARD_CODE")))
            {
                return Error(true, "SM008", "Cant find REWARD_CODE " + (string)transaction.Element("REWARD_CODE"));
            }
            if (points > Balance(member))
            {
                return Error(true, "SM003", "Not enough points");
            }
            member.SetElementValue("POINT_BALANCE", Balance(member) - points);
            long certificate = nextCertificate++;
            Redemption redemption = new Redemption { Account = number, TransactionCode = nextTransactionCode++, PointsLeft = points };
            certificates.Add(certificate, redemption);
            return Reply(points, certificate, redemption.TransactionCode);
        }

        private XElement Refund(XElement member, string number, XElement transaction)
        {
            int points = (int)transaction.Element("REWARD_POINTS");
            long certificate = (long)transaction.Element("CERTIFICATE_NUMBER");
            Redemption redemption;
            if (!certificates.TryGetValue(certificate, out redemption) || redemption.Account != number)
            {
                return Error(true, "SM010", "CERTIFICATE_NUMBER " + certificate + " was not issued to this account");
            }
            if (redemption.TransactionCode != (int)transaction.Element("TRANSACTION_CODE"))
            {
                return Error(true, "SM011", "TRANSACTION_CODE does not match the original REDEEM request");
            }
            if (points > redemption.PointsLeft)
            {
                return Error(true, "SM010", "CERTIFICATE_NUMBER " + certificate + " has " + redemption.PointsLeft + " points left to refund");
            }
            redemption.PointsLeft -= points;
            member.SetElementValue("POINT_BALANCE", Balance(member) + points);
            return Reply(points, certificate, redemption.TransactionCode);
        }

        private static int Balance(XElement member)
        {
            return (int)member.Element("POINT_BALANCE");
        }

        private static XElement Reply(int points, long certificate, int transactionCode)
        {
            return new XElement("HHONORSHCOM",
                new XElement("TRANSACTION_STATUS", "SUCCESS"),
                new XElement("TRANSACTION",
                    new XElement("REWARD_POINTS", points),
                    new XElement("CERTIFICATE_NUMBER", certificate),
                    new XElement("TRANSACTION_CODE", transactionCode)));
        }

        /// <summary>An error about the account comes at the top; one about the transaction asked for, inside TRANSACTION.</summary>
        private static XElement Error(bool inTransaction, string reasonCode, string reasonDescription)
        {
            XElement[] reason = { new XElement("REASON_CODE", reasonCode), new XElement("REASON_DESCRIPTION", reasonDescription) };
            return new XElement("HHONORSHCOM", new XElement("TRANSACTION_STATUS", "ERROR"), inTransaction ? new XElement("TRANSACTION", reason) : (object)reason);
        }
    }
}
