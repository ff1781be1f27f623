using System;
using System.IO;

namespace SevenZip
{

	public interface ICodeProgress
	{

		/// <summary>
		/// Callback progress.
		/// </summary>
		/// <param name="inSize">
		/// Input size. -1 if unknown.
		/// </param>
		/// <param name="outSize">
		/// Output size. -1 if unknown.
		/// </param>
		void SetProgress(Int64 inSize, Int64 outSize);

	};

	/// <summary>
	/// Provides the fields that represent properties idenitifiers for compressing.
	/// </summary>
	public enum CoderPropID
	{
		/// <summary>
		/// Specifies default property.
		/// </summary>
		DefaultProp = 0,

		/// <summary>
		/// Specifies size of dictionary.
		/// </summary>
		DictionarySize,

		/// <summary>
		/// Specifies size of memory for PPM*.
		/// </summary>
		UsedMemorySize,

		/// <summary>
		/// Specifies order for PPM methods.
		/// </summary>
		Order,

		/// <summary>
		/// Specifies block size.
		/// </summary>
		BlockSize,

		/// <summary>
		/// Specifies number of postion state bits for LZMA (0 <= x <= 4).
		/// </summary>
		PosStateBits,

		/// <summary>
		/// Specifies number of literal context bits for LZMA (0 <= x <= 8).
		/// </summary>
		LitContextBits,

		/// <summary>
		/// Specifies number of literal position bits for LZMA (0 <= x <= 4).
		/// </summary>
		LitPosBits,

		/// <summary>
		/// Specifies number of fast bytes for LZ*.
		/// </summary>
		NumFastBytes,

		/// <summary>
		/// Specifies match finder. LZMA: "BT2", "BT4" or "BT4B".
		/// </summary>
		MatchFinder,

		/// <summary>
		/// Specifies number of match finder cyckes.
		/// </summary>
		MatchFinderCycles,

		/// <summary>
		/// Specifies number of passes.
		/// </summary>
		NumPasses,

		/// <summary>
		/// Specifies number of algorithm.
		/// </summary>
		Algorithm,

		/// <summary>
		/// Specifies number of threads.
		/// </summary>
		NumThreads,

		/// <summary>
		/// Specifies mode with end marker.
		/// </summary>
		EndMarker
	};

	/// <summary>
	/// Provides the method that codes or decodes streams.
	/// </summary>
	public interface ICoder
	{

		/// <summary>
		/// Codes streams.
		/// </summary>
		/// <param name="inStream"> 
		/// Input Stream.
		/// </param>
		/// <param name="outStream">
		/// Output Stream.
		/// </param>
		/// <param name="inSize"> 
		/// Input Size. -1 if unknown.
		/// </param>
		/// <param name="outSize">
		/// Output Size. -1 if unknown.
		/// </param>
		/// <param name="progress">
		/// Callback progress reference.
		/// </param>
		void Code(Stream inStream, Stream outStream,
			Int64 inSize, Int64 outSize, ICodeProgress progress);
	};

	public interface ISetDecoderProperties
	{
		void SetDecoderProperties(byte[] properties);
	}

	public interface ISetCoderProperties
	{
		void SetCoderProperties(CoderPropID[] propIDs, object[] properties);
	}

	/// <summary>
	/// Provides methods to write coder properties to a stream.
	/// </summary>
	public interface IWriteCoderProperties
	{
		void WriteCoderProperties(Stream outStream);
	}
}
