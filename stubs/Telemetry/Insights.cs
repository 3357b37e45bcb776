// Plain stand-in for Xamarin Insights: it writes each report to the console.
using System;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity
        {
            Warning,
            Error
        }

        public static void Report(Exception exception, Severity severity = Severity.Error)
        {
            Console.WriteLine("[Insights " + severity + "] " + exception);
        }
    }
}
