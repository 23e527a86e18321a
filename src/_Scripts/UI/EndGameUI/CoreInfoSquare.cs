/*
 * Inherits CoreNeedCard and adds nothing, so CoreNeedCard.CreateView<CoreInfoSquare> can build
 * one.
 */
using UnityEngine;

public class CoreInfoSquare : CoreNeedCard {
}
