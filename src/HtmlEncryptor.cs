using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace DalviTix
{
	/// <summary>
	/// Writes a file, encrypted with a passphrase, into a page that decrypts itself in the browser
	/// with the same PBKDF2 and AES-CBC settings.
	/// </summary>
	public static class HtmlEncryptor
	{
		private const int Iterations = 100000;
		private const int ChunkSize = 1000 * 1000;

		/// <summary>
		/// Returns null when the page was written or the run was cancelled, else the message to
		/// show; a page that was not finished is deleted.
		/// </summary>
		public static string Encrypt(string inputFile, byte[] iconPng, string passPhrase, string author, string outputFile, BackgroundWorker worker)
		{
			if (inputFile == null)
				return "Choose a file to encrypt.";
			if (string.IsNullOrEmpty(passPhrase))
				return "Type a passphrase.";

			Stream output = null;
			try
			{
				using (Stream input = File.OpenRead(inputFile))
				{
					// MainWindow only names a random folder under the temp path.
					Directory.CreateDirectory(Path.GetDirectoryName(outputFile));
					using (output = File.Create(outputFile))
					{
						if (WritePage(input, Path.GetFileName(inputFile), iconPng, passPhrase, author, output, worker))
							return null;
					}
				}

				File.Delete(outputFile);
				return null;
			}
			catch (Exception e)
			{
				if (output != null)
					File.Delete(outputFile);
				return e.Message;
			}
		}

		/// <summary>
		/// Returns false when the worker was cancelled between two chunks.
		/// </summary>
		private static bool WritePage(Stream input, string fileName, byte[] iconPng, string passPhrase, string author, Stream output, BackgroundWorker worker)
		{
			byte[] salt = new byte[16];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				random.GetBytes(salt);

			using (Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(passPhrase), salt, Iterations, HashAlgorithmName.SHA256))
			using (Aes aes = Aes.Create())
			{
				// Aes.Create() starts with a random IV; CBC with PKCS#7 padding is its default.
				aes.Key = keyDerivation.GetBytes(32);

				string[] template = ReadTemplate().Split(new string[] { "{{data}}" }, StringSplitOptions.None);
				string icon = (iconPng == null) ? "" : "<img src=\"data:image/png;base64," + Convert.ToBase64String(iconPng) + "\" alt=\"\">";
				string head = template[0]
					.Replace("{{name}}", WebUtility.HtmlEncode(fileName))
					.Replace("{{author}}", WebUtility.HtmlEncode(author))
					.Replace("{{icon}}", icon)
					.Replace("{{salt}}", Convert.ToBase64String(salt))
					.Replace("{{iv}}", Convert.ToBase64String(aes.IV))
					.Replace("{{iterations}}", Iterations.ToString());
				Write(output, head);

				// The ciphertext streams into the page as base64, so a large file is never held in
				// memory.
				using (CryptoStream base64 = new CryptoStream(output, new ToBase64Transform(), CryptoStreamMode.Write, true))
				using (CryptoStream encrypted = new CryptoStream(base64, aes.CreateEncryptor(), CryptoStreamMode.Write, true))
				{
					byte[] buffer = new byte[ChunkSize];
					long total = input.Length;
					long done = 0;
					int read;
					while (true)
					{
						if (worker.CancellationPending)
							return false;
						read = input.Read(buffer, 0, buffer.Length);
						if (read == 0)
							break;
						encrypted.Write(buffer, 0, read);
						done += read;
						worker.ReportProgress((int)(done * 100 / total), new ReencryptionProgress(done, total));
					}
				}

				Write(output, template[1]);
				return true;
			}
		}

		private static string ReadTemplate()
		{
			using (Stream stream = typeof(HtmlEncryptor).Assembly.GetManifestResourceStream("DalviTix.EncryptedFile.html"))
			using (StreamReader reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}

		private static void Write(Stream output, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			output.Write(bytes, 0, bytes.Length);
		}
	}
}
