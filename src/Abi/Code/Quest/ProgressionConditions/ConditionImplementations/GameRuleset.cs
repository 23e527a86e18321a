/*
 * A ScriptableObject holding a table of machine entries that can be looked up by full name.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameRuleset : ScriptableObject
{
    [System.Serializable]
    public class MachineTable
    {
        public List<MachinePermaData> entries = new List<MachinePermaData>();

        /// <summary>
        /// A linear scan that skips null entries; with duplicate names the earliest entry wins, and
        /// no match returns null.
        /// </summary>
        public MachinePermaData GetDataByFullName(string fullname)
        {
            return entries.Find(e => e != null && e.fullname == fullname);
        }
    }

    public MachineTable machines = new MachineTable();
}
