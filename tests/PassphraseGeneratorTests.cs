/*
 * Checks each candidate's length and alphabet against the word-list resource, and that a candidate
 * stays fixed until GenerateNewPassphrase clears it. Also checks that SetStrategy raises
 * StrategyChanged and redirects SelectedPassphrase, and that unusable saved settings fall back to
 * four words.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace DalviTix.Tests
{
	public class PassphraseGeneratorTests
	{
		[Fact]
		public void CandidatesHaveTheirLengthAndAlphabet()
		{
			string[] words;
			using (Stream stream = typeof(PassphraseGenerator).Assembly.GetManifestResourceStream("DalviTix.Words.txt"))
				words = new StreamReader(stream).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
			var generator = new PassphraseGenerator("", 0);

			Assert.Equal(2048, words.Length);
			Assert.Matches("^[a-z]{9}$", generator.Letters(9));
			// Symbols(16) is called twice here, but both calls return the same cached candidate.
			Assert.True(generator.Symbols(16).Length == 16 && generator.Symbols(16).All(c => c >= 33 && c <= 126));
			string[] drawn = generator.Words(6).Split(' ');
			Assert.Equal(6, drawn.Length);
			Assert.All(drawn, word => Assert.Contains(word, words));
			// Six words split three on the first line and three on the second.
			Assert.Equal(string.Join(" ", drawn.Take(3)) + "\n" + string.Join(" ", drawn.Skip(3)), generator.WordsOnTwoLines(6));
			// 2048 words give 11 bits each, so four words give 44 bits, compared to six decimal
			// places.
			Assert.Equal(44, generator.WordStrength(4), 6);
		}

		[Fact]
		public void CandidatesStayUntilGenerateNewPassphrase()
		{
			var generator = new PassphraseGenerator("Symbols", 16);
			int changes = 0;
			generator.PassphrasesChanged += (sender, e) => changes++;
			string first = generator.Symbols(16);

			Assert.Equal(first, generator.Symbols(16));
			Assert.Equal(first, generator.SelectedPassphrase());
			generator.GenerateNewPassphrase();
			Assert.Equal(1, changes);
			// A fresh draw of 16 symbols from 94 matches the old one with negligible chance.
			Assert.NotEqual(first, generator.Symbols(16));
		}

		[Fact]
		public void SelectedPassphraseFollowsSetStrategy()
		{
			var generator = new PassphraseGenerator("Words", 8);
			object sender = null;
			generator.StrategyChanged += (s, e) => sender = s;

			generator.SetStrategy("Letters", 13);

			Assert.Same(generator, sender);
			// Both calls read the same cached "Letters13" candidate, so they are equal.
			Assert.Equal(generator.Letters(13), generator.SelectedPassphrase());
		}

		[Fact]
		public void UnknownOrEmptySettingsStartAtFourWords()
		{
			var fresh = new PassphraseGenerator("", 0);
			Assert.Equal("Words", fresh.Strategy);
			Assert.Equal(4, fresh.Length);
			// The fallback selects four words, so the passphrase splits into four.
			Assert.Equal(4, fresh.SelectedPassphrase().Split(' ').Length);

			var kept = new PassphraseGenerator("Letters", 9);
			Assert.Equal("Letters", kept.Strategy);
			Assert.Equal(9, kept.Length);
		}
	}
}
