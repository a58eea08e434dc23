/*
 * Tests four small types directly: Interpolator over engine time for a linear and a smooth-arrival
 * curve, ConsistantRandom's repeatability per seed and its bounds, DeepCopy's separate copy and
 * its null case, and DebugUtilities.ShouldDebug's level comparison. Only the Interpolator test
 * steps the engine, after World.Fresh().
 */
using System.Linq;
using Unbounded;
using UnityEngine;
using Xunit;

public class OwnTypesTests
{
    [Fact]
    public void InterpolatorReachesItsTargetOverItsTime()
    {
        World.Fresh();
        var linear = new Interpolator(1, Interpolator.CurveType.Linear);
        var smooth = new Interpolator(0, Interpolator.CurveType.SmoothArrival);
        // Linear goes from 1 to 0 and smooth from 0 to 1, each over 1 s, so at 0.5 s linear should
        // read 0.5 to one decimal place.
        linear.MoveTo(0, 1f);
        smooth.MoveTo(1, 1f);
        EngineLoop.Run(0.5f);
        Assert.Equal(0.5f, linear.GetValue(), 1);
        Assert.True(smooth.GetValue() > 0.6f, "a smooth arrival is past half way at half time");
        Assert.True(linear.IsMoving());
        // This brings the total to 1.1 s, past the 1 s duration, so both must sit exactly on their
        // targets and linear must report it has stopped.
        EngineLoop.Run(0.6f);
        Assert.Equal(0f, linear.GetValue());
        Assert.False(linear.IsMoving());
        Assert.Equal(1f, smooth.GetValue());
    }

    [Fact]
    public void ConsistantRandomRepeatsForASeed()
    {
        var a = new ConsistantRandom(12);
        var b = new ConsistantRandom(12);
        var c = new ConsistantRandom(13);
        int[] first = Enumerable.Range(0, 20).Select(_ => a.Next(-10000, 10000)).ToArray();
        Assert.Equal(first, Enumerable.Range(0, 20).Select(_ => b.Next(-10000, 10000)));
        Assert.NotEqual(first, Enumerable.Range(0, 20).Select(_ => c.Next(-10000, 10000)));
        // Twenty draws from Next(-10000, 10000) all fall in -10000..9999, so the upper bound is
        // excluded.
        Assert.All(first, v => Assert.InRange(v, -10000, 9999));
        // Equal bounds give that bound back instead of an empty range.
        Assert.Equal(5, a.Next(5, 5));
    }

    [Fact]
    public void DeepCopyGivesAnEqualButSeparateCopy()
    {
        var data = new PlayerMatchStatData { killCount = 3, deathCount = 1 };
        PlayerMatchStatData copy = data.DeepCopy();
        Assert.NotSame(data, copy);
        Assert.Equal(3, copy.killCount);
        copy.killCount = 9;
        Assert.Equal(3, data.killCount);
        // Calling an instance method on null would throw, so DeepCopy is reached here as an
        // extension method, and a null source gives null.
        Assert.Null(((CharacterIndexer)null).DeepCopy());
    }

    [Fact]
    public void DebugUtilitiesLevelCheck()
    {
        // The first argument is the threshold and the second the message's level: a message at or
        // above the threshold passes, and a threshold of None lets nothing through.
        Assert.True(DebugUtilities.ShouldDebug(DebugUtilities.DebugState.Minor, DebugUtilities.DebugState.Minor));
        Assert.True(DebugUtilities.ShouldDebug(DebugUtilities.DebugState.Minor, DebugUtilities.DebugState.Critical));
        Assert.False(DebugUtilities.ShouldDebug(DebugUtilities.DebugState.Critical, DebugUtilities.DebugState.Minor));
        Assert.False(DebugUtilities.ShouldDebug(DebugUtilities.DebugState.None, DebugUtilities.DebugState.Critical));
    }
}
