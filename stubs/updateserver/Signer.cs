// Stand-in for the update server's signing step, used to run appupdater on this machine.
// The scheme the updater's SignatureVerifier checks:
//   records: root attribute hash = Base64(RSA-2048 PKCS#1 v1.5 SHA-256 signature of the UTF-8 bytes
//            of DocumentElement.OuterXml, read with PreserveWhitespace and without the hash attribute);
//            the public key is publickey.xml (RSA ToXmlString(false));
//   files:   hash = lowercase hex SHA-256 of the file's bytes.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace UpdateServerStub
{
    public sealed class Signer : IDisposable
    {
        private readonly RSACryptoServiceProvider m_rsa = new RSACryptoServiceProvider(2048);

        public string PublicKeyXml
        {
            get { return m_rsa.ToXmlString(false); }
        }

        /// <summary>
        /// Signs the record text and writes it to path (UTF-8, no BOM), the signature appended as
        /// the root's last attribute.
        /// </summary>
        public void WriteSignedRecord(string xml, string path)
        {
            XmlDocument doc = Load(xml);
            doc.DocumentElement.RemoveAttribute("hash");
            byte[] data = Encoding.UTF8.GetBytes(doc.DocumentElement.OuterXml);
            byte[] signature = m_rsa.SignData(data, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            doc.DocumentElement.SetAttribute("hash", Convert.ToBase64String(signature));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" + doc.DocumentElement.OuterXml + "\n", new UTF8Encoding(false));
        }

        /// <summary>
        /// The verifier's side of the scheme, for checks and tests.
        /// </summary>
        public static bool VerifyRecord(string xml, string publicKeyXml)
        {
            XmlDocument doc = Load(xml);
            string hash = doc.DocumentElement.GetAttribute("hash");
            doc.DocumentElement.RemoveAttribute("hash");
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(publicKeyXml);
                try
                {
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(doc.DocumentElement.OuterXml), Convert.FromBase64String(hash), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                }
                catch (FormatException)
                {
                    return false;
                }
            }
        }

        public static string FileHash(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(data)).Replace("-", "").ToLowerInvariant();
            }
        }

        private static XmlDocument Load(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            return doc;
        }

        public void Dispose()
        {
            m_rsa.Dispose();
        }
    }
}
