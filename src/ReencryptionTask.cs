using System.ComponentModel;
using System.IO;
using System.Windows.Media.Imaging;

namespace DalviTix
{
	/// <summary>
	/// A snapshot of one encryption's inputs, run by MainWindow's BackgroundWorker.
	/// </summary>
	public class ReencryptionTask
	{
		private string inputFile;
		private BitmapSource icon;

		public string PassPhrase { get; private set; }
		public string Author { get; private set; }
		public string OutputFile { get; private set; }

		/// <summary>
		/// Null when the page was written.
		/// </summary>
		public string Error { get; private set; }

		public ReencryptionTask(string inputFile, BitmapSource icon, string passPhrase, string author, string outputFile)
		{
			this.inputFile = inputFile;
			this.icon = icon;
			PassPhrase = passPhrase;
			Author = author;
			OutputFile = outputFile;
		}

		public void Run(BackgroundWorker worker)
		{
			// FileIcon freezes the icon, so it can be encoded on the worker's thread.
			byte[] iconPng = null;
			if (icon != null)
			{
				PngBitmapEncoder encoder = new PngBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(icon));
				using (MemoryStream stream = new MemoryStream())
				{
					encoder.Save(stream);
					iconPng = stream.ToArray();
				}
			}

			Error = HtmlEncryptor.Encrypt(inputFile, iconPng, PassPhrase, Author, OutputFile, worker);
		}
	}
}
