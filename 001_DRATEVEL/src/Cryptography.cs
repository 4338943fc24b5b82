namespace DRATEVEL
{
	using System;
	using System.Text;
	using System.Security.Cryptography;
	using System.Security.Cryptography.Xml;
	using System.IO;

	/// <summary>
	/// Contains cryptography methods.
	/// </summary>
	public static class Cryptography
	{	
		/// <summary>
		/// Encrypts data by DPAPI.
		/// </summary>
		/// <param name="data">Data to be encrypted</param>
		/// <param name="entropy">Entropy</param>
		/// <param name="dataProtectionScope">
		/// The scope of protections used to encrypt or decrypt data.
		/// </param>
		/// <returns>Encrypted data</returns>
		public static string Encrypt(string data, string entropy, DataProtectionScope dataProtectionScope)
		{
			// The same entropy and scope must be passed to Decrypt. With CurrentUser, only the
			// same Windows user can decrypt the data.
			return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(data), Encoding.UTF8.GetBytes(entropy), dataProtectionScope));
		}

		/// <summary>
		/// Decrypts data by DPAPI.
		/// </summary>
		/// <param name="data">Encrypted data</param>
		/// <param name="entropy">To decrypts data, the same entropy must be used as to encrypt</param>
		/// <param name="dataProtectionScope">
		/// The scope of protections used to encrypt or decrypt data.
		/// </param>
		/// <returns>Decrypted data</returns>
		public static string Decrypt(string data, string entropy, DataProtectionScope dataProtectionScope)
		{
            // Throws CryptographicException if the entropy or scope differs, or if the data was
            // protected for another user or machine.
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(data), Encoding.UTF8.GetBytes(entropy), dataProtectionScope));
		}

		/// <summary>
		/// Verifies digital signature from given file.
		/// </summary>
		/// <param name="fileName">Name of the file to verify digital signature for</param>
		/// <returns>True if file contains valid digital signature, else false</returns>
		public static bool VerifyDigitalSignature(string fileName)
		{
			//"AQAB" for public key
			RSACryptoServiceProvider _crypto = new RSACryptoServiceProvider();
            // Only the public key is present, so this object can verify signatures but cannot
            // create them.
            _crypto.FromXmlString("<RSAKeyValue><Modulus>pWXjtjvwga1C8RAFEpPK8m63BqC3SIsqyr9CxeHzEY+d0DU01TX36MxdV/NjdgCtZil7CZHxdlA9BzqVtZSsZolxcBQXBCrCUHLTJ7BI3wEvwYWbDkl10QbcYi/Nu1zPdoYNmJgxRjJRwI2pajUaxT9T/aFZ1VenbOMRf1ONk0VD8Ekn/gjG0JlRFa4/R9D/ymxJUYPxV7nFB6f8/oyRVB379RK/6Aq+CmvA/VEE6QOqi6inHbeL8TqE5i7VO4GGpZ4i17ISnjvNAC5DCV+f7kXXMG95nbm7PdwpWb8mH2I8YlShjLgAiBn2Jh3d5xZLn0zziOCvyRpjQGv2hrQXKM+nhVWrFswcqK+ofydA7SU7T8zAosz5huHdbl5sg3M/3N4/byKr4BfeAk/KDatc2PhtCPlM7AbuA9kh8TZmWDig44+sS12qnMk/eEt0h1VMo41n8bvL5aXoc/LqZ9NkdQZjFTJyEaRBslYwgOoL4PzvfXCUZ3FcqQu4zKR3NsvKdlUADDYGkxqmB5gIF4cfwdzxBymUkjprBtAqN7DIgeubYJDh6+ybizdWdko4Hobu073Fwy0U2HFYRjiNCW0Pc7vBG6BhccyxL3m9ez3VgoqSaKP8vvB0ryXOl7F1RnmSKS6s7AdMuvdaxuEAGVjQIvTAqjejITVRtB9LFZ44KvM=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");

			// Read the file into two byte arrays. It is only read, and closed even when reading
			// fails.
			byte[] data;
			byte[] signature;
			using (FileStream fs = File.OpenRead(fileName))
			{
				// The file is expected to hold the data followed by a signature of exactly key-size
				// bytes; a 4096-bit key gives a 512-byte trailer. A file shorter than the signature
				// gives a negative array length and throws.
				data = new byte[fs.Length - (_crypto.KeySize / 8)];
				signature = new byte[_crypto.KeySize / 8];

				// Read the data and signature
				fs.Read(data, 0, data.Length);
				fs.Read(signature, 0, signature.Length);
			}

			// Checks a PKCS#1 signature over the SHA-1 hash of the data bytes.
			return _crypto.VerifyData(data, new SHA1Managed(), signature);
		}
		
		/// <summary>
		/// Decrypts Rijndael encrypted data.
		/// </summary>
		/// <param name="data">Encrypted data</param>
		/// <param name="key">256 bit key</param>
		/// <param name="iv">256 bit initialization vector</param>
		/// <returns>Stream with decrypted data</returns>
		public static MemoryStream Decrypt(byte[] data, byte[] key, byte[] iv)
		{
			// Create decryptor
			RijndaelManaged _rm = new RijndaelManaged();
			// A 256-bit block is Rijndael, not AES, so only Rijndael with the same block size can
			// produce this data. The key and IV must each be 32 bytes.
			_rm.BlockSize = 256;
			_rm.KeySize = 256;
			_rm.Key = key;
			_rm.IV = iv;

			// Create streams - input and output
			MemoryStream _input = new MemoryStream(data);
			
			// Decrypt!
			ICryptoTransform _transform = _rm.CreateDecryptor(_rm.Key, _rm.IV);
			CryptoStream _cs = new CryptoStream(_input,
				_transform,
				CryptoStreamMode.Read);

			MemoryStream _output = new MemoryStream();

			// Use 4kB buffer
			int _cnt;
			byte[] _buffer = new byte[4096];

			// With a wrong key, the usual failure is a padding exception thrown during these
			// reads.
			while ((_cnt = _cs.Read(_buffer, 0, 4096)) != 0)
			{
				_output.Write(_buffer, 0, _cnt);
			}
			_cs.Close();
			_input.Close();

			// Rewound so the caller reads from the start.
			_output.Position = 0;
			return _output;
		}
	}
}
