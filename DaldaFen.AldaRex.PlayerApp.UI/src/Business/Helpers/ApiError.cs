/*
 * Decides whether an exception is an API failure by searching its message for known fragments:
 * network dial or read errors, gateway, server or service-unavailable errors, missing
 * authentication, and HTML error pages returned in place of API data.
 */
using System;
using System.Linq;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.Helpers
{
    class ApiError
    {
        public static bool IsApiError(Exception ex)
        {
            // Each test is a case-sensitive substring match, and one hit anywhere in the message
            // returns true.
            return
                ex.Message.Contains("API: dial tcp4") ||
                ex.Message.Contains("API: read tcp4") ||
                ex.Message.Contains("API: bad gateway") ||
                ex.Message.Contains("API not available") ||
                ex.Message.Contains("API: InternalServerError") || 
                ex.Message.Contains("API user is not authenticated") ||
                ex.Message.Contains("API: The service is unavailable") ||
                ex.Message.Contains("API: <HEAD><TITLE>Connection timed out</TITLE></HEAD>") ||
                ex.Message.Contains("API: <HTML><HEAD><TITLE>Document Error: Not Found</TITLE></HEAD>") ||
                ex.Message.Contains("API: <html><head><title>407 Proxy Authentication Required</title></head>") ||
                ex.Message.Contains("API: <html><head><title>Document Error: Site or Page Not Found</title></head>");
        }
    }
}
