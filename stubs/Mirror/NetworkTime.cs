// Stand-in for Mirror.NetworkTime: the time shared by server and clients, which in the host is the host's own clock.
using UnityEngine;

namespace Mirror
{
    public static class NetworkTime
    {
        public static double time => Time.timeAsDouble;
    }
}
