// Stand-in for Microsoft.Deployment.Compression.CompressionLevel (the cabinet library that needs
// Windows' cabinet.dll; here Debian's gcab does the work).
namespace Microsoft.Deployment.Compression
{
    public enum CompressionLevel
    {
        /// <summary>Files stored uncompressed.</summary>
        None,

        /// <summary>MSZIP compression.</summary>
        Normal
    }
}
