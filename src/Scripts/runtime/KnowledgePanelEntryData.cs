/*
 * Describes one knowledge panel entry as an asset. Every text field is marked NonSerialized and
 * paired with a serialized hash string, so the asset stores only the hashes, the sprite and the
 * redacted flag. The text fields hold null after loading until something assigns them.
 */
using System;
using UnityEngine;

public class KnowledgePanelEntryData : UniqueIdScriptableObject {
    [NonSerialized]
    public string title;
    /// <summary>
    /// Serialized partner of title; every text field below follows the same pairing.
    /// </summary>
    public string titleHash;
    public Sprite sprite;
    [NonSerialized]
    [Space(10f)]
    [TextArea(5, 10)]
    public string longDescription;
    public string longDescriptionHash;
    [NonSerialized]
    [TextArea(5, 10)]
    public string quote;
    public string quoteHash;

    [NonSerialized]
    [Header("Optional Fields")]
    public string category;
    public string categoryHash;
    [NonSerialized]
    public string techTree;
    public string techTreeHash;
    [NonSerialized]
    public string fuel;
    public string fuelHash;
    [NonSerialized]
    public string biome;
    public string biomeHash;
    [NonSerialized]
    public string harvestable;
    public string harvestableHash;
    [NonSerialized]
    public string yield;
    public string yieldHash;

    [NonSerialized]
    [Header("Statistics")]
    public string statistic1Label;
    public string statistic1LabelHash;
    [NonSerialized]
    [TextArea]
    public string statistic1Field;
    public string statistic1FieldHash;
    [NonSerialized]
    [Space(10f)]
    public string statistic2Label;
    public string statistic2LabelHash;
    [NonSerialized]
    [TextArea]
    public string statistic2Field;
    public string statistic2FieldHash;
    [NonSerialized]
    [Space(10f)]
    public string statistic3Label;
    public string statistic3LabelHash;
    [NonSerialized]
    [TextArea]
    public string statistic3Field;
    public string statistic3FieldHash;
    [NonSerialized]
    [Space(10f)]
    public string statistic4Label;
    public string statistic4LabelHash;
    [NonSerialized]
    [TextArea]
    public string statistic4Field;
    public string statistic4FieldHash;

    [Space(10f)]
    public bool redacted;
}
