using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Enumerates a plain array for LORREVEX_IndexedList; Current throws InvalidOperationException before
/// the first MoveNext and after the last element, as IEnumerator requires.
/// </summary>
public class LORREVEX_IndexedListEnumerator<T> : IEnumerator<T>
{
    public T[] contents;
    int position = -1;//enumerators are positioned before the first element until the first MoveNext() call

    public LORREVEX_IndexedListEnumerator(T[] list)
    {
        contents = list;
    }

    public bool MoveNext()
    {
        position++;
        return (position < contents.Length);
    }

    public void Reset()
    {
        position = -1;
    }

    object IEnumerator.Current
    {
        get { return ((IEnumerator<T>)this).Current; }
    }

    T IEnumerator<T>.Current
    {
        get
        {
            try
            {
                // Reading Current outside 0..Length-1 surfaces as InvalidOperationException rather
                // than IndexOutOfRangeException.
                return contents[position];
            }
            catch (IndexOutOfRangeException)
            {
                throw new InvalidOperationException();
            }
        }
    }

    public void Dispose()
    {
    }
}
