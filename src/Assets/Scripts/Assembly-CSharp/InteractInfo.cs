/*
 * Replays a scene interaction, found by id in Interaction's registry, by toggling either a
 * GameObject's active state or an animator trigger. The host runs this through InteractAction, and
 * other clients through ProcessOnClient.
 */
using System;
using Mirror;
using System.Runtime.CompilerServices;

[Serializable]
public class InteractInfo : NetworkActionInfo
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public InteractInfo() { }

    public string interactableID;

    public string instigatingPlayerNetworkID;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void ProcessOnClient()
    {
        if (NetworkServer.active)
        {
            return;
        }
        Interact();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Interact()
    {
        // A missing registry, an unknown id or a null entry fails. A found interaction returns
        // true even when its type matches neither branch or its target is null.
        if (Interaction.registry == null || !Interaction.registry.TryGetValue(interactableID, out Interaction interaction) || interaction == null)
        {
            return false;
        }
        if (interaction._interactionType == Interaction.InteractionType.ToggleObject && interaction._toggleObject != null)
        {
            // Flips the current state, so applying the interaction twice restores the original.
            interaction._toggleObject.SetActive(!interaction._toggleObject.activeSelf);
        }
        else if (interaction._interactionType == Interaction.InteractionType.ToggleAnimator && interaction._toggleAnimator != null)
        {
            interaction._toggleAnimator.SetTrigger(interaction._hashToggle);
        }
        return true;
    }
}
