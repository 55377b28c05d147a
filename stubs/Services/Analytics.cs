// Stand-in for the analytics SDK: each event is a printed line.
using UnityEngine;

namespace AdNetwork
{
    public static class Analytics
    {
        public static void LogEvent(string name, string value)
        {
            Debug.Log("Analytics: " + name + " " + value);
        }
    }
}
