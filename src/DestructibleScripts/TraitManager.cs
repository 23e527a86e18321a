/*
 * Lazily created singleton component holding serializable rank data, whose only trait entry is a
 * muscle rank counter.
 */
using System;
using UnityEngine;

namespace Traits
{
    public class TraitManager : MonoBehaviour
    {
        private static TraitManager _instance;

        public static TraitManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject(nameof(TraitManager)).AddComponent<TraitManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Created inline so rankData and its muscle entry are never null on a fresh component.
        /// </summary>
        public RankData rankData = new RankData();

        [Serializable]
        public class RankData
        {
            public TraitRank muscle = new TraitRank();
        }

        [Serializable]
        public class TraitRank
        {
            public int ranks;
        }
    }
}
