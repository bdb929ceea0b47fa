/*
 * Produces a Base64 SHA-256 RSA signature over request parameters. The public Sign sorts the pairs
 * by key and joins them as key=value with '&'. The private overload then signs that string with
 * the Base64-encoded private key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace DravoVel.Assist.CloudService
{
    public class SignatureAlgorithm
    {
        /// <summary>
        /// For example, {b:2, a:1} becomes "a=1&amp;b=2"; keys and values are not escaped, and
        /// OrderBy uses the default string comparer.
        /// </summary>
        public static string Sign(Dictionary<string, string> parameters, string privateKey)
        {
            // 按键名排序参数
            var sortedParams = parameters.OrderBy(p => p.Key).ToList();

            // 构建待签名字符串
            return Sign(string.Join("&", sortedParams.Select(p => p.Key + "=" + p.Value)), privateKey);
        }

        private static string Sign(string dataToEncrypt, string privateKey)
        {
            // The key bytes are parsed as a PKCS#8 key, and the cast throws if the key is not RSA.
            var keyParameter = (RsaKeyParameters)PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey));

            var signer = SignerUtilities.GetSigner("SHA-256withRSA");
            signer.Init(true, keyParameter);

            var dataBytes = Encoding.UTF8.GetBytes(dataToEncrypt);
            signer.BlockUpdate(dataBytes, 0, dataBytes.Length);
            var signatureBytes = signer.GenerateSignature();
            return Convert.ToBase64String(signatureBytes);
        }
    }
}
