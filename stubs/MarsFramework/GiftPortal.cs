// Stand-in for the MARS gift portal participant service (MARS-GetGiftEligibilityInfo). It answers
// IsEligibleForGift for an account from its own data file, GiftEligibility.csv.
using System;
using System.Collections.ObjectModel;
using System.IO;
using Maritz.Loyalty.GatewayProviders;
using Maritz.MMS.Entities.Common;
using MarsFramework.Entities;
using MMS.Entities.Common;

namespace MMS.Entities.Common
{
    public class ParticipantSetup
    {
        public Collection<object> participantSetupCustomParameters;
    }
}

namespace Maritz.Loyalty.GatewayProviders
{
    public class ParticipantConfigurationSearchResult
    {
        public ParticipantSetup participantSetup;
    }
}

namespace MMS.Loyalty.GatewayProviders.MARS
{
    public class GiftPortalParticipantService
    {
        /// <summary>MethodData is the account identifier. An account not in the data file gets no custom parameters.</summary>
        public ParticipantConfigurationSearchResult ParticipantConfiguration(ImplementationDataObject data)
        {
            ParticipantConfigurationSearchResult result = new ParticipantConfigurationSearchResult();
            result.participantSetup = new ParticipantSetup { participantSetupCustomParameters = new Collection<object>() };
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GiftEligibility.csv");
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split(',');
                if (!line.StartsWith("#") && fields.Length == 2 && fields[0].Trim() == (string)data.MethodData)
                {
                    result.participantSetup.participantSetupCustomParameters.Add(new NameValueParameter { parameterName = "IsEligibleForGift", parameterValue = fields[1].Trim() });
                }
            }
            return result;
        }
    }
}
