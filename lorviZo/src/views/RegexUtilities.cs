using System;
using System.Text.RegularExpressions;

namespace lorviZo.views
{
    /// <summary>
    /// E-mail check: one "@", no spaces, and a dot in the domain, for example "ana@mail.com".
    /// </summary>
    public static class RegexUtilities
    {
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            try
            {
                return Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
    }
}
