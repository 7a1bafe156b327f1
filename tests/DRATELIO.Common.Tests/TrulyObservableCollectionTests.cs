/*
 * Tests that TrulyObservableCollection turns an item's PropertyChanged into a CollectionChanged
 * Replace at that item's current index. Events must stop once the item is removed or the
 * collection is cleared. Item raises PropertyChanged on demand so each change is explicit.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using DRATELIO.Common.Collections;

namespace DRATELIO.Common.Tests;

public class TrulyObservableCollectionTests
{
    private class Item : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        public void Change() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
    }

    [Fact]
    public void ItemChange_RaisesReplaceAtItsIndexUntilRemoved()
    {
        var first = new Item();
        var second = new Item();
        var collection = new TrulyObservableCollection<Item> { first, second };
        var events = new List<NotifyCollectionChangedEventArgs>();
        collection.CollectionChanged += (_, e) => events.Add(e);

        second.Change();

        var replace = Assert.Single(events);
        Assert.Equal(NotifyCollectionChangedAction.Replace, replace.Action);
        // second sits at index 1, so the Replace starts there and carries that same item.
        Assert.Equal(1, replace.NewStartingIndex);
        Assert.Same(second, replace.NewItems![0]);

        collection.Remove(second);
        events.Clear();
        second.Change();
        first.Change();

        // The removed item no longer raises events, and first is still found at index 0.
        Assert.Equal(0, Assert.Single(events).NewStartingIndex);

        collection.Clear();
        events.Clear();
        first.Change();

        // After Clear no item change reaches the collection.
        Assert.Empty(events);
    }
}
