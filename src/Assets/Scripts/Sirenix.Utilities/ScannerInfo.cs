/*
 * Forwards both a press and each hold call to the owner's scanner Use, so holding keeps invoking
 * it for as long as OnHold is called.
 */
using System.Runtime.CompilerServices;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class ScannerInfo : EquippableResourceInfo
{
    public Scanner scanner => owner.scanner;

    public override void OnHold() => scanner.Use();

    public override void OnPress() => scanner.Use();

    public override void OnEquip() { }

    public override void OnUnequip() { }

    public override void OnUpdate(bool isSelected) { }
}
