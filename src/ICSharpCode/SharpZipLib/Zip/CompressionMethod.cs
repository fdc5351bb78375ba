namespace ICSharpCode.SharpZipLib.Zip
{
	/// <summary>
	/// The compression method of a zip entry.
	/// </summary>
	public enum CompressionMethod
	{
		/// <summary>
		/// The data is stored without compression.
		/// </summary>
		Stored    = 0,

		/// <summary>
		/// The data is compressed with deflate.
		/// </summary>
		Deflated  = 8,

		/// <summary>
		/// The data is compressed with deflate64.
		/// </summary>
		Deflate64 = 9,

		/// <summary>
		/// The data is compressed with BZip2.
		/// </summary>
		BZip2     = 11,

		/// <summary>
		/// The data is encrypted with WinZip AES.
		/// </summary>
		WinZipAES = 99
	}
}
