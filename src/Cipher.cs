using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Rijndael with a 128-bit block (AES), CBC mode and PKCS7 padding; the cipher text is Base64. The key and IV
/// strings are used as UTF-8 bytes (a 32-character key gives a 256-bit key).
/// </summary>
public static class Cipher {

	public static string DEFAULT_NETWORKHASH = "gbTugbbv91YeVuTw8VSJLxGx6nf42l9j";
	public static string DEFAULT_IV_128 = "opM3VyWKahbv0N5L";

	public static string EncryptRJ128 (string key, string iv, string plain) {
		using (Aes aes = Create (key, iv)) {
			byte[] data = Encoding.UTF8.GetBytes (plain);
			return Convert.ToBase64String (aes.CreateEncryptor ().TransformFinalBlock (data, 0, data.Length));
		}
	}

	public static string DecryptRJ128 (string key, string iv, string cipher) {
		using (Aes aes = Create (key, iv)) {
			byte[] data = Convert.FromBase64String (cipher);
			return Encoding.UTF8.GetString (aes.CreateDecryptor ().TransformFinalBlock (data, 0, data.Length));
		}
	}

	static Aes Create (string key, string iv) {
		Aes aes = Aes.Create ();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = Encoding.UTF8.GetBytes (key);
		aes.IV = Encoding.UTF8.GetBytes (iv);
		return aes;
	}
}
