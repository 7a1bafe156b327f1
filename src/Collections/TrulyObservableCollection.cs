/*
 * Extends ObservableCollection so that a property change on any item it holds is reported as a
 * collection change. Items are subscribed when they arrive in NewItems and unsubscribed when they
 * leave in OldItems or on Clear. Each item's PropertyChanged is then raised again as a Replace of
 * that item with itself.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DRATELIO.Common.Collections;

[Serializable]
public class TrulyObservableCollection<T> : ObservableCollection<T>
    where T : INotifyPropertyChanged
{
    public TrulyObservableCollection()
    {
        CollectionChanged += HandleCollectionChanges;
    }

    private void HandleCollectionChanges(object? sender, NotifyCollectionChangedEventArgs args)
    {
        if (args.NewItems != null)
        {
            foreach (var item in args.NewItems)
            {
                if (item is INotifyPropertyChanged newItem)
                    newItem.PropertyChanged += HandleItemPropertyChanges;
            }
        }

        if (args.OldItems != null)
        {
            foreach (var item in args.OldItems)
            {
                if (item is INotifyPropertyChanged oldItem)
                    oldItem.PropertyChanged -= HandleItemPropertyChanges;            
            }    
        }
    }

    protected override void ClearItems()
    {
        // Clear raises Reset with no old items, so the items are unhooked here.
        foreach (var item in Items)
        {
            item.PropertyChanged -= HandleItemPropertyChanges;
        }

        base.ClearItems();
    }

    /// <summary>
    /// For example, a change on the item at index 2 raises Replace with that same item as both old
    /// and new at index 2, so bound views refresh that one entry.
    /// </summary>
    private void HandleItemPropertyChanges(object? sender, PropertyChangedEventArgs e)
    {
        // If any property changes on inner item, we need to notify the collection about this
        if(sender != null)
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, IndexOf((T)sender)));            
    }
    
}
