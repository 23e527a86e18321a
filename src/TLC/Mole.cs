/*
 * Component with an ACTIVE, IDLE or OFFLINE state, a despawning flag and an upgrade level.
 */
using UnityEngine;

namespace TLC
{
    public class Mole : MonoBehaviour
    {
        public enum State
        {
            ACTIVE,
            IDLE,
            OFFLINE
        }

        public State state;
        public bool despawning;
        public int upgradeLevel;
    }
}
