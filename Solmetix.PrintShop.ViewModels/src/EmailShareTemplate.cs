using Solmetix.PrintShop.SKUs;

namespace Solmetix.PrintShop.ViewModels
{
    public static class EmailShareTemplate
    {
        /// <summary>
        /// Each token keeps its brackets, so none is a substring of another; for example,
        /// [PHONE_NUMBER] does not occur inside [CANADIAN_PHONE_NUMBER]. This is why the order of
        /// those two replacements does not matter.
        /// </summary>
        private const string PRODUCT_NAME = @"[PRODUCT_NAME]";
        private const string EMAIL_BODY = @"[EMAIL_BODY]";
        private const string TODAY = @"[TODAY]";
        private const string WEBSITE = @"[WEBSITE]";
        private const string PHONE_NUMBER = @"[PHONE_NUMBER]";
        private const string CANADIAN_PHONE_NUMBER = @"[CANADIAN_PHONE_NUMBER]";
        private const string BUSINESS_HOURS = @"[BUSINESS_HOURS]";
        private const string COPYRIGHT = @"[COPYRIGHT]";
        private const string YEAR = @"[YEAR]";
        private const string BACKGROUND_IMAGE_URL = @"[BACKGROUND_IMAGE_URL]";

        /// <summary>
        /// This is a verbatim string, so its line breaks and indented blank lines are emitted
        /// exactly as written.
        /// </summary>
        private const string PLAIN_TEXT_TEMPLATE = @"=====================================================================
My new project in [PRODUCT_NAME]
=====================================================================

        
[EMAIL_BODY]
        
        
---------------------------------------------------------------------
        
[TODAY]

Purchase at: [WEBSITE]
Call [PHONE_NUMBER] to place an order
Canadian customers call [CANADIAN_PHONE_NUMBER]
[BUSINESS_HOURS]
        
---------------------------------------------------------------------
---------------------------------------------------------------------
Copyright(C) [YEAR] [COPYRIGHT].  All Rights Reserved.
";

        /// <summary>
        /// [WEBSITE] appears twice here, as link target and link text. [BACKGROUND_IMAGE_URL] also
        /// appears twice, in the inline style and the background attribute. Each Replace call fills
        /// every occurrence.
        /// </summary>
        private const string HTML_TEMPLATE = "\r\n<html>\n" +
            "<head>\n" +
            "<title>email_layout</title>\n" +
            "<meta http-equiv='Content-Type' content='text/html; charset=iso-8859-1'>\n" +
            "</head>\n" +
            "<body>\n" +
            "<table width='100%' border='0' cellspacing='0' cellpadding='20' style='background-position: px 0px; background-repeat:no-repeat; background-image:url('[BACKGROUND_IMAGE_URL]');' background='[BACKGROUND_IMAGE_URL]'>\n" +
            "<tr>\n" +
            "<td>\n" +
            "<div style='margin: 50px 0px 0px 30px;' >\n" +
            "<P style='font-size:16px;'>\n" +
            "<b>\n" +
            "Check out this project I created in [PRODUCT_NAME]<BR/>\n" +
            "</b>\n" +
            "<BR/>\n" +
            "[EMAIL_BODY]<BR/>\n" +
            "<BR/>\n" +
            "<BR/>\n" +
            "<BR/>\n" +
            "</P>\n" +
            "<i>\n" +
            "<P style='font-size:12px'>\n" +
            "[TODAY]<BR/>\n" +
            "<BR/>\n" +
            "Purchase at: <a href='[WEBSITE]'>[WEBSITE]</a><BR/>\n" +
            "Call [PHONE_NUMBER] to place an order<BR/>\n" +
            "Canadian customers call [CANADIAN_PHONE_NUMBER]<BR/>\n" +
            "[BUSINESS_HOURS]<BR/>\n" +
            "<BR/>\n" +
            "Copyright(C) [YEAR] [COPYRIGHT] All Rights Reserved.<BR/>\n" +
            "</P>\n" +
            "</i>\n" +
            "</div>\n" +
            "</tr>\n" +
            "</td>\n" +
            "</table>\n" +
            "</body>\n" +
            "</html>";

        public static string GetPlainTextTemplate( string emailBody )
        {
            return EmailShareTemplate.GetPlainTextTemplate( SKU.SProductLine, emailBody, SKU.SProductUrl, SKU.OrderPhoneNumber, SKU.CanadianOrderPhoneNumber, SKU.OrderBusinessHours, SKU.SProductTitle_UI );
        }

        public static string GetPlainTextTemplate( string productName, string emailBody, string website, string phoneNumber, string canadianPhoneNumber, string businessHours, string copyright )
        {
            // Tokens are replaced one after another, with the body inserted second. Any later
            // token text in the body or product name, such as [WEBSITE] or [YEAR], is therefore
            // substituted too. [TODAY] becomes weekday, month name, two-digit day and four-digit
            // year in current-culture names. String.Replace removes a token whose new value is
            // null.
            return EmailShareTemplate.PLAIN_TEXT_TEMPLATE.Replace( EmailShareTemplate.PRODUCT_NAME, productName )
                .Replace( EmailShareTemplate.EMAIL_BODY, emailBody )
                .Replace( EmailShareTemplate.TODAY, $"{System.DateTime.Now:dddd, MMMM dd, yyyy}" )
                .Replace( EmailShareTemplate.WEBSITE, website )
                .Replace( EmailShareTemplate.PHONE_NUMBER, phoneNumber)
                .Replace( EmailShareTemplate.CANADIAN_PHONE_NUMBER, canadianPhoneNumber )
                .Replace( EmailShareTemplate.BUSINESS_HOURS, businessHours )
                .Replace( EmailShareTemplate.YEAR, System.DateTime.Now.Year.ToString() )
                .Replace( EmailShareTemplate.COPYRIGHT, copyright );
        }

        public static string GetHtmlTemplate( string emailBody, string backgroundImageUrl )
        {
            // Uses the same SKU values as the plain-text overload, with the caller's background
            // image address passed last.
            return GetHtmlTemplate( SKU.SProductLine, emailBody, SKU.SProductUrl, SKU.OrderPhoneNumber, SKU.CanadianOrderPhoneNumber, SKU.OrderBusinessHours, SKU.SProductTitle_UI, backgroundImageUrl );
        }

        public static string GetHtmlTemplate( string productName, string emailBody, string website, string phoneNumber, string canadianPhoneNumber, string businessHours, string copyright, string backgroundImageUrl )
        {
            // Uses the same replacement order as the plain-text version, so the same
            // token-in-value behaviour applies. The background image token is replaced last.
            return EmailShareTemplate.HTML_TEMPLATE.Replace( EmailShareTemplate.PRODUCT_NAME, productName )
                .Replace( EmailShareTemplate.EMAIL_BODY, emailBody )
                .Replace( EmailShareTemplate.TODAY, $"{System.DateTime.Now:dddd, MMMM dd, yyyy}" )
                .Replace( EmailShareTemplate.WEBSITE, website )
                .Replace( EmailShareTemplate.PHONE_NUMBER, phoneNumber )
                .Replace( EmailShareTemplate.CANADIAN_PHONE_NUMBER, canadianPhoneNumber )
                .Replace( EmailShareTemplate.BUSINESS_HOURS, businessHours )
                .Replace( EmailShareTemplate.YEAR, System.DateTime.Now.Year.ToString() )
                .Replace( EmailShareTemplate.COPYRIGHT, copyright )
                .Replace( EmailShareTemplate.BACKGROUND_IMAGE_URL, backgroundImageUrl );
        }
    }
}
