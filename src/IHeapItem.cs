using System;

//An item the pathfinding heap can hold; it keeps its own place in the heap
public interface IHeapItem<T> : IComparable<T>
{
    int HeapIndex { get; set; }
}
