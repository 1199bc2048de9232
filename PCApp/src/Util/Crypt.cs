/*
 * Holds one X.509 certificate per connection id in a static array and encrypts data to that
 * certificate's public key as CMS EnvelopedData. Initialize must run first to size the array for
 * ids 0 to count-1. SetKey and Encrypt index it directly, and after Uninitialize both fail on the
 * null array.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace PCApp.Util
{
    /// ---------------------------------------------------------------------------------------
    /// <summary>
    /// Class   : Crypt
    /// 
    /// 接続ごとの鍵ファイル(アダプタの X.509 証明書)で CMS EnvelopedData に暗号化する
    /// </summary>
    /// ---------------------------------------------------------------------------------------
    public static class Crypt
    {
        private static X509Certificate2[] s_keyArray;

        public static void Initialize(int count)
        {
            s_keyArray = new X509Certificate2[count];
        }

        /// <summary>
        /// 鍵ファイル(PEM または DER の証明書)を読み込む。空のパスは鍵なし
        /// </summary>
        public static void SetKey(int connectionId, string keyFilePath)
        {
            // Cleared first so that, if loading the file throws, the connection is left with no
            // key rather than its previous one.
            s_keyArray[connectionId] = null;
            if (!string.IsNullOrEmpty(keyFilePath))
            {
                s_keyArray[connectionId] = new X509Certificate2(keyFilePath);
            }
        }

        /// <summary>
        /// 暗号化(application/pkcs7-mime; smime-type=enveloped-data)。鍵がなければ例外
        /// </summary>
        public static byte[] Encrypt(int connectionId, byte[] data)
        {
            X509Certificate2 key = s_keyArray[connectionId];
            if (key == null)
            {
                throw new CryptographicException("no key file for connection " + connectionId);
            }
            // Encode returns the DER bytes, which only the holder of the certificate's private key
            // can decrypt.
            EnvelopedCms envelopedCms = new EnvelopedCms(new ContentInfo(data));
            envelopedCms.Encrypt(new CmsRecipient(key));
            return envelopedCms.Encode();
        }

        public static void Uninitialize()
        {
            s_keyArray = null;
        }
    }
}
