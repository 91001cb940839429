/*
 * Keeps items in a fixed-size array as a binary heap, and each item records its own slot in
 * HeapIndex, so Contains and UpdateItem need no search. Add puts an item at the end and sifts it
 * up. RemoveFirst takes the root, moves the last item there and sifts it down. Callers must check
 * Count before RemoveFirst and stay within the size given to the constructor.
 */
using System;

//Binary heap for the open set of the path search; the greatest item (lowest fCost) comes first
public class Heap<T> where T : IHeapItem<T>
{
    T[] items;
    int currentItemCount;

    public Heap(int maxHeapSize)
    {
        items = new T[maxHeapSize];
    }

    public int Count
    {
        get
        {
            return currentItemCount;
        }
    }

    public void Add(T item)
    {
        // The index is set before SortUp because SortUp and Swap work only through HeapIndex; the
        // count rises afterwards.
        item.HeapIndex = currentItemCount;
        items[currentItemCount] = item;
        SortUp(item);
        currentItemCount++;
    }

    public T RemoveFirst()
    {
        T firstItem = items[0];
        currentItemCount--;
        // When the last item leaves, the count drops to 0 and the slot is copied onto itself, and
        // SortDown stops at once because child 1 is past the count.
        items[0] = items[currentItemCount];
        items[0].HeapIndex = 0;
        SortDown(items[0]);
        return firstItem;
    }

    public void UpdateItem(T item)
    {
        // This only moves an item toward the root, so it suits a change that raises its priority,
        // as a lower gCost does in the path search.
        SortUp(item);
    }

    public bool Contains(T item)
    {
        // The equality check catches stale indices: a removed item keeps its old HeapIndex, but
        // that slot now holds another item.
        return item.HeapIndex < currentItemCount && Equals(items[item.HeapIndex], item);
    }

    void SortDown(T item)
    {
        while (true)
        {
            int childIndexLeft = item.HeapIndex * 2 + 1;
            int childIndexRight = item.HeapIndex * 2 + 2;
            if (childIndexLeft >= currentItemCount)
            {
                return;
            }

            int swapIndex = childIndexLeft;
            // Of two children the greater is chosen, and the item stops once it is at least as
            // great, so the greater always ends above.
            if (childIndexRight < currentItemCount && items[childIndexLeft].CompareTo(items[childIndexRight]) < 0)
            {
                swapIndex = childIndexRight;
            }

            if (item.CompareTo(items[swapIndex]) >= 0)
            {
                return;
            }
            Swap(item, items[swapIndex]);
        }
    }

    void SortUp(T item)
    {
        while (item.HeapIndex > 0)
        {
            // The parent of slot i is (i - 1) / 2, so slots 3 and 4 both have parent 1.
            T parentItem = items[(item.HeapIndex - 1) / 2];
            if (item.CompareTo(parentItem) <= 0)
            {
                return;
            }
            Swap(item, parentItem);
        }
    }

    void Swap(T itemA, T itemB)
    {
        // The array slots are written using the old indices first, and only then are the two
        // HeapIndex values exchanged.
        items[itemA.HeapIndex] = itemB;
        items[itemB.HeapIndex] = itemA;
        int itemAIndex = itemA.HeapIndex;
        itemA.HeapIndex = itemB.HeapIndex;
        itemB.HeapIndex = itemAIndex;
    }
}
