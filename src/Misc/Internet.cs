/*
 * Checks connectivity with a single ping to the address from the settings. Any failure or
 * exception, including a missing or malformed address, counts as offline and yields false.
 */
using System;
using System.Net.NetworkInformation;

namespace Temperaturdecke.Misc
{
    public static class Internet
    {
        public static bool InternetVerfuegbar()
        {
            try
            {
                PingReply result;
                using (var ping = new Ping())
                {
                    result = ping.Send(Properties.Settings.Default.PingAdresse);
                }
                if (result != null && result.Status == IPStatus.Success)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
