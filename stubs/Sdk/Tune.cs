// Stand-in for the TUNE attribution SDK (TuneSDK): records the session and prints one line.
using System;

namespace TuneSDK
{
    public static class Tune
    {
        static string package;

        public static void Init(string advertiserId, string conversionKey)
        {
            Console.WriteLine("[tune] initialized");
        }

        public static void SetPackageName(string packageName)
        {
            package = packageName;
        }

        public static void MeasureSession()
        {
            Console.WriteLine("[tune] session measured for " + package);
        }
    }
}
