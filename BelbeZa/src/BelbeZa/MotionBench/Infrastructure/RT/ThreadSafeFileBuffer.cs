using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Collections.Generic;

namespace BelbeZa.MotionBench.Infrastructure.RT
{
	/// <summary>
	/// Queues items without blocking and writes them as one JSON object per line on a timer. The
	/// file is recreated on every construction.
	/// </summary>
	public class ThreadSafeFileBuffer<T> : IDisposable
	{
		private readonly DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
		private readonly FileStream stream;
		private readonly Timer timer;
		private readonly ConcurrentQueue<T> buffer = new ConcurrentQueue<T>();

		public string FileName
		{
			get;
			private set;
		}

		/// <summary>
		/// ThreadSafeIO 
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="flushFrequency"></param>
		public ThreadSafeFileBuffer(string fileName, int flushFrequency = 5000)
		{
			FileName = fileName;
			stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
			// The first flush happens after one period, not straight away. Default period 5000 ms.
			timer = new Timer(FlushBuffer, null,
				TimeSpan.FromMilliseconds(flushFrequency),
				TimeSpan.FromMilliseconds(flushFrequency));
		}

		public void Put(T item)
		{
			buffer.Enqueue(item);
		}

		public T[] GetAll()
		{
			// Items still queued and not yet flushed are not in the result.
			lock (this)
			{
				var items = new List<T>();
				// Reading moves the stream position to the end, so the next flush keeps appending.
				stream.Position = 0;
				var reader = new StreamReader(stream);
				while (!reader.EndOfStream)
				{
					items.Add(DeserializeObject(serializer, reader.ReadLine()));
				}
				return items.ToArray();
			}
		}

		public void Dispose()
		{
			// The timer is stopped first, and the last flush and the close share the flush lock, so
			// a timer flush that was already queued finds the stream closed and writes nothing.
			timer.Dispose();
			lock (this)
			{
				FlushBuffer();
				stream.Dispose();
			}
		}


		/// <summary>
		/// 反序列化
		/// </summary>
		/// <param name="ser"></param>
		/// <param name="jsonString"></param>
		/// <returns></returns>
		private static T DeserializeObject(DataContractJsonSerializer ser, string jsonString)
		{
			using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
			{
				return (T)ser.ReadObject(stream);
			}
		}

		/// <summary>
		/// Json序列化
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		private static string SerializeObject(T t, DataContractJsonSerializer ser)
		{
			using (var stream = new MemoryStream())
			{
				ser.WriteObject(stream, t);
				// The serializer writes JSON on one line, which keeps one item per line for
				// GetAll.
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private void FlushBuffer(object unused = null)
		{
			// The same lock as GetAll, so reads never see a half-written line.
			lock (this)
			{
				if (!stream.CanWrite)
				{
					return;
				}

				// The writer is not disposed, because disposing it would close the shared stream.
				var writer = new StreamWriter(stream);
				T item;
				while (buffer.TryDequeue(out item))
				{
					writer.WriteLine(SerializeObject(item, serializer));
				}
				writer.Flush();
			}
		}
	}
}
