namespace ICSharpCode.SharpZipLib.Zip.Compression
{
	/// <summary>
	/// The strategy used by the deflater.
	/// </summary>
	public enum DeflateStrategy
	{
		/// <summary>
		/// The default strategy.
		/// </summary>
		Default     = 0,

		/// <summary>
		/// Favours data produced by a filter or predictor.
		/// </summary>
		Filtered    = 1,

		/// <summary>
		/// Uses Huffman coding only, without string matching.
		/// </summary>
		HuffmanOnly = 2
	}
}
