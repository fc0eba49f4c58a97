// Stand-in for the framework's Zip (outside code that can't be had here): gzip of a byte array.
namespace Zenlenex_Framework.Util
{
    using System.IO;
    using System.IO.Compression;

    public static class Zip
    {
        public static byte[] ComprimirArquivo(byte[] xArquivo)
        {
            MemoryStream mSaida = new MemoryStream();
            using (GZipStream mZip = new GZipStream(mSaida, CompressionMode.Compress))
                mZip.Write(xArquivo, 0, xArquivo.Length);
            return mSaida.ToArray();
        }

        public static byte[] DescomprimirArquivo(byte[] xArquivo)
        {
            MemoryStream mSaida = new MemoryStream();
            using (GZipStream mZip = new GZipStream(new MemoryStream(xArquivo), CompressionMode.Decompress))
                mZip.CopyTo(mSaida);
            return mSaida.ToArray();
        }
    }
}
