/*
 * Unit checks for the standalone helpers: rectangles, strings, base-26 labels, Bézier maths,
 * compression, serialization, random pickers, texture blending and rotation, UV drawing, angle
 * averaging, list and number extensions. Each fact builds its input inline and compares against
 * values worked out by hand, so no shared state passes between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CustomComponents.Bezier;
using Invector;
using UnityEngine;
using Xunit;

public class UtilityTests
{
    const float Eps = 1e-3f;

    /// <summary>
    /// Compares by distance, not exact equality, so float rounding in the Bézier sums passes; the
    /// failure message prints both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < Eps, expected + " != " + actual);

    [Fact]
    public void RectPercentageReduceAndMoves()
    {
        // Percentage(.5, 0, .5, 1) on a 200-wide rect gives x = 0.5·200 = 100 and width 0.5·200 =
        // 100, the right half.
        Assert.Equal(new Rect(100, 0, 100, 100), new Rect(0, 0, 200, 100).Percentage(.5f, 0, .5f, 1));
        Assert.Equal(new Rect(5, 5, 90, 40), new Rect(0, 0, 100, 50).Reduce(5));
        Assert.Equal(new Rect(10, 150, 100, 0), new Rect(10, 50, 100, 100).BottomRect());
        Assert.Equal(new Rect(3, 4, 10, 7), new Rect(1, 1, 10, 10).WithHeight(7).IncrPos(new Vector2(2, 3)));
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10), new Vector2(0, 10) }, new Rect(0, 0, 10, 10).GetCorners());
    }

    [Fact]
    public void StringSpaceWords()
    {
        Assert.Equal("Player Name", "PlayerName".SpaceWords());
        Assert.Equal("", "".SpaceWords());
    }

    [Fact]
    public void NumberToLetters()
    {
        // Letters act as base-26 digits with A as zero: 26 = 1·26+0 gives "BA", 675 = 25·26+25
        // gives "ZZ", 676 = 1·26²+0+0 gives "BAA"; negative input throws.
        Assert.Equal("A", AlphabeticalTools.ConvertNumberToAlphabet(0));
        Assert.Equal("BA", AlphabeticalTools.ConvertNumberToAlphabet(26));
        Assert.Equal("BB", AlphabeticalTools.ConvertNumberToAlphabet(27));
        Assert.Equal("ZZ", AlphabeticalTools.ConvertNumberToAlphabet(675));
        Assert.Equal("BAA", AlphabeticalTools.ConvertNumberToAlphabet(676));
        Assert.Throws<ArgumentOutOfRangeException>(() => AlphabeticalTools.ConvertNumberToAlphabet(-1));
    }

    [Fact]
    public void BezierPointDerivativeAndPolygon()
    {
        Vector3 p0 = Vector3.zero, p1 = new Vector3(1, 2, 0), p2 = new Vector3(3, 2, 0), p3 = new Vector3(4, 0, 0);
        // At t = 0.5 the cubic Bernstein weights are 0.5³ = 0.125 and 3·0.5·0.5² = 0.375, which
        // the expected sum spells out.
        Near(.125f * p0 + .375f * p1 + .375f * p2 + .125f * p3, BezierTools.GetPoint(p0, p1, p2, p3, .5f));
        // t = 2 returning p3 shows the parameter is clamped to the curve's end rather than
        // extrapolated.
        Near(p3, BezierTools.GetPoint(p0, p1, p2, p3, 2f));
        Near(3f * (p1 - p0), BezierTools.GetFirstDerivative(p0, p1, p2, p3, 0f));
        Assert.True(BezierTools.IsHandle(4));
        Assert.False(BezierTools.IsHandle(3));
        List<Vector3> polygon = BezierTools.MakePolygon(4, 1, 1);
        Assert.Equal(13, polygon.Count);
        Near(Vector3.right, polygon[3]);
        // Thirteen points with the last equal to the first means the polygon is returned closed.
        Near(polygon[0], polygon[12]);
    }

    [Fact]
    public void StringCompressionRoundTrip()
    {
        string text = "Ünïcode weapon parts: {\"Camo\":3,\"Sight\":1}";
        string packed = StringCompression.CompressString(text);
        Assert.Equal(text, StringCompression.DecompressString(packed));
        byte[] raw = Convert.FromBase64String(packed);
        // The first four decoded bytes hold the uncompressed UTF-8 length; the non-ASCII letters
        // make this differ from the char count.
        Assert.Equal(System.Text.Encoding.UTF8.GetByteCount(text), BitConverter.ToInt32(raw, 0));
        Assert.Equal(10, BitConverter.ToInt32(StringCompression.Compress(new byte[10]), 0));
    }

    [Fact]
    public void SerializerRoundTrip()
    {
        byte[] bytes = new Vector3Serializer(new Vector3(1, 2, 3)).Serializer();
        Assert.Equal(new Vector3(1, 2, 3), bytes.Deserializer<Vector3Serializer>().V3);
        // Three bytes cannot hold a serialized Vector3, so the test only asks that some exception
        // is raised.
        Assert.ThrowsAny<Exception>(() => new byte[] { 1, 2, 3 }.Deserializer<Vector3Serializer>());
    }

    [Fact]
    public void WeightedPickHonoursWeights()
    {
        var picker = WeightedRandomizer.From(new Dictionary<string, int> { { "a", 1 }, { "b", 3 }, { "never", 0 } });
        var counts = Enumerable.Range(0, 4000).Select(_ => picker.TakeOne()).GroupBy(x => x).ToDictionary(g => g.Key, g => g.Count());
        Assert.False(counts.ContainsKey("never"));
        // Weights 1 and 3 give "b" an expected share of 3/4 = 0.75; the ±0.05 band allows for
        // sampling noise over 4000 draws.
        Assert.InRange(counts["b"] / 4000f, 0.70f, 0.80f);
        // Picking from an empty set must fail rather than return a default.
        Assert.ThrowsAny<Exception>(() => WeightedRandomizer.From(new Dictionary<string, int>()).TakeOne());
    }

    [Fact]
    public void FisherYatesGivesEachValueOncePerPass()
    {
        var random = new vFisherYatesRandom();
        for (int pass = 0; pass < 3; pass++)
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Enumerable.Range(0, 5).Select(_ => random.Next(5)).OrderBy(x => x));
        // Leaves a pass of five with one value undrawn; the next line checks that switching to
        // Next(3) does not hand that leftover out.
        for (int i = 0; i < 4; i++) random.Next(5);
        Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(0, 3).Select(_ => random.Next(3)).OrderBy(x => x));
        // The expected 3, 4, 5 show Range includes its upper bound; Range(7, 7) then returns the
        // only value.
        Assert.Equal(new[] { 3, 4, 5 }, Enumerable.Range(0, 3).Select(_ => random.Range(3, 5)).OrderBy(x => x));
        Assert.Equal(new[] { 10, 11, 12 }, Enumerable.Range(0, 3).Select(_ => random.Range(10, 12)).OrderBy(x => x));
        Assert.Equal(7, random.Range(7, 7));
        Assert.Equal(0, random.Next(1));
    }

    [Fact]
    public void Texture2DBlendFillAndCopy()
    {
        Texture2D red = Texture2DUtility.CreateFillTexture(2, 2, Color.red);
        Texture2D blended = red.Blend(new Color(0, 0, 1, .5f), BlendMode.Normal, new Vector2Int(4, 4));
        Assert.Equal(4, blended.width);
        // Normal blend at alpha 0.5 gives halfway between red and blue, (0.5, 0, 0.5); the 2×2
        // source was scaled to the requested 4×4.
        Assert.Equal(new Color(.5f, 0, .5f, 1), blended.GetPixel(3, 3));
        // Multiply: red (1,0,0) times cyan (0,1,1) is black; the 1×1 overlay covers pixel (1,0) of
        // the 2×2 base.
        Assert.Equal(new Color(0, 0, 0, 1), red.Blend(Texture2DUtility.CreateFillTexture(1, 1, new Color(0, 1, 1, 1)), BlendMode.Multiply).GetPixel(1, 0));
        Assert.Equal(Color.red, red.Blend(Color.red, BlendMode.Additive).GetPixel(0, 0)); // stored clamped, as RGBA32
        // A null overlay returns the same texture instance; a null base yields a 1×1 texture.
        Assert.Same(red, red.Blend((Texture2D)null, BlendMode.Normal));
        Assert.Equal((Vector2.one, Vector2.one), (((Texture2D)null).Blend(red, BlendMode.Normal).GetSize(), ((Texture2D)null).Blend(Color.red, BlendMode.Normal).GetSize()));
        Assert.Equal(Color.black, Texture2DUtility.blackTexture.GetPixel(0, 0));

        Texture2D strip = new Texture2D(4, 4);
        strip.SetPixel(3, 0, Color.green);
        Texture2D copy = Texture2DUtility.CopyTexture(strip, new Vector2(8, 8));
        // Pixel (3,0) of the 4×4 source must still reach the far column, x = 7, of the 8×8 copy.
        Assert.Equal(Color.green, copy.GetPixel(7, 0));
        Assert.Equal(new Vector2(8, 8), copy.GetSize());
    }

    /// <summary>Each pixel of a square texture lands where the turn takes it, none lost: Rotate(a)
    /// turns the image a + 90 degrees anticlockwise (the code maps 0 to -90).</summary>
    [Fact]
    public void RotateTurnsEveryPixelOfASquareTexture()
    {
        Texture2D tex = new Texture2D(3, 3);
        for (int x = 0; x < 3; x++)
            for (int y = 0; y < 3; y++) tex.SetPixel(x, y, new Color(x / 4f, y / 4f, 0, 1));
        // Each entry maps a destination pixel to the source pixel it should hold; for turn 0,
        // destination (0,0) reads source (0,2). Entry 3 is the identity because Rotate(270) is a
        // full turn.
        Func<int, int, (int, int)>[] from = { (x, y) => (y, 2 - x), (x, y) => (2 - x, 2 - y), (x, y) => (2 - y, x), (x, y) => (x, y) };
        for (int turn = 0; turn < 4; turn++)
        {
            Texture2D turned = tex.Rotate(turn * 90);
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 3; y++) Assert.Equal(tex.GetPixel(from[turn](x, y).Item1, from[turn](x, y).Item2), turned.GetPixel(x, y));
        }
    }

    [Fact]
    public void DrawUvsDrawsTheTriangleEdges()
    {
        Mesh mesh = new Mesh { triangles = new[] { 0, 1, 2 } };
        mesh.SetUVs(0, new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1) });
        Texture2D tex = Texture2DUtility.CreateFillTexture(11, 11, Color.clear);
        UVUtility.DrawUvs(mesh, tex, Color.white);
        // On an 11×11 texture the UV edges (0,0)–(1,0) and (0,0)–(0,1) run along row 0 and column
        // 0; (8,8) lies beyond the diagonal x+y = 10 and stays clear.
        Assert.Equal(Color.white, tex.GetPixel(5, 0));
        Assert.Equal(Color.white, tex.GetPixel(0, 5));
        Assert.Equal(Color.clear, tex.GetPixel(8, 8));
        Texture2D untouched = Texture2DUtility.CreateFillTexture(2, 2, Color.clear);
        // A mesh with no triangles must leave the texture untouched.
        UVUtility.DrawUvs(new Mesh(), untouched, Color.white);
        Assert.All(untouched.GetPixels(), c => Assert.Equal(Color.clear, c));
    }

    [Fact]
    public void AngleAverageAcrossZero()
    {
        // Averaging as unit vectors gives 0 for 350 and 10, where a plain mean would give 180; 260
        // and 280 come back as -90, not 270.
        Assert.Equal(0f, AngleTools.AverageAngleByVector(new List<float> { 350, 10 }), 2);
        Assert.Equal(-90f, AngleTools.AverageAngleByVector(new List<float> { 260, 280 }), 2);
    }

    [Fact]
    public void ListMoveAndAddUnique()
    {
        var list = new List<string> { "a", "b", "c" };
        int to = 9;
        // Target index 9 is clamped to the last index, 2, and the clamped value is written back
        // through the ref.
        list.Move(0, ref to);
        Assert.Equal(new[] { "b", "c", "a" }, list);
        Assert.Equal(2, to);
        // Add with true skips items already present, including the second "d" of the same batch,
        // and returns the list for chaining.
        list.Add("a", true).Add(new[] { "d", "d" }, true);
        Assert.Equal(new[] { "b", "c", "a", "d" }, list);
    }

    [Fact]
    public void NumberConversionsAndRestrictions()
    {
        // The fraction is dropped: 2.7 becomes 2.
        Assert.Equal(2, 2.7f.ToInt());
        Assert.Equal(new Vector3(3, 3, 3), 3.ToVector3());
        // Only 1 maps to true among these checks; 2 is false.
        Assert.False(2.ToBool());
        Assert.True(1.ToBool());
        Assert.Equal(0f, (-2f).ZeroIfLess());
        Assert.Equal(0, 5.ZeroIfMore());
        // Min raises its receiver to the argument (3 becomes 5) and Max caps it (7 becomes 5).
        Assert.Equal(5f, 3f.Min(5));
        Assert.Equal(5, 7.Max(5));
        Assert.Equal(0, (-4).ZeroIfLess());
        Assert.Equal(new Color(1, 0, 0, .5f), Color.red.WithAlpha(.5f));
    }

    [Fact]
    public void Vector4AndQuaternionHelpers()
    {
        Vector4 v = new Vector4(1, 2, 3, 4);
        Assert.Equal(new Vector2(1, 3), v.XZ());
        Assert.Equal(new Vector3(2, 3, 4), v.YZW());
        Assert.Equal(new Vector4(1, 2, 3, 0), v.WithW(0));
        Quaternion q = Quaternion.identity.IncrX(1);
        // IncrX adds to x without renormalizing, leaving (1,0,0,1).
        Assert.Equal(1f, q.x);
        Assert.Equal(1f, q.w);
        Assert.True(q.IsSame(new Quaternion(1, 0, 0, 1)));
        // Identity and (0,0,0,-1) describe the same rotation, yet IsSame reports them different.
        Assert.False(Quaternion.identity.IsSame(new Quaternion(0, 0, 0, -1)));
        Assert.Equal(5f, Quaternion.identity.WithY(5).y);
        var gradient = new Gradient();
        Assert.False(gradient.HasAlpha());
        gradient.SetKeys(gradient.colorKeys, new[] { new GradientAlphaKey(0.5f, 0) });
        Assert.True(gradient.HasAlpha());
    }
}
