// Sustituto (stand-in) de las APIs de Windows Runtime que DoAPI llama y que no corren en esta máquina:
// Windows.Data.Xml.Dom y Windows.Security.Cryptography. Solo los miembros llamados; el trabajo lo hacen
// System.Xml y System.Security.Cryptography.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Windows.Data.Xml.Dom
{
    /// <summary>
    /// Documento XML; LoadXml y SelectSingleNode vienen de System.Xml.
    /// </summary>
    public class XmlDocument : System.Xml.XmlDocument
    {
    }
}

namespace Windows.Security.Cryptography
{
    public enum BinaryStringEncoding
    {
        Utf8
    }

    public static class CryptographicBuffer
    {
        /// <summary>
        /// Convierte una cadena en sus bytes.
        /// </summary>
        public static byte[] ConvertStringToBinary(string value, BinaryStringEncoding encoding)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// Convierte unos bytes en texto hexadecimal en minúsculas.
        /// </summary>
        public static string EncodeToHexString(byte[] buffer)
        {
            return Convert.ToHexStringLower(buffer);
        }
    }
}

namespace Windows.Security.Cryptography.Core
{
    public static class HashAlgorithmNames
    {
        public static string Sha1
        {
            get { return "SHA1"; }
        }
    }

    public class HashAlgorithmProvider
    {
        private readonly string _algorithm;

        private HashAlgorithmProvider(string algorithm)
        {
            _algorithm = algorithm;
        }

        /// <summary>
        /// Abre el algoritmo de hash por su nombre.
        /// </summary>
        public static HashAlgorithmProvider OpenAlgorithm(string algorithm)
        {
            return new HashAlgorithmProvider(algorithm);
        }

        /// <summary>
        /// Calcula el hash de los datos.
        /// </summary>
        public byte[] HashData(byte[] data)
        {
            using (var hash = IncrementalHash.CreateHash(new HashAlgorithmName(_algorithm)))
            {
                hash.AppendData(data);
                return hash.GetHashAndReset();
            }
        }
    }
}
