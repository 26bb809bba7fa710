using System;
using quateza.Sdk.Licensing.ChallengeResponse;
using quateza.Sdk.Licensing.ProductLicense;

namespace Examples
{
    // quateza.Sdk.Licensing: `Licensing [response]` prints the challenge of this machine for product 1
    // and checks the response against it (a response needs the licensor's key, so any other is
    // refused), and shows a product licence bound to this machine.
    public static class Licensing
    {
        public static int Run(string[] args)
        {
            string challenge = ChallengeResponseLicense.CreateChallenge(1);
            Console.WriteLine("challenge: " + challenge);
            try
            {
                DateTime expiration = ChallengeResponseLicense.Check(challenge, args.Length > 0 ? args[0] : "unlimited:00", 1);
                Console.WriteLine("licensed until " + (ChallengeResponseLicense.ExpirationDateIsTimeUnlimited(expiration) ? "unlimited" : expiration.ToString("yyyy-MM-dd")));
            }
            catch (ApplicationException e)
            {
                Console.WriteLine("refused: " + e.Message);
            }
            var license = new License { Expiration = "2000-01-01" };
            license.CreateChallenge(ChallengeResponseLicense.GetMachineName());
            Console.WriteLine("product licence challenge " + license.Challenge + ", expired: " + license.IsExpired());
            return 0;
        }
    }
}
