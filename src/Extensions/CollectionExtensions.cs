using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using DRATELIO.Common.Classes;

namespace DRATELIO.Common.Extensions;

[Serializable]
public static class CollectionExtensions
{
    #region Enumerable

    /// <summary>
    /// Converts an object into an enumerable, regardless of null value
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static IEnumerable<T> ToEnumerable<T>(this T item)
    {
        // A null item gives an empty sequence. Being an iterator, nothing runs until it is
        // enumerated.
        if (item is null) yield break;
        yield return item;
    }

    /// <summary>
    /// Shuffles given enumerable in random order
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> list)
    {
        // The input is enumerated once into an array, which is what gets returned.
        var r = new Random();

        var shuffled = list.OrderBy(_ => r.Next()).ToArray();

        var n = shuffled.Length;

        // Fisher–Yates pass from the end, swapping n with a random index 0..n inclusive. With
        // length 3: n=2 picks from 0..2, then n=1 picks from 0..1.
        while (n > 1)
        {
            n--;

            var k = r.Next(n + 1);

            (shuffled[n], shuffled[k]) = (shuffled[k], shuffled[n]);
        }

        return shuffled;
    }

    /// <summary>
    /// Allow to track enumeration when paired with <see cref="IProgress{T}"/>
    /// </summary>
    /// <param name="collection"></param>
    /// <param name="progress"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static IEnumerable<T> WithProgress<T>(this ICollection<T> collection, IProgress<double?>? progress)
    {
        // Count is read once, when the call is made, not during enumeration.
        return collection.WithProgress(progress, collection.Count);
    }

    /// <summary>
    /// Allow to track enumeration when paired with <see cref="IProgress{T}"/>
    /// </summary>
    /// <param name="enumerable"></param>
    /// <param name="progress"></param>
    /// <param name="totalSteps"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static IEnumerable<T> WithProgress<T>(this IEnumerable<T> enumerable, IProgress<double?>? progress, int totalSteps)
    {
        // Reports the fraction done before each item. With totalSteps 4 it reports 0, 0.25, 0.5
        // and 0.75, then 1 after the loop. With totalSteps 0 the first report is NaN (0/0).
        var progressIndex = 0;
        foreach (var item in enumerable)
        {
            progress?.Report(progressIndex++ / (double)totalSteps);
            yield return item;
        }
        
        // Reached only if the consumer enumerates to the end. Breaking out early never reports 1.
        progress?.Report(1);  // Complete the progress to 100%
    }

    /// <summary>
    /// Converts the enumeration into an array of specified length, resizing if necessary to match the length
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public static T[] ToArrayWithLength<T>(this IEnumerable<T> enumerable, int length)
    {
        var asArray = enumerable.ToArray();
        // Truncates longer input and pads shorter input with default(T), so [1,2,3] with length 5
        // gives [1,2,3,0,0]. A negative length throws.
        Array.Resize(ref asArray, length);
        return asArray;
    }

    /// <summary>
    /// Executes given <see cref="Action{T}"/> for each element in the enumeration
    /// </summary>
    /// <param name="enumeration"></param>
    /// <param name="action"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static void ForEach<T>(this IEnumerable<T> enumeration, Action<T> action)
    {
        // Runs eagerly, unlike LINQ operators.
        foreach (var item in enumeration) action(item);
    }

    public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T>? enumeration)
    {
        // A non-null input is returned as is.
        return enumeration ?? [];
    }

    /// <summary>
    /// Checks if the collection is null or has no elements
    /// </summary>
    /// <param name="enumerable"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    [SuppressMessage("Roslynator", "RCS1146:Use null check.", Justification = "False positive. Does not work with nullable reference context")]
    public static bool IsNullOrEmpty<T>(this IEnumerable<T>? enumerable)
    {
        // Any pulls the first element, which consumes it on a one-shot enumerable.
        return enumerable == null || !enumerable.Any();
    }

    #endregion

    #region Enums

    /// <summary>
    /// Joins the enum names from ToString, not the ToText texts.
    /// </summary>
    public static string StringJoin<T>(this IEnumerable<T> enums, string separator = "") where T : Enum
    {
        return string.Join(
            separator,
            enums.Select(e => e.ToString())
        );
    }

    #endregion

    #region String

    /// <summary>
    /// Concatenates an enumerable of string without separator
    /// </summary>
    /// <param name="strings"></param>
    /// <returns></returns>
    public static string Concat(this IEnumerable<string> strings)
    {
        return string.Concat(strings);
    }

    #endregion

    #region Dyad

    /// <summary>
    /// Converts an item into enumeration containing two instances of the object
    /// </summary>
    /// <param name="item"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static IEnumerable<T> ToDyad<T>(this T item)
    {
        // Both entries are the same instance for reference types.
        return Enumerable.Repeat(item, 2);
    }

    /// <summary>
    /// Converts the enumeration into an enumeration of pairs. If the total number of items is odd, the <see cref="Pair{T}.Second"/> is set to null
    /// </summary>
    /// <param name="items"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static IEnumerable<Pair<T>> ToPairs<T>(this IEnumerable<T> items) where T : class
    {
        // Index / 2 groups items 0,1 into group 0 and 2,3 into group 1. With an odd count the last
        // group has one item and Second is null. GroupBy buffers the whole input on first
        // enumeration.
        return items
            .Select((item, index) => new { Item = item, Index = index })
            .GroupBy(x => x.Index / 2)
            .Select(g =>
            {
                var first = g.ElementAt(0).Item;
                // A null second element cannot be told apart from a missing one.
                var second = g.ElementAtOrDefault(1)?.Item;
                return new Pair<T>(first, second);
            });
    }

    /// <summary>
    /// Converts the enumeration into a list of pairs or single items. If the total number of items is odd, the last one is not paired
    /// </summary>
    /// <param name="items"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static IEnumerable<object> ToPairsOrSingle<T>(this IEnumerable<T> items) where T : class
    {
        // Any pair whose Second is null becomes its bare First, so the result mixes T and Pair<T>
        // items.
        return items
            .ToPairs()
            .Select(pair => pair.Second == null ? (object)pair.First! : pair);
    }

    #endregion

    #region ObservableCollection

    /// <summary>
    /// Sorts the observable collection according to values of the sort key selector.
    /// </summary>
    /// <typeparam name="TSource">Type of the collection.</typeparam>
    /// <typeparam name="TKey">Key type that will be used to sort the collection.</typeparam>
    /// <param name="collection">Collection to sort.</param>
    /// <param name="sortKeySelector">Sorting key selector function.</param>
    public static void Sort<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> sortKeySelector)
    {
        // OrderBy is stable, so equal keys keep their relative order. Each Move raises its own
        // CollectionChanged event.
        var sortedList = collection.OrderBy(sortKeySelector).ToList();
        for (var i = 0; i < sortedList.Count; i++) collection.Move(collection.IndexOf(sortedList[i]), i);
    }

    /// <summary>
    /// Sorts the observable collection according to specified comparer.
    /// </summary>
    /// <typeparam name="T">Type of the collection.</typeparam>
    /// <param name="collection">Collection to sort.</param>
    /// <param name="comparer">Comparer to use for sorting.</param>
    public static bool Sort<T>(this ObservableCollection<T> collection, IComparer<T> comparer)
    {
        // Bubble sort done in place with Move, needing O(n²) comparisons. The result is true only
        // if at least one move happened, meaning the collection was not already in order.
        var wasSorted = false;
        // A null comparer throws before anything is moved.
        if (comparer == null)
            throw new ArgumentNullException();

        for (var i = 0; i < collection.Count - 1; i++)
        {
            for (var j = 0; j < collection.Count - i - 1; j++)
            {
                // Only a strict "greater than" swaps, so equal items keep their order.
                if (comparer.Compare(collection[j], collection[j + 1]) > 0)
                {
                    // Moving j+1 to j swaps the two neighbours.
                    collection.Move(j + 1, j);
                    wasSorted = true;
                }
            }
        }

        return wasSorted;
    }

    #endregion

    #region Array

    public static T FirstOrFallback<T>(this T[] list, Func<T, bool> predicate, T fallback)
    {
        // The array is scanned twice: once by Any, then again by First. An empty array or no match
        // gives the fallback.
        return !list.Any(predicate) ? fallback : list.First(predicate);
    }

    #endregion

    #region Dictionary

    public static KeyValuePair<TKey, TValue> FirstOrFallback<TKey, TValue>(
        this IDictionary<TKey, TValue> dictionary,
        Func<KeyValuePair<TKey, TValue>, bool> predicate,
        KeyValuePair<TKey, TValue> fallback)
    {
        // The dictionary is scanned twice; with no match the fallback pair is returned.
        return !dictionary.Any(predicate) ? fallback : dictionary.First(predicate);
    }

    /// <summary>
    /// Adds all items from the source IEnumerable to the target IList.
    /// </summary>
    /// <typeparam name="T">Type of the items in the lists.</typeparam>
    /// <param name="collection">The target list where items will be added.</param>
    /// <param name="items">The source IEnumerable whose items are to be added to the target list.</param>
    /// <remarks>
    /// This extension method iterates through each item in the source enumerable and adds them to the target list.
    /// It's useful for merging collections without creating a new collection instance.
    /// </remarks>
    public static void AddRange<T>(this IList<T> collection, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            // Items are added one by one, so an observable list raises one notification per item.
            collection.Add(item);
        }
    }
    
    /// <summary>
    /// Removes each item from the given IList.
    /// </summary>
    /// <typeparam name="T">The type of elements in the list.</typeparam>
    /// <param name="collection">The IList from which items will be removed.</param>
    /// <param name="items">The items to remove, wrapped in an IEnumerable. 
    /// These items will be removed from the list, if they exist.</param>
    public static void RemoveRange<T>(this IList<T> collection, IEnumerable<T>? items)
    {
        // items is enumerated twice, by Any and then by foreach. Remove drops only the first
        // occurrence of each item and ignores items that are absent.
        if(items == null || !items.Any()) return;
        foreach (var item in items)
        {
            collection.Remove(item);
        }
    }

    /// <summary>
    /// Adds a new key-value pair or updates the existing value for a given key in a dictionary.
    /// </summary>
    /// <typeparam name="TKey">Type of the dictionary's key.</typeparam>
    /// <typeparam name="TValue">Type of the dictionary's values.</typeparam>
    /// <param name="dictionary">Dictionary to which the key-value pair will be added or updated.</param>
    /// <param name="key">Key of the dictionary entry to be added or updated.</param>
    /// <param name="value">Value of the dictionary entry to be added or updated.</param>
    public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
    {
        // Adds when the key is absent and overwrites when present, so a duplicate key never
        // throws.
        if (!dictionary.ContainsKey(key))
        {
            dictionary.Add(key, value);
            return;
        }

        dictionary[key] = value;
    }

    #endregion

    #region KeyValuePair

    /// <summary>
    /// Generates a list of KeyValuePair instances from an array,
    /// using a provided function to create keys based on element indices.
    /// </summary>
    /// <typeparam name="T">The type of elements in the array and the type of keys for the key-value pairs.</typeparam>
    /// <param name="array">The array from which to create key-value pairs. If null, an empty list is returned.</param>
    /// <param name="keyFunc">A function that takes an index and returns the key for that index.</param>
    /// <returns>A list of KeyValuePairs, each representing an item from the array and a key generated by keyFunc.</returns>
    public static IEnumerable<KeyValuePair<T, T>> ToKeyValuePairs<T>(this T[]? array, Func<int, T> keyFunc)
    {
        // Built eagerly; a null array gives an empty list.
        var result = new List<KeyValuePair<T, T>>();
        if (array == null)
        {
            return result;
        }

        for (var i = 0; i < array.Length; i++)
        {
            // keyFunc receives the index, so [x, y] gives (keyFunc(0), x) and (keyFunc(1), y).
            result.Add(new KeyValuePair<T, T>(keyFunc(i), array[i]));
        }

        return result;
    }

    #endregion
}
