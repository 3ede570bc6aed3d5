using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using appupdater.common;
using appupdater.controllers;
using appupdatercore.utility;

namespace appupdater.utility
{
    /// <summary>
    /// Checks what the update server sends. A record's root "hash" attribute is the Base64
    /// RSA-SHA256 (PKCS#1) signature of the root element written without that attribute, checked
    /// with the public key (RSA key XML) found at the url.public.key setting. A file's hash is the
    /// hex SHA-256 of its bytes.
    /// </summary>
    public class SignatureVerifier
    {
        private static string publicKey;

        public bool ValidateMasterRecordSignature(string xml)
        {
            return ValidateRecordSignature(xml);
        }

        public bool ValidateApplicationUpdateSignature(string xml)
        {
            return ValidateRecordSignature(xml);
        }

        public bool ValidateRuleMasterSignature(string xml)
        {
            return ValidateRecordSignature(xml);
        }

        public bool ValidateBillboardMaster(string xml)
        {
            return ValidateRecordSignature(xml);
        }

        public bool ValidateBillboardZipData(string zipFilePath, string hash)
        {
            return File.Exists(zipFilePath) && ValidateFileHash(File.ReadAllBytes(zipFilePath), hash);
        }

        public bool ValidateFileHash(byte[] data, string hash)
        {
            if (null == data || string.IsNullOrEmpty(hash))
                return false;
            using (SHA256 sha = SHA256.Create())
            {
                string computed = BitConverter.ToString(sha.ComputeHash(data)).Replace("-", "");
                return string.Equals(computed, hash.Trim(), StringComparison.OrdinalIgnoreCase);
            }
        }

        private bool ValidateRecordSignature(string xml)
        {
            try
            {
                XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
                doc.LoadXml(xml);
                XmlAttribute signature = doc.DocumentElement.Attributes["hash"];
                if (null == signature)
                    return false;
                doc.DocumentElement.Attributes.Remove(signature);
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKey());
                    return rsa.VerifyData(Encoding.UTF8.GetBytes(doc.DocumentElement.OuterXml), "SHA256",
                                          Convert.FromBase64String(signature.Value));
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error("Signature check failed: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Fetched once per run; a failed fetch is tried again on the next check.
        /// </summary>
        private static string PublicKey()
        {
            if (string.IsNullOrEmpty(publicKey))
                publicKey = DownloadController.Instance.DownloadSmallFiles(P5IManager.Instance.Value(AppConstants.URL_PUBLIC_KEY));
            return publicKey;
        }
    }
}
