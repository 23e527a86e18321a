/*
 * Lazily created singleton component that keeps the trait ids the player uses in a set and answers
 * membership queries against it.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Traits
{
    public class TraitListManager : MonoBehaviour
    {
        private static TraitListManager _instance;

        public static TraitListManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject(nameof(TraitListManager)).AddComponent<TraitListManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A set, so adding the same id twice still leaves one entry, and lookups match the id
        /// exactly.
        /// </summary>
        public HashSet<string> traitsInUseByPlayer = new HashSet<string>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TraitInUseByPlayer(string traitId)
        {
            return traitsInUseByPlayer.Contains(traitId);
        }
    }
}
