// Stand-in for the Fabric Crashlytics SDK (Fabric.Crashlytics): Log writes the message to the log.
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void Log(string message)
        {
            Debug.Log("Crashlytics: " + message);
        }
    }
}
