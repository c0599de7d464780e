/*
 * Checks the shared utility types: Rotation built from a Quaternion, BidirectionalMap, MayBe,
 * Throw.IfNull and the delegate Raise extension. Each test builds its inputs inline and asserts on
 * returned values or thrown exceptions, so the tests share no state.
 */
using System;
using IXVALIN.Utils;
using Xunit;

public class UtilsTests
{
    [Fact]
    public void RotationTurnsAVectorAndNormalisesItsQuaternion()
    {
        // Two components of cos(π/4) make a unit quaternion for a 90° turn, with the scalar part
        // first, as the expected turns show. The copy aboutZ * 3 checks that Rotation normalises
        // before it turns the vector.
        var c = Math.Cos(Math.PI / 4);
        var aboutZ = new Quaternion(c, 0, 0, c);
        foreach (var (q, from, to) in new[]
                 {
                     (aboutZ, new Vector3(1, 0, 0), new Vector3(0, 1, 0)),
                     (aboutZ * 3, new Vector3(1, 0, 0), new Vector3(0, 1, 0)),
                     (new Quaternion(c, c, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1))
                 })
        {
            var v = new Rotation(q).GetTransformedVector(from);
            Assert.Equal(to.X, v.X, 9);
            Assert.Equal(to.Y, v.Y, 9);
            Assert.Equal(to.Z, v.Z, 9);
        }
    }

    [Fact]
    public void BidirectionalMapKeepsBothDirections()
    {
        var map = new BidirectionalMap<int, string> { { 1, "a" }, { 2, "b" } };
        Assert.Equal(2, map.GetByValue("b"));
        Assert.Equal("a", map.GetByKey(1));
        // Both a repeated key and a repeated value are rejected, which keeps the map one-to-one.
        Assert.Throws<ArgumentException>(() => map.Add(1, "c"));
        Assert.Throws<ArgumentException>(() => map.Add(3, "a"));

        // The indexer replaces the value and drops the old reverse entry, so "a" is no longer
        // found.
        map[1] = "c";
        Assert.False(map.ContainsValue("a"));
        Assert.Equal(1, map.GetByValue("c"));

        map.RemoveByValue("c");
        Assert.False(map.ContainsKey(1));
        Assert.Throws<ArgumentException>(() => map.RemoveByValue("c"));

        // Removing a pair whose value does not match the stored one returns false and leaves the
        // entry in place.
        Assert.False(map.Remove(new System.Collections.Generic.KeyValuePair<int, string>(2, "x")));
        Assert.Equal(2, map.GetByValue("b"));
    }

    [Fact]
    public void MayBeThrowAndRaise()
    {
        Assert.True(new MayBe<string>(null).IsNull);
        MayBe<string> some = "x";
        Assert.True(some.IsNotNull);
        Assert.Equal("x", some.Value);

        Assert.Equal("name", Assert.Throws<ArgumentNullException>(() => Throw.IfNull(null, "name")).ParamName);

        var calls = 0;
        Action handler = () => calls++;
        // Raise on a null delegate does nothing, so calls stays at 1.
        handler.Raise();
        ((Action)null).Raise();
        Assert.Equal(1, calls);
    }
}
