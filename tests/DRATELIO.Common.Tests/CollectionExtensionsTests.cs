/*
 * Runs xUnit facts and one theory against the collection extension methods, each building its own
 * small input, so the tests share no state. Two private helpers feed them. Letter gives StringJoin
 * an enum with one attributed member. ProgressRecorder is at once a list and an IProgress, so the
 * reported values can be compared as one ordered sequence.
 */
using System.Collections.ObjectModel;
using DRATELIO.Common.Attributes;
using DRATELIO.Common.Classes;
using DRATELIO.Common.Extensions;

namespace DRATELIO.Common.Tests;

public class CollectionExtensionsTests
{
    private enum Letter
    {
        [ToText("alpha")] A,
        B,
    }

    /// <summary>
    /// Report adds straight to the list on the calling thread, so every value is present as soon as
    /// the enumeration ends.
    /// </summary>
    private class ProgressRecorder : List<double?>, IProgress<double?>
    {
        public void Report(double? value) => Add(value);
    }

    [Fact]
    public void Pairs_GroupTwoByTwoAndHandleOddLastItem()
    {
        string[] items = ["a", "b", "c"];

        // An odd count leaves "c" alone: ToPairs pads its second slot with null, while
        // ToPairsOrSingle yields the bare item, so that expected sequence mixes a Pair with a
        // plain string.
        Assert.Equal([new Pair<string>("a", "b"), new Pair<string>("c", null!)], items.ToPairs());
        Assert.Equal([new Pair<string>("a", "b"), "c"], items.ToPairsOrSingle());

        var item = new object();
        // ToDyad yields the same instance twice.
        Assert.Equal([item, item], item.ToDyad());
    }

    [Fact]
    public void SortByKey_IsStableForEqualKeys()
    {
        var collection = new ObservableCollection<(int Key, string Name)> { (2, "a"), (1, "b"), (2, "c"), (1, "d") };

        collection.Sort(x => x.Key);

        // Stable order: key 1 keeps b before d and key 2 keeps a before c, as in the input.
        Assert.Equal(["b", "d", "a", "c"], collection.Select(x => x.Name));
    }

    [Fact]
    public void SortWithComparer_ReportsWhetherAnythingMovedAndRejectsNull()
    {
        var collection = new ObservableCollection<int> { 3, 1, 2, 1 };

        // {3, 1, 2, 1} becomes {1, 1, 2, 3}, so the first call returns true and the second, with
        // nothing left to move, returns false.
        Assert.True(collection.Sort(Comparer<int>.Default));
        Assert.Equal([1, 1, 2, 3], collection);
        Assert.False(collection.Sort(Comparer<int>.Default));
        // The cast selects the comparer overload rather than the key selector one.
        Assert.Throws<ArgumentNullException>(() => collection.Sort((IComparer<int>)null!));
    }

    [Fact]
    public void SequenceHelpers_ReturnExpectedResults()
    {
        Assert.Equal(["x"], "x".ToEnumerable());
        Assert.Empty(((string?)null).ToEnumerable());

        int[] items = [1, 2, 3, 4, 5];
        // Ordering the result drops the random order, so only the elements are checked, not how
        // they were shuffled.
        Assert.Equal(items, DRATELIO.Common.Extensions.CollectionExtensions.Shuffle(items).Order());

        var seen = new List<int>();
        items.ForEach(seen.Add);
        Assert.Equal(items, seen);

        Assert.Same(items, items.OrEmpty());
        Assert.Empty(((int[]?)null).OrEmpty());
        Assert.True(((int[]?)null).IsNullOrEmpty());
        Assert.True(Array.Empty<int>().IsNullOrEmpty());
        Assert.False(items.IsNullOrEmpty());

        // The join uses member names: A gives "A", not its ToText text "alpha".
        Assert.Equal("A,B", new[] { Letter.A, Letter.B }.StringJoin(","));
        Assert.Equal("ab", new[] { "a", "b" }.Concat());
    }

    /// <summary>
    /// Length 5 pads {1, 2, 3} with default zeros, and length 2 cuts it to {1, 2}.
    /// </summary>
    [Theory]
    [InlineData(5, new[] { 1, 2, 3, 0, 0 })]
    [InlineData(2, new[] { 1, 2 })]
    public void ToArrayWithLength_PadsOrTruncates(int length, int[] expected)
    {
        Assert.Equal(expected, new[] { 1, 2, 3 }.ToArrayWithLength(length));
    }

    [Fact]
    public void FirstOrFallback_ReturnsMatchOrFallback()
    {
        int[] array = [1, 2, 3];
        Assert.Equal(2, array.FirstOrFallback(x => x > 1, -1));
        Assert.Equal(-1, array.FirstOrFallback(x => x > 5, -1));

        var dictionary = new Dictionary<string, int> { ["a"] = 1, ["b"] = 2 };
        var fallback = new KeyValuePair<string, int>("none", 0);
        // On a dictionary the match and the fallback are whole KeyValuePair entries.
        Assert.Equal("b", dictionary.FirstOrFallback(x => x.Value == 2, fallback).Key);
        Assert.Equal(fallback, dictionary.FirstOrFallback(x => x.Value == 5, fallback));
    }

    [Fact]
    public void WithProgress_ReportsFractionsThenOneForCollectionCount()
    {
        var progress = new ProgressRecorder();

        Assert.Equal(10, new List<int> { 1, 2, 3, 4 }.WithProgress(progress).Sum());

        // Four items give five reports: 0/4, 1/4, 2/4 and 3/4 as each item is reached, then 1 at
        // the end. The count comes from the List itself.
        Assert.Equal([0, 0.25, 0.5, 0.75, 1], progress);
    }

    [Fact]
    public void WithProgress_BreakingEarlyNeverReportsOne()
    {
        var progress = new ProgressRecorder();

        // Here the count 4 is given explicitly. The break after item 2 stops enumeration, so only
        // 0 and 0.25 are reported.
        foreach (var item in new[] { 1, 2, 3, 4 }.WithProgress(progress, 4))
        {
            if (item == 2) break;
        }

        Assert.Equal([0, 0.25], progress);
    }

    [Fact]
    public void ListEdits_AddAndRemoveRanges()
    {
        IList<string> list = new List<string> { "a" };

        list.AddRange(["b", "c"]);
        // A null range is expected to be a no-op. In the next call "absent" is ignored and only
        // "b" is removed.
        list.RemoveRange(null);
        list.RemoveRange(["b", "absent"]);

        Assert.Equal(["a", "c"], list);
    }

    [Fact]
    public void AddOrSet_AddsThenOverwrites()
    {
        var dictionary = new Dictionary<string, int>();

        dictionary.AddOrSet("a", 1);
        dictionary.AddOrSet("a", 2);

        Assert.Equal(2, Assert.Single(dictionary).Value);
    }

    [Fact]
    public void ToKeyValuePairs_TakesKeysFromIndexFunction()
    {
        string[] array = ["x", "y"];

        Assert.Equal(
            [new KeyValuePair<string, string>("k0", "x"), new KeyValuePair<string, string>("k1", "y")],
            array.ToKeyValuePairs(i => "k" + i));
        // A null array gives an empty result, not an exception.
        Assert.Empty(((string[]?)null).ToKeyValuePairs(i => "k" + i));
    }
}
