namespace DalviTix
{
	public class ReencryptionProgress
	{
		private long totalBytes;

		public long DoneBytes { get; private set; }

		public ReencryptionProgress(long doneBytes, long totalBytes)
		{
			DoneBytes = doneBytes;
			this.totalBytes = totalBytes;
		}

		/// <summary>
		/// A fraction from 0 to 1; an empty file counts as done.
		/// </summary>
		public double Percentage()
		{
			return (totalBytes == 0) ? 1 : (double)DoneBytes / totalBytes;
		}
	}
}
