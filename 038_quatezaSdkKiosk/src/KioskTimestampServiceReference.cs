namespace quateza.Sdk.Kiosk
{
    /// <summary>
    /// Address of the timestamp service, with an optional proxy, written like any service reference.
    /// </summary>
    public class KioskTimestampServiceReference : KioskServiceReference
    {
        public KioskTimestampServiceReference()
        {
        }
    }
}
