/*
 * Turns a stream laid out as a masked header, an IV and a payload into a rewound memory stream.
 * The header is unmasked by XOR with the IV, then yields a flags byte, an algorithm ID and a key
 * taken either from the header or from the executing assembly's public key. Flag bit 2 decrypts
 * the payload with the algorithm from CreateAlgorithm, and bit 1 then unpacks it through ci.arz.
 * Without encryption, flags equal to 1 only unpack, and any other value copies the payload as it
 * is.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

internal sealed class ProtectedStreamDecoder
{
	public static Stream DecryptStream(Stream input)
	{
		BinaryReader reader = new BinaryReader(input);
		int headerLength = reader.ReadUInt16();
		byte[] header = new byte[headerLength];
		reader.Read(header, 0, headerLength);
		int ivLength = reader.ReadByte();
		byte[] iv = new byte[ivLength];
		reader.Read(iv, 0, iv.Length);
		for (int index = 0; index < headerLength; index++)
		{
			// Each header byte is XORed with the IV byte at its index modulo the IV length; with a
			// 16-byte IV, header byte 17 uses IV byte 1.
			header[index] = (byte)(header[index] ^ iv[index % ivLength]);
		}

		byte flags = 0;
		SymmetricAlgorithm algorithm = null;
		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, writable: false));
		try
		{
			headerReader.ReadString();
			flags = headerReader.ReadByte();
			byte algorithmId = headerReader.ReadByte();
			byte keyOffset = headerReader.ReadByte();
			int keyLength = headerReader.ReadByte();
			byte[] key = new byte[keyLength];
			headerReader.Read(key, 0, keyLength);
			if (keyOffset < 64)
			{
				headerReader.Read(key, 0, keyLength);
			}
			else
			{
				byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
				if (publicKey == null)
				{
					throw new InvalidOperationException();
				}
				// Key bytes start 12 bytes past keyOffset in the public key blob; offset 64 with
				// length 16 copies blob bytes 76 to 91.
				Buffer.BlockCopy(publicKey, keyOffset + 12, key, 0, keyLength);
			}
			algorithm = CreateAlgorithm(algorithmId);
			algorithm.IV = iv;
			algorithm.Key = key;
		}
		finally
		{
			if (headerReader != null)
			{
				((IDisposable)headerReader).Dispose();
			}
		}

		MemoryStream output = new MemoryStream();
		if ((flags & 2) != 0)
		{
			// Reading continues at the payload because reader has already consumed the length,
			// header and IV from the same stream.
			CryptoStream cryptoStream = new CryptoStream(reader.BaseStream, algorithm.CreateDecryptor(), CryptoStreamMode.Read);
			try
			{
				CopyStream(cryptoStream, output);
			}
			finally
			{
				if (cryptoStream != null)
				{
					((IDisposable)cryptoStream).Dispose();
				}
			}
			if ((flags & 1) != 0)
			{
				output.Position = 0L;
				MemoryStream unpacked = new MemoryStream();
				ci.arz(output, unpacked);
				output = unpacked;
			}
		}
		else if (flags == 1)
		{
			ci.arz(reader.BaseStream, output);
		}
		else
		{
			CopyStream(reader.BaseStream, output);
		}
		output.Position = 0L;
		return output;
	}

	public static SymmetricAlgorithm CreateAlgorithm(byte algorithmId)
	{
		return CreateAlgorithmById(algorithmId);
	}

	private static SymmetricAlgorithm CreateAlgorithmById(byte algorithmId)
	{
		switch (algorithmId)
		{
		case 1:
			return DES.Create();
		case 2:
			return Aes.Create();
		case 3:
			return TripleDES.Create();
		case 4:
			return Rijndael.Create();
		case 5:
			return RC2.Create();
		case 6:
			return new co();
		case 7:
			return new cm();
		default:
			return null;
		}
	}

	public static void CopyStream(Stream source, Stream destination)
	{
		// Copies in 4096-byte chunks until Read returns 0 and leaves both streams open.
		byte[] buffer = new byte[4096];
		while (true)
		{
			int read = source.Read(buffer, 0, buffer.Length);
			if (read <= 0)
			{
				break;
			}
			destination.Write(buffer, 0, read);
		}
	}
}
