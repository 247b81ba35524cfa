using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace DalviTix
{
	/// <summary>
	/// Draws passphrases of three kinds: lowercase letters, printable ASCII symbols and words of
	/// the word list. Each candidate is drawn on its first request and kept until
	/// GenerateNewPassphrase, so what the chooser shows is what a click selects.
	/// </summary>
	public class PassphraseGenerator
	{
		private static readonly string[] words = ReadWords();

		private RandomNumberGenerator random = RandomNumberGenerator.Create();
		private Dictionary<string, string> candidates = new Dictionary<string, string>();

		public string Strategy { get; private set; }
		public int Length { get; private set; }

		public event EventHandler<EventArgs> StrategyChanged;
		public event EventHandler<EventArgs> PassphrasesChanged;
		public event EventHandler<EventArgs> PassphraseSelected;

		/// <summary>
		/// Fresh settings hold "" and 0; anything that is not a known strategy with a positive
		/// length starts at four words.
		/// </summary>
		public PassphraseGenerator(string strategy, int length)
		{
			if ((strategy == "Letters" || strategy == "Symbols" || strategy == "Words") && length > 0)
			{
				Strategy = strategy;
				Length = length;
			}
			else
			{
				Strategy = "Words";
				Length = 4;
			}
		}

		public void SetStrategy(string strategy, int length)
		{
			Strategy = strategy;
			Length = length;
			StrategyChanged?.Invoke(this, EventArgs.Empty);
		}

		public void GenerateNewPassphrase()
		{
			candidates.Clear();
			PassphrasesChanged?.Invoke(this, EventArgs.Empty);
		}

		public void PassphraseWasSelected()
		{
			PassphraseSelected?.Invoke(this, EventArgs.Empty);
		}

		public string SelectedPassphrase()
		{
			if (Strategy == "Letters")
				return Letters(Length);
			if (Strategy == "Symbols")
				return Symbols(Length);
			return Words(Length);
		}

		public string Letters(int n)
		{
			return Candidate("Letters", n, "", 26, i => ((char)('a' + i)).ToString());
		}

		/// <summary>
		/// Printable ASCII, codes 33 to 126.
		/// </summary>
		public string Symbols(int n)
		{
			return Candidate("Symbols", n, "", 94, i => ((char)(33 + i)).ToString());
		}

		public string Words(int n)
		{
			return Candidate("Words", n, " ", words.Length, i => words[i]);
		}

		/// <summary>
		/// The Words candidate with its first n/2 words on the first line.
		/// </summary>
		public string WordsOnTwoLines(int n)
		{
			string[] drawn = Words(n).Split(' ');
			return string.Join(" ", drawn, 0, n / 2) + "\n" + string.Join(" ", drawn, n / 2, n - n / 2);
		}

		public double LetterStrength(int n)
		{
			return n * Math.Log(26, 2);
		}

		public double SymbolStrength(int n)
		{
			return n * Math.Log(94, 2);
		}

		public double WordStrength(int n)
		{
			return n * Math.Log(words.Length, 2);
		}

		private string Candidate(string kind, int n, string separator, int count, Func<int, string> item)
		{
			string key = kind + n;
			if (!candidates.ContainsKey(key))
			{
				string[] drawn = new string[n];
				for (int i = 0; i < n; i++)
					drawn[i] = item(RandomIndex(count));
				candidates[key] = string.Join(separator, drawn);
			}
			return candidates[key];
		}

		/// <summary>
		/// Draws that fall in the incomplete last round of count are drawn again, so every index
		/// is equally likely.
		/// </summary>
		private int RandomIndex(int count)
		{
			byte[] bytes = new byte[4];
			uint limit = uint.MaxValue - uint.MaxValue % (uint)count;
			uint value;
			do
			{
				random.GetBytes(bytes);
				value = BitConverter.ToUInt32(bytes, 0);
			}
			while (value >= limit);
			return (int)(value % (uint)count);
		}

		private static string[] ReadWords()
		{
			using (Stream stream = typeof(PassphraseGenerator).Assembly.GetManifestResourceStream("DalviTix.Words.txt"))
			using (StreamReader reader = new StreamReader(stream))
				return reader.ReadToEnd().Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
