/*
 * Checks the array and List helpers from TalroRex.Extensions and the bool and object branch
 * helpers against a three-word sample and against empty and null collections. When no element
 * fits, First and Get give null, while the OrElse variants call their fallback instead.
 */
using System.Collections.Generic;
using TalroRex.Extensions;
using Xunit;

public class ExtensionTests
{
    [Fact]
    public void ArrayHelpers()
    {
        var words = new[] { "a", "bb", "ccc" };
        var seen = "";
        // ForEach visits the elements in order, which is why the concatenation comes out as
        // "abbccc".
        words.ForEach(w => seen += w);
        Assert.Equal("abbccc", seen);
        Assert.Equal(new[] { "bb", "ccc" }, words.Filter(w => w.Length > 1));
        Assert.Equal(new[] { "A", "BB", "CCC" }, words.Map(w => w.ToUpper()));
        // FlatMap here maps each word to its length and gives one int per element: 1, 2, 3.
        Assert.Equal(new[] { 1, 2, 3 }, words.FlatMap(w => w.Length));
        Assert.Equal(new List<string>(words), words.ToList());
        Assert.Equal("bb", words.FirstOrElse(w => w.Length == 2, () => "none"));
        Assert.Equal("none", words.FirstOrElse(w => w.Length == 5, () => "none"));
        Assert.Equal("a", words.FirstOrElse(() => "none"));
        // An empty array has no first element, so the fallback supplies the value.
        Assert.Equal("none", new string[0].FirstOrElse(() => "none"));
        Assert.Equal("ccc", words.First(w => w.Length == 3));
        Assert.Null(words.First(w => w.Length == 5));
        Assert.Null(new string[0].First());
        Assert.True(new string[0].IsEmpty() && words.IsNotEmpty());
        // A null array counts as empty for IsNullOrEmpty and fails IsNotNullAndNotEmpty, so
        // callers need no null check of their own.
        Assert.True(((string[])null).IsNullOrEmpty() && !((string[])null).IsNotNullAndNotEmpty() && words.IsNotNullAndNotEmpty());
        Assert.Equal("ccc", words.Get(2));
        // Get treats an index past the end (3 on three elements) and a negative index alike,
        // giving null instead of throwing.
        Assert.Null(words.Get(3));
        Assert.Null(words.Get(-1));
        // Index 1 on a one-element array is out of range, so the fallback's 7 is returned.
        Assert.Equal(7, new[] { 1 }.GetOrElse(1, () => 7));
    }

    [Fact]
    public void ListHelpers()
    {
        var words = new List<string> { "a", "bb", "ccc" };
        // The List overloads keep the same rules as the array ones and return Lists.
        Assert.Equal(new List<string> { "bb", "ccc" }, words.Filter(w => w.Length > 1));
        Assert.Equal(new List<string> { "A", "BB", "CCC" }, words.Map(w => w.ToUpper()));
        Assert.Equal(new List<int> { 1, 2, 3 }, words.FlatMap(w => w.Length));
        Assert.Equal("none", words.FirstOrElse(w => w.Length == 5, () => "none"));
        Assert.Equal("none", new List<string>().FirstOrElse(() => "none"));
        Assert.Equal("bb", words.First(w => w.Length == 2));
        Assert.Equal("a", words.First());
        Assert.Null(new List<string>().First());
        Assert.True(new List<string>().IsEmpty() && words.IsNotEmpty());
        Assert.True(((List<string>)null).IsNullOrEmpty() && !((List<string>)null).IsNotNullAndNotEmpty());
        Assert.Null(words.Get(-1));
        Assert.Equal(7, new List<int> { 1 }.GetOrElse(1, () => 7));
    }

    [Fact]
    public void BooleanAndObjectHelpersRunExactlyTheMatchingBranch()
    {
        var ran = "";
        // Each call appends its tag only when its branch runs, and no "never" tag may appear, so
        // the final string proves exactly one branch ran per call, in call order.
        true.If(() => ran += "if ");
        false.If(() => ran += "never ");
        false.IfNot(() => ran += "ifnot ");
        true.IfOrElse(() => ran += "then ", () => ran += "never ");
        true.IfNotOrElse(() => ran += "never ", () => ran += "else ");
        object none = null;
        none.Null(() => ran += "null ");
        "x".NotNull(() => ran += "notnull ");
        none.NotNullOrElse(() => ran += "never ", () => ran += "missing ");
        "x".NullOrElse(() => ran += "never ", () => ran += "present");
        Assert.Equal("if ifnot then else null notnull missing present", ran);
    }
}
