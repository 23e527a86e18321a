/*
 * Checks that compound progression conditions combine others by index into a shared list, and that
 * event and interaction conditions turn true only after their state is set.
 */
using System.Collections.Generic;
using Xunit;

public class ProgressionConditionTests
{
    [Fact]
    public void CompoundConditionsAndCompletionFollowTheirParts()
    {
        var conditions = new List<ProgressionCondition> { new AlwaysTrue(), new AlwaysFalse() };
        // Indexes 0 and 1 point at AlwaysTrue and AlwaysFalse, so And gives false, Or gives true
        // and Not of entry 1 gives true.
        var and = new AndCondition { conditionA = 0, conditionB = 1 };
        var or = new OrCondition { conditionA = 0, conditionB = 1 };
        var not = new NotCondition { condition = 1 };
        Assert.False(and.Evaluate(conditions));
        Assert.True(or.Evaluate(conditions));
        Assert.True(not.Evaluate(conditions));

        var scanned = new OnScannedSpecificObjectEvent { scannableObjectTag = "Core" };
        Assert.False(scanned.EvaluateWithProfiling(conditions));
        scanned.OnPostConditionEvaluate(true);
        Assert.True(scanned.Evaluate(conditions));

        var interaction = new OnInteraction();
        Assert.False(interaction.Evaluate(conditions));
        interaction.progress = 1;
        Assert.True(interaction.Evaluate(conditions));
        Assert.Equal(1, interaction.ProgressAmount(conditions));
    }
}
