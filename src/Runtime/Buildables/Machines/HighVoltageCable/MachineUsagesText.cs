/*
 * Builds a text listing of usage changes, one line per change, optionally adding each change's
 * preview count.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

public class MachineUsagesText
{
    public string text = "";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void InitializeUsagesText(List<MachineUsageChange> changes, bool includePreviewUsages)
    {
        var builder = new StringBuilder();
        foreach (var change in changes)
        {
            builder.Append(change.usageIndex);
            // A count is added only for an index inside the preview list: index 2 with previews 4,
            // 0 and 7 prints "2: 7". The blueprint is read only when previews are included.
            if (includePreviewUsages && change.usageIndex < change.blueprint.hologramPreviewUsages.Count)
                builder.Append(": ").Append(change.blueprint.hologramPreviewUsages[change.usageIndex]);
            builder.AppendLine();
        }
        // Replaces the whole text; an empty list gives an empty string.
        text = builder.ToString();
    }
}
