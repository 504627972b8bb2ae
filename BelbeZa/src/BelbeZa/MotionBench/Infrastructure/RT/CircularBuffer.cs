using System;
using System.Collections;
using System.Collections.Generic;

namespace BelbeZa.MotionBench.Infrastructure.RT
{
	/// <summary>
	/// MANAGED cs Mirror abstract of the underlying CLIB CircularBuffer
	/// An implementation of a temporary large capacity, rolling valued length buffer.
	/// 兼容ICollection，采用泛型T。
	/// To realize thread safe during initializing lock object ( a private null reference type instance variable)
	/// </summary>
	public class CircularBuffer<T> : ICollection<T>, ICollection
	{
		//写入的索引，每添加一个值增加1
		//Index counter for where the next item should be entered into the buffer
		private uint tail;

		//读取的索引,每读取出一个值增加1
		//Index counter for where the next buffer extraction should occur
		private uint head;

		//缓冲区最大容量
		//The maximum capacity of the buffer before roll-over should occur
		private uint capacity;

		//缓冲区当前已存储的item的Size
		private uint size;

		//MANAGED 管理的，数组。 当前缓冲里存储的实际数据
		//Backing collection
		private T[] buffer;

		//线程锁对象引用
		[NonSerialized]
		private object syncRoot;

		/// <summary>
		/// Create a new instance of the CircularBuffer class
		/// </summary>
		/// <param name="capacity">The capacity of the buffer</param> 
		/// <exception cref="ArgumentOutOfRangeException"/>
		public CircularBuffer(uint capacity) 
				: this(capacity, false) { }

		/// <summary>
		/// Create a new instance of the CircularBuffer class, indicating whether the buffer allows
		/// overflowed items to be overwritten
		/// </summary>
		/// <param name="capacity">The capacity of the buffer</param>
		/// <param name="allowOverflow">Indicates whether to allow buffer overflow. When enabled, old items are automatically removed to make room for new ones when the capacity is reached</param>
		/// <exception cref="ArgumentOutOfRangeException"/>
		/// <exception cref="ArgumentException"/>
		public CircularBuffer(uint capacity, bool allowOverflow)
		{
			// For a uint this is never true, so a capacity of 0 is accepted. With that capacity,
			// Put(T) throws DivideByZeroException once overflow is allowed.
			if (capacity < 0)
			{
				throw new ArgumentException("The buffer capacity must be greater than or equal to zero.", "capacity");
			}

			this.capacity = capacity;
			this.size = 0;
			this.head = 0;
			this.tail = 0;
			// Slots are reused by index, so items taken out stay referenced until they are
			// overwritten.
			this.buffer = new T[(int)this.capacity];
			this.AllowOverflow = allowOverflow;
		}
		/// <summary>
		/// Gets or sets the boolean property to indicates if the ring buffer can exceed its capacity, overwriting old elements
		/// </summary>
		public bool AllowOverflow { get; set; }

		/// <summary>
		/// Resizing copies the current items to index 0 of the new array in order from head.
		/// </summary>
		public uint Capacity
		{
			get
			{
				return this.capacity;
			}
			set
			{
				if (value == this.capacity)
				{
					return;
				}
				// Shrinking below the item count would lose data, so it throws.
				if (value < this.size)
				{
					throw new ArgumentOutOfRangeException("value", "The new capacity must be greater than or equal to the buffer size.");
				}
				T[] dst = new T[value];

				if (this.size > 0)
				{
					this.CopyTo(dst);
				}
				// head and tail are reset to match the reordered array.
				this.buffer = dst;
				this.capacity = value;
				this.head = 0;
				this.tail = this.size;
			}
		}

		/// <summary>
		/// Number of stored items. It never exceeds capacity.
		/// </summary>
		public uint Size
		{
			get { return this.size; }
		}

		public uint CurrentHead
		{
			get { return this.head; }
		}

		/// <summary>
		/// The tail counts writes and is taken modulo capacity when indexing, so it can grow past
		/// capacity and wrap at uint.MaxValue.
		/// </summary>
		public uint Tail
		{
			get { return tail; }
			set { this.tail = value; }
		}

