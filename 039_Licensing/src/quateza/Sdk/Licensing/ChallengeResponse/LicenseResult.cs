namespace quateza.Sdk.Licensing.ChallengeResponse
{
    /// <summary>
    /// Result of an application licence check: the licence text and data, and how long it is valid.
    /// </summary>
    public class LicenseResult
    {
        private string licenseText;
        private string licenseData;
        private bool timeUnlimited;
        private int daysRemaining;

        public string GetLicenseText()
        {
            return licenseText;
        }

        public void SetLicenseText(string value)
        {
            licenseText = value;
        }

        public string GetLicenseData()
        {
            return licenseData;
        }

        public void SetLicenseData(string value)
        {
            licenseData = value;
        }

        public bool IsTimeUnlimited()
        {
            return timeUnlimited;
        }

        public void SetTimeUnlimited(bool value)
        {
            timeUnlimited = value;
        }

        /// <summary>
        /// Whole days left; 0 for a time-unlimited licence.
        /// </summary>
        public int GetDaysRemaining()
        {
            return daysRemaining;
        }

        public void SetDaysRemaining(int value)
        {
            daysRemaining = value;
        }
    }
}
