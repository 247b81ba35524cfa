/*
 * Round-trips a page through HtmlEncryptor.Encrypt and decrypts it here with the salt, IV and
 * iteration count read back from the page. Also checks that errors and cancellation leave no file,
 * and steps through Global.FileSizeToString. Each test instance gets its own random temp folder,
 * created in the constructor and deleted with its contents in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace DalviTix.Tests
{
	public class HtmlEncryptorTests : IDisposable
	{
		private string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public HtmlEncryptorTests()
		{
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private BackgroundWorker Worker()
		{
			// ReportProgress throws unless WorkerReportsProgress is set, and CancelAsync throws
			// unless WorkerSupportsCancellation is set; Encrypt needs both.
			return new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
		}

		[Fact]
		public void PageDecryptsToTheOriginalBytes()
		{
			// 1,500,007 bytes make one full 1,000,000-byte chunk and one of 500,007, so Encrypt
			// reports progress twice, as asserted below.
			byte[] original = new byte[1500 * 1000 + 7];
			new Random(1).NextBytes(original);
			string input = Path.Combine(folder, "report.pdf");
			File.WriteAllBytes(input, original);
			// The output's folder does not exist yet, as with MainWindow's random temp folder.
			string output = Path.Combine(folder, "out", "report (encrypted).html");
			var progress = new List<ReencryptionProgress>();
			BackgroundWorker worker = Worker();
			worker.ProgressChanged += (sender, e) => progress.Add((ReencryptionProgress)e.UserState);

			string error = HtmlEncryptor.Encrypt(input, new byte[] { 1, 2, 3 }, "correct horse", "Ann & Bob", output, worker);

			Assert.Null(error);
			string page = File.ReadAllText(output);
			Assert.Contains("<h2 id=\"name\">report.pdf</h2>", page);
			Assert.Contains("Encrypted by Ann &amp; Bob", page);
			Assert.Contains("src=\"data:image/png;base64,AQID\"", page);
			// The lazy groups pick out, in order, the salt, the IV, the iteration count and the
			// base64 ciphertext.
			Match data = Regex.Match(page, "data-salt=\"(.*?)\" data-iv=\"(.*?)\" data-iterations=\"(\\d+)\">(.*?)</script>");
			Assert.True(data.Success);
			byte[] key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes("correct horse"), Convert.FromBase64String(data.Groups[1].Value),
				int.Parse(data.Groups[3].Value), HashAlgorithmName.SHA256, 32);
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				// DecryptCbc uses PKCS#7 padding by default, matching the encryptor's default.
				byte[] decrypted = aes.DecryptCbc(Convert.FromBase64String(data.Groups[4].Value), Convert.FromBase64String(data.Groups[2].Value));
				Assert.Equal(original, decrypted);
			}

			// The second report comes after the last chunk: done equals the length, so Percentage
			// is exactly 1.
			Assert.Equal(2, progress.Count);
			Assert.Equal(original.Length, progress[1].DoneBytes);
			Assert.Equal(1.0, progress[1].Percentage());
		}

		[Fact]
		public void ErrorsAndCancellationWriteNoPage()
		{
			string input = Path.Combine(folder, "note.txt");
			File.WriteAllText(input, "hello");
			string output = Path.Combine(folder, "note (encrypted).html");

			// The null and empty checks come before any file is opened. A missing input throws in
			// File.OpenRead before the output is created, so the message names the file and no
			// page exists.
			Assert.Equal("Choose a file to encrypt.", HtmlEncryptor.Encrypt(null, null, "secret", "", output, Worker()));
			Assert.Equal("Type a passphrase.", HtmlEncryptor.Encrypt(input, null, "", "", output, Worker()));
			string missing = HtmlEncryptor.Encrypt(Path.Combine(folder, "missing.txt"), null, "secret", "", output, Worker());
			Assert.Contains("missing.txt", missing);
			Assert.False(File.Exists(output));

			BackgroundWorker cancelled = Worker();
			// Cancelling before the call makes CancellationPending true at the first chunk.
			// Encrypt then returns null and deletes the page whose head it had already written.
			cancelled.CancelAsync();
			Assert.Null(HtmlEncryptor.Encrypt(input, null, "secret", "", output, cancelled));
			Assert.False(File.Exists(output));
		}

		[Fact]
		public void FileSizeStepsByThousands()
		{
			// The invariant culture fixes the decimal point to '.' for the "0.#" format.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Assert.Equal("532 bytes", Global.FileSizeToString(532));
			Assert.Equal("1 KB", Global.FileSizeToString(1000));
			Assert.Equal("2.4 MB", Global.FileSizeToString(2400000));
			Assert.Equal("1.5 GB", Global.FileSizeToString(1500000000));
			// 2,000,000,000,000 bytes go past GB, the last unit, so the loop stops there and shows
			// 2000 GB.
			Assert.Equal("2000 GB", Global.FileSizeToString(2000000000000));
		}
	}
}
