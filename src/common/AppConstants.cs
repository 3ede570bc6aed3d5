/*
 * Holds configuration key names for the URLs the updater reads. The strings are lookup keys, not
 * addresses.
 */
namespace appupdater.common
{
    static class AppConstants
    {
        public static readonly string URL_MASTER_RECORD = "url.master.record";
        public static readonly string URL_CHECK_INTERNET_IS_CONNECTED = "url.check.internet.is.connected";
        public static readonly string URL_FOOTER = "url.footer";
        public static readonly string URL_PUBLIC_KEY = "url.public.key";
    }
}
