// Stand-in for the Playhaven SDK: the app-open request is printed, nothing goes to a network.
using System;

public static class Playhaven
{
    static bool ready;

    public static void init(string token, string secret)
    {
        ready = true;
    }

    public static void requestAppOpen()
    {
        Console.WriteLine(ready ? "[playhaven] app open requested" : "[playhaven] not initialized");
    }
}
