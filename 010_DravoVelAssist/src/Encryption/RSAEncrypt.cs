/*
 * Produces a Base64 SHA-256 with RSA signature over a string using an embedded Base64-encoded
 * private key parsed by BouncyCastle. The text-to-speech helper sends this signature as its sign
 * field.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math.EC.Rfc8032;
using Org.BouncyCastle.Security;
using System;
using System.Text;

namespace DravoVel.Assist.Encryption
{
    public class RSAEncrypt
    {
        public RSAEncrypt() { }

        /// <summary>
        /// 按顺序拼接的字符串 → RSA 私钥加签，SHA256WithRSA + BASE64 最终产物
        /// </summary>
        public static string GetRSAEncrypt(string dataToEncrypt)
        {
            // The key is decoded and parsed on every call. A key that is not RSA makes the cast
            // throw.
            Org.BouncyCastle.Crypto.Parameters.RsaKeyParameters privateKeyParameters = (RsaKeyParameters)PrivateKeyFactory.CreateKey(Convert.FromBase64String("YOUR_RSA_PRIVATE_KEY_BASE64"));
            ISigner signer = SignerUtilities.GetSigner("SHA-256withRSA");
            signer.Init(true, privateKeyParameters);
            // UTF-8 bytes are signed, so non-ASCII text such as Chinese must match byte for byte
            // on the verifying side.
            byte[] bytes = Encoding.UTF8.GetBytes(dataToEncrypt);
            signer.BlockUpdate(bytes, 0, bytes.Length);
            return Convert.ToBase64String(signer.GenerateSignature());
        }
    }
}
