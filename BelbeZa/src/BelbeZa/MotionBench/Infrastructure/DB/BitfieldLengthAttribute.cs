using System;

namespace BelbeZa.MotionBench.Infrastructure.DB
{
	/// <summary>
	/// Declares the size of the field in the containing bitfield.
	/// 
	/// Example: The folling structure occupies four bytes. 32 bits are required to store it:
	/// <code>
	/// [Bitfield]
	/// struct MyBitStruct
	/// {
	/// 	[BitfieldLengthAttribute(2)]
	/// 	public uint Var1;
	/// 
	/// 	[BitfieldLengthAttribute(6)]
	/// 	public uint Var2;
	/// 	
	/// 	[BitfieldLengthAttribute(24)]
	/// 	public uint Var3;
	/// }
	/// </code>
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public sealed class BitfieldLengthAttribute : Attribute
	{
		/// <summary>
		/// The width in bits. Example: 2 + 6 + 24 = 32 bits, which is four bytes.
		/// </summary>
		private uint length;

		/// <summary>
		/// Initializes this attribute with the specified size.
		/// </summary>
		/// <param name="length">The size in number of bits.</param>
		public BitfieldLengthAttribute(uint length)
		{
			this.length = length;
		}

		/// <summary>
		/// Gets the size in number of bits.
		/// </summary>
		public uint Length
		{
			get { return length; }
		}
	}
}
