using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace PCWidget.ViewModel;

/// <summary>
/// One entry per key layout (for example standard and Fn layer) handed to
/// KeyboardMouseButtonsViewModel.SetParam: the default, saved and current settings and the extra
/// argument of each layout, in the same order.
/// </summary>
[CollectionBuilder(typeof(VMKeyInfo), nameof(VMKeyInfo.Create))]
public class VMKeyInfo<T> : IReadOnlyList<T>
{
    private readonly T[] _items;

    /// <summary>
    /// A single layout.
    /// </summary>
    public VMKeyInfo(T item)
    {
        _items = [item];
    }

    /// <summary>
    /// Several layouts, in the order given.
    /// </summary>
    public VMKeyInfo(T[] items)
    {
        _items = items;
    }

    public T this[int index] => _items[index];

    public int Count => _items.Length;

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
}

/// <summary>
/// Builds a VMKeyInfo from a collection expression such as [curs].
/// </summary>
public static class VMKeyInfo
{
    public static VMKeyInfo<T> Create<T>(ReadOnlySpan<T> items) => new(items.ToArray());
}
