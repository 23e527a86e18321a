/*
 * Serializable reward pairing a resource or core with a quantity and a databank entry id; Equals
 * compares only the resource and the quantity.
 */
using System;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class Reward : IEquatable<Reward> {
    [FormerlySerializedAs("resource")] public ResourceInfo info;
    public int quantity;
    public int databankEntryID;

    public bool Equals(Reward other) {
        return other != null && info == other.info && quantity == other.quantity;
    }

    public Type type;

    public enum Type {
        Resource,
        Core
    }
}
