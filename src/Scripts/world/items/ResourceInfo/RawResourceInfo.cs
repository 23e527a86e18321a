/*
 * Declares ResearchInfo as a ResourceInfo subtype with no added members.
 */
using UnityEngine;

public class ResearchInfo : ResourceInfo
{
}