		#region Read/Write Methods

		/// <summary>
		/// Determines whether a value is in the buffer
		/// </summary>
		/// <param name="item"></param>
		/// <returns>True if the specified value is in the buffer; otherwise false.</returns>
		public bool Contains(T item)
		{
			uint bufferIndex = this.head;
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;

			// Walks from head for size items and wraps to slot 0 at capacity.
			for (int count = 0; count < this.size; count++, bufferIndex++)
			{
				if (bufferIndex == this.capacity)
				{
					bufferIndex = 0;
				}
				// The null check stops a null stored item from being passed to the comparer.
				if (item == null && this.buffer[bufferIndex] == null)
				{
					return true;
				}
				else if ((this.buffer[bufferIndex] != null) &&
					comparer.Equals(this.buffer[bufferIndex], item))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Clears the buffer
		/// </summary>
		public void Clear()
		{
			// Only the counters are reset. The array keeps its old references.
			this.size = 0;
			this.head = 0;
			this.tail = 0;
		}

		/// <summary>
		/// 将长度转换后的字节类型数组，作为入参传入。写入队尾，并相应改变buffer的状态参数。
		/// 目前没做线程安全性保护
		/// Adds new items to the buffer
		/// </summary>
		/// <param name="src">src是需被写入到缓冲内的字节数组</param>
		public uint Put(T[] src)
		{
			return this.Put(src, 0, (uint)src.Length);
		}

		/// <summary>
		/// Adds new items to the buffer
		/// </summary>
		/// <param name="src">src是需被写入到缓冲内的字节数组</param>
		/// <param name="offset">offset指src类型数组的起始索引位置</param>
		/// <param name="count">count指写入缓冲区内的字节个数</param>
		/// <exception cref="InvalidOperationException"/>
		public uint Put(T[] src, int offset, uint count)
		{
			// Without overflow the call fails as a whole before anything is written. With overflow
			// the oldest items are overwritten.
			if (!this.AllowOverflow && count > (this.capacity - this.size))
			{
				throw new InvalidOperationException("The buffer does not have sufficient capacity to put new items.");
			}

			int srcIndex = offset;
			for (int i = 0; i < count; i++, tail++, srcIndex++)
			{
				//余数 modulus
				this.buffer[(this.tail % this.capacity)] = src[srcIndex];
			}
			// Size is capped at capacity. head moves to the oldest item when items are overwritten.
			if (this.size + count > this.capacity)
			{
				this.head = this.tail % this.capacity;
			}
			this.size = Math.Min(this.size + count, this.capacity);
			return count;
		}

		/// <summary>
		/// Adds a new item to the buffer
		/// </summary>
		/// <param name="item"></param>
		/// <exception cref="InvalidOperationException"/>
		public void Put(T item)
		{
			// The put is refused only when the buffer is full and overflow is not allowed.
			if (!this.AllowOverflow && this.size == this.capacity)
				throw new InvalidOperationException("The buffer does not have sufficient capacity to put new items.");
			
			uint index = this.tail % this.capacity;
			this.buffer[index] = item;
			tail++;
			if (this.size == this.capacity)
			{
				this.head = this.tail % this.capacity;
			}
			this.size = Math.Min(this.size + 1, this.capacity);
		}

		/// <summary>
		/// 跳过缓冲区存储的count个数的字节数据，通过增加head参数也就是缓冲区的起始索引完成。目前没有做线程安全的保护。
		/// Skips over items in the buffer by advancing the head index.
		/// </summary>
		/// <param name="count">The number of items to skip</param>
		public void Skip(uint count)
		{
			// At most size items are skipped, and size is reduced by the skipped count.
			count = Math.Min(count, this.size);
			this.head += count;
			if (this.head >= this.capacity)
			{
				this.head -= this.capacity;
			}
			this.size -= count;
		}

		/// <summary>
		/// Removes and returns the oldest items in the buffer.
		/// </summary>
		/// <param name="count">The number of items to remove</param>
		/// <returns>返回由count个字节组成byte数组</returns>
		public T[] Get(uint count)
		{
			// The returned array has length count even when fewer items are stored. Trailing slots
			// then keep default(T).
			T[] dst = new T[count];
			this.Get(dst);
			return dst;
		}

		/// <summary>
		/// Removes and returns the oldest items in the buffer
		/// </summary>
		/// <param name="dst"></param>
		/// <returns></returns>
		public uint Get(T[] dst)
		{
			return this.Get(dst, 0, (uint)dst.Length);
		}

		/// <summary>
		/// Removes and returns the oldest items in the buffer
		/// </summary>
		/// <param name="dst"></param>
		/// <param name="offset"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public uint Get(T[] dst, int offset, uint count)
		{
			// At most size items are read. An empty buffer reads 0 items.
			uint toRead = Math.Min(count, this.size);
			int dstIndex = offset;
			for (int i = 0; i < toRead; i++, this.head++, dstIndex++)
			{
				// head is wrapped before each read and once more after the loop, so it never stays
				// at capacity.
				if (this.head == this.capacity)
				{
					this.head = 0;
				}
				dst[dstIndex] = this.buffer[this.head];
			}
			if (this.head == this.capacity)
			{
				this.head = 0;
			}
			this.size -= toRead;
			return toRead;
		}

		/// <summary>
		/// Reads items from the buffer using a buffer cursor (see Get() docs).
		/// Typically used for measurement data.
		/// </summary>
		/// <param name="dst">The destination array</param>
		/// <param name="cursor">The target cursor to read from. It is assumed that the cursor was created for this buffer.</param>
		/// <returns>The number of items read from the buffer</returns>
		public uint Read(T[] dst, CircularBufferCursor<T> cursor)
		{
			// Cursor reads do not consume items. They read between cursor.Index and tail, which is
			// a running write count.
			uint toRead = Math.Min(cursor.Count, this.size);
			int dstIndex = 0;

			if (cursor.Index > this.tail)
			{	//roll over for uint32
				// When tail has wrapped past uint.MaxValue, the distance is counted across the
				// wrap. Example: index 0xFFFFFFFE with tail 1 gives 3.
				toRead = Math.Min(uint.MaxValue - cursor.Index + this.tail + 1, toRead);
			}
			else
			{
				toRead = Math.Min(this.tail - cursor.Index, toRead);
			}
			// The read stops at the length of dst. The cursor moves forward only by the items
			// copied.
			for (int i = 0; i < toRead && dstIndex < dst.Length; dstIndex++)
			{
				// The slot is taken from the running index modulo capacity, so it matches where
				// Put stored the item.
				dst[dstIndex] = this.buffer[cursor.Index % capacity];
				i++;
				cursor.Index++;
			}
			return (uint)dstIndex;
		}

		public T Get()
		{
			if (this.size == 0)
			{
				throw new InvalidOperationException("The buffer is empty.");
			}

			T item = this.buffer[this.head];
			// Pre-increment wraps head to 0 at capacity.
			if (++this.head == this.capacity)
			{
				this.head = 0;
			}
			--this.size;
			return item;
		}

		/// <summary>
		/// Copies buffer items from head to tail to the destination array.
		/// </summary>
		/// <param name="array">The destination array</param>
		/// <remarks>This method does not alter the state of the buffer.</remarks>
		public void CopyTo(T[] array)
		{
			this.CopyTo(array, 0);
		}

		/// <summary>
		/// Copies buffer items from head to tail to the destination array.
		/// </summary>
		/// <param name="array">The destination array</param>
		/// <param name="arrayIndex">The starting index in the destination array</param>
		/// <remarks>This method does not alter the state of the buffer.</remarks>
		public void CopyTo(T[] array, int arrayIndex)
		{
			// Copies from head. The index argument is ignored.
			this.CopyTo(0, array, (uint)arrayIndex, size);
		}

		/// <summary>
		/// Copies buffer items to the destination array.
		/// </summary>
		/// <param name="index">The buffer index to begin copying from, relative to head</param>
		/// <param name="array">The destination array</param>
		/// <param name="arrayIndex">The destination array index to begin copying to</param>
		/// <param name="count">The number of items to copy</param>
		/// <remarks>This method does not alter the state of the buffer.</remarks>
		public void CopyTo(int index, T[] array, uint arrayIndex, uint count)
		{
			// Fewer than count items throws. arrayIndex must leave room in array.
			if (count > this.size)
			{
				throw new ArgumentOutOfRangeException("count", "The read count cannot be greater than the buffer size.");
			}

			uint bufferIndex = this.head;
			for (int i = 0; i < count; i++, bufferIndex++, arrayIndex++)
			{
				if (bufferIndex == this.capacity)
				{
					bufferIndex = 0;
				}
				array[arrayIndex] = this.buffer[bufferIndex];
			}
		}

		/// <summary>
		/// The iterator is lazy. Changes made to the buffer during enumeration affect what comes
		/// out.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			uint bufferIndex = this.head;
			for (int i = 0; i < this.size; i++, bufferIndex++)
			{
				if (bufferIndex == this.capacity)
				{
					bufferIndex = 0;
				}

				yield return this.buffer[bufferIndex];
			}
		}

		public CircularBufferCursor<T> CreateCircularBufferCursor()
		{
			return new CircularBufferCursor<T>(this);
		}

		/// <summary>
		/// Returns the backing array itself, in slot order, not head-first.
		/// </summary>
		public T[] GetBuffer()
		{
			return this.buffer;
		}

		public T[] ToArray()
		{
			T[] dst = new T[this.size];
			this.CopyTo(dst);
			return dst;
		}

		#endregion

		#region ICollection<T> Members

		int ICollection<T>.Count
		{
			get { return (int)this.Size; }
		}

		bool ICollection<T>.IsReadOnly
		{
			get { return false; }
		}

		void ICollection<T>.Add(T item)
		{
			Put(item);
		}

		/// <summary>
		/// Removes the oldest item, whatever item is passed in.
		/// </summary>
		bool ICollection<T>.Remove(T item)
		{
			if (this.size == 0)
				return false;//cicular buffer is empty

			Get();
			return true;
		}

		#endregion

		#region IEnumerable<T> Members

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		#endregion

		#region ICollection Members

		int ICollection.Count
		{
			get { return (int)this.Size; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		/// <summary>
		/// Thread safety.
		/// </summary>
		object ICollection.SyncRoot
		{
			get
			{
				if (this.syncRoot == null)
				{	//CompareExchange 方法，compares two values for equality and, if they are equal, replaces the first value.
					// Only the first caller installs the object. Any concurrent losers get the
					// same instance.
					System.Threading.Interlocked.CompareExchange(ref this.syncRoot, new object(), null);
				}

				//线程安全性的实现
				return this.syncRoot;
			}
		}

		void ICollection.CopyTo(Array array, int arrayIndex)
		{
			// Throws InvalidCastException unless array is a T[].
			this.CopyTo((T[])array, arrayIndex);
		}

		#endregion

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<T>)this).GetEnumerator();
		}

		#endregion
	}

	/// <summary>
	/// Read position for CircularBuffer.Read. Count limits the items per read and starts as the
	/// capacity of the buffer.
	/// </summary>
	public class CircularBufferCursor<T>
	{
		private CircularBuffer<T> buffer;
		/// <summary>
		/// Starts at 0, which is the running write index of the first item.
		/// </summary>
		private uint currentIndex;
		private uint previousIndex;

		public CircularBufferCursor(CircularBuffer<T> buffer)
		{
			this.buffer = buffer;
			this.Count = buffer.Capacity;
		}

		public uint Index
		{
			get { return this.currentIndex; }
			set
			{
				// previousIndex only changes when the value actually changes.
				if (value != this.currentIndex)
				{
					this.previousIndex = this.currentIndex;
					this.currentIndex = value;
				}
			}
		}

		public uint Count { get; set; }
	}
}
