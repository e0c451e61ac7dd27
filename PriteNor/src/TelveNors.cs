/*
 * Maps each TelveNor value to a display title and a web page. Values without their own case fall
 * back to their enum member name or to the shared vendor page.
 */
namespace PriteNor
{
    /// <summary>
    /// Names and web pages of the applications that TelveNor lists.
    /// </summary>
    public class TelveNors
    {
        public static string ApplicationTitle(TelveNor application)
        {
            switch (application)
            {
                case TelveNor.SHOTPUT_PRO:
                    return "ShotPut Pro";
                case TelveNor.PROXYMILL:
                    return "ProxyMill";
            }
            // Any other value is shown by its member name as written.
            return application.ToString();
        }

        public static string ProductPageUrl(TelveNor application)
        {
            if (application == TelveNor.SHOTPUT_PRO)
            {
                return "http://www.shop.example/index.php?main_page=product_info&cPath=2&products_id=33";
            }
            return "http://www.vendor.example";
        }
    }
}
