/*
 * Shows twelve clickable labels, each naming a passphrase strategy (letters, symbols or words) and
 * a length, and lets the user pick one. The window keeps no passphrase state of its own: it reads
 * everything from a shared generator and redraws when that generator raises its strategy or
 * passphrase events. The constructor subscribes, paints the current state once by calling both
 * handlers directly, and sets each label's tooltip to its strength in bits. A click turns the
 * label's name into a strategy and length, hands them to the generator, reports the selection and
 * closes the window, which removes the subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DalviTix
{
	public partial class PassphraseSelectionWindow : Window
	{
		/// <summary>
		/// Shared generator supplying the passphrase texts, strengths and current choice; this
		/// window reads it and listens to its events but does not create it.
		/// </summary>
		private PassphraseGenerator passphraseGenerator;
		
		/// <summary>
		/// Four selected/unselected brush pairs, one per length position: pair 1 colours each
		/// strategy's shortest option and pair 4 its longest, so each length position has the same
		/// colour in every strategy.
		/// </summary>
		private Brush selectedBrush1 = new SolidColorBrush(Color.FromRgb(0xde, 0xaa, 0x87));
		private Brush selectedBrush2 = new SolidColorBrush(Color.FromRgb(0xcd, 0xde, 0x87));
		private Brush selectedBrush3 = new SolidColorBrush(Color.FromRgb(0xaa, 0xde, 0x87));
		private Brush selectedBrush4 = new SolidColorBrush(Color.FromRgb(0xcc, 0xcc, 0xcc));
		
		private Brush unselectedBrush1 = new SolidColorBrush(Color.FromRgb(0xf4, 0xe1, 0xd7));
		private Brush unselectedBrush2 = new SolidColorBrush(Color.FromRgb(0xee, 0xf4, 0xd7));
		private Brush unselectedBrush3 = new SolidColorBrush(Color.FromRgb(0xe1, 0xf4, 0xd7));
		private Brush unselectedBrush4 = new SolidColorBrush(Color.FromRgb(0xef, 0xef, 0xef));

		/// <summary>
		/// Only the chosen label gets a one-unit border; all others get none.
		/// </summary>
		private Thickness selectedThickness = new Thickness(1);
		private Thickness unselectedThickness = new Thickness(0);
		
		public PassphraseSelectionWindow(PassphraseGenerator passphraseGenerator)
		{
			InitializeComponent();
			
			this.passphraseGenerator = passphraseGenerator;
			// The handlers are removed when the window closes, so the generator does not keep
			// closed windows alive.
			passphraseGenerator.StrategyChanged += new EventHandler<EventArgs>(passphraseGenerator_StrategyChanged);
			passphraseGenerator.PassphrasesChanged += new EventHandler<EventArgs>(passphraseGenerator_PassphrasesChanged);
			Closed += new EventHandler(Window_Closed);
			
			// Both handlers ignore their arguments, so passing nulls paints the generator's
			// current choice and passphrases before any event has fired.
			passphraseGenerator_StrategyChanged(null, null);
			passphraseGenerator_PassphrasesChanged(null, null);
			
			// The format "0" shows the strength with no decimal places, so a tooltip reads like
			// "28 bits".
			Letters6.ToolTip = passphraseGenerator.LetterStrength(6).ToString("0") + " bits";
			Letters9.ToolTip = passphraseGenerator.LetterStrength(9).ToString("0") + " bits";
			Letters13.ToolTip = passphraseGenerator.LetterStrength(13).ToString("0") + " bits";
			Letters21.ToolTip = passphraseGenerator.LetterStrength(21).ToString("0") + " bits";
			
			Symbols5.ToolTip = passphraseGenerator.SymbolStrength(5).ToString("0") + " bits";
			Symbols7.ToolTip = passphraseGenerator.SymbolStrength(7).ToString("0") + " bits";
			Symbols10.ToolTip = passphraseGenerator.SymbolStrength(10).ToString("0") + " bits";
			Symbols16.ToolTip = passphraseGenerator.SymbolStrength(16).ToString("0") + " bits";
			
			Words3.ToolTip = passphraseGenerator.WordStrength(3).ToString("0") + " bits";
			Words4.ToolTip = passphraseGenerator.WordStrength(4).ToString("0") + " bits";
			Words6.ToolTip = passphraseGenerator.WordStrength(6).ToString("0") + " bits";
			Words8.ToolTip = passphraseGenerator.WordStrength(8).ToString("0") + " bits";
		}
		
		/// <summary>
		/// Refills every label with fresh text from the generator; runs once at construction and
		/// again on each PassphrasesChanged.
		/// </summary>
		void passphraseGenerator_PassphrasesChanged (object sender, EventArgs e)
		{
			Letters6.Content = passphraseGenerator.Letters(6);
			Letters9.Content = passphraseGenerator.Letters(9);
			Letters13.Content = passphraseGenerator.Letters(13);
			Letters21.Content = passphraseGenerator.Letters(21);
			
			Symbols5.Content = passphraseGenerator.Symbols(5);
			Symbols7.Content = passphraseGenerator.Symbols(7);
			Symbols10.Content = passphraseGenerator.Symbols(10);
			Symbols16.Content = passphraseGenerator.Symbols(16);

			// The word options write into named text blocks inside their labels rather than into
			// the label content; only the three-word option is kept on one line.
			Words3Text.Text = passphraseGenerator.Words(3);
			Words4Text.Text = passphraseGenerator.WordsOnTwoLines(4);
			Words6Text.Text = passphraseGenerator.WordsOnTwoLines(6);
			Words8Text.Text = passphraseGenerator.WordsOnTwoLines(8);
		}

		/// <summary>
		/// A label is highlighted only when both the strategy string and the length match; lengths
		/// are distinct within each strategy, so at most one of the twelve labels is highlighted.
		/// </summary>
		void passphraseGenerator_StrategyChanged (object sender, EventArgs e)
		{
			// Example: Strategy "Symbols" with Length 10 gives Symbols10 selectedBrush3 and a
			// border of 1, while Letters13, also in column 3, keeps unselectedBrush3.
			Letters6.Background = (passphraseGenerator.Strategy == "Letters" && passphraseGenerator.Length == 6) ? selectedBrush1 : unselectedBrush1;
			Letters9.Background = (passphraseGenerator.Strategy == "Letters" && passphraseGenerator.Length == 9) ? selectedBrush2 : unselectedBrush2;
			Letters13.Background = (passphraseGenerator.Strategy == "Letters" && passphraseGenerator.Length == 13) ? selectedBrush3 : unselectedBrush3;
			Letters21.Background = (passphraseGenerator.Strategy == "Letters" && passphraseGenerator.Length == 21) ? selectedBrush4 : unselectedBrush4;
			Symbols5.Background = (passphraseGenerator.Strategy == "Symbols" && passphraseGenerator.Length == 5) ? selectedBrush1 : unselectedBrush1;
			Symbols7.Background = (passphraseGenerator.Strategy == "Symbols" && passphraseGenerator.Length == 7) ? selectedBrush2 : unselectedBrush2;
			Symbols10.Background = (passphraseGenerator.Strategy == "Symbols" && passphraseGenerator.Length == 10) ? selectedBrush3 : unselectedBrush3;
			Symbols16.Background = (passphraseGenerator.Strategy == "Symbols" && passphraseGenerator.Length == 16) ? selectedBrush4 : unselectedBrush4;
			Words3.Background = (passphraseGenerator.Strategy == "Words" && passphraseGenerator.Length == 3) ? selectedBrush1 : unselectedBrush1;
			Words4.Background = (passphraseGenerator.Strategy == "Words" && passphraseGenerator.Length == 4) ? selectedBrush2 : unselectedBrush2;
			Words6.Background = (passphraseGenerator.Strategy == "Words" && passphraseGenerator.Length == 6) ? selectedBrush3 : unselectedBrush3;
			Words8.Background = (passphraseGenerator.Strategy == "Words" && passphraseGenerator.Length == 8) ? selectedBrush4 : unselectedBrush4;
			
			Letters6.BorderThickness = (passphraseGenerator.Strategy == "Letters" && passphraseGenerator.Length == 6) ? selectedThickness : unselectedThickness;
			Letters9.BorderThickness = (passphraseGenerator.Strategy == "Letters" && passphraseGenerator.Length == 9) ? selectedThickness : unselectedThickness;
			Letters13.BorderThickness = (passphraseGenerator.Strategy == "Letters" && passphraseGenerator.Length == 13) ? selectedThickness : unselectedThickness;
			Letters21.BorderThickness = (passphraseGenerator.Strategy == "Letters" && passphraseGenerator.Length == 21) ? selectedThickness : unselectedThickness;
			Symbols5.BorderThickness = (passphraseGenerator.Strategy == "Symbols" && passphraseGenerator.Length == 5) ? selectedThickness : unselectedThickness;
			Symbols7.BorderThickness = (passphraseGenerator.Strategy == "Symbols" && passphraseGenerator.Length == 7) ? selectedThickness : unselectedThickness;
			Symbols10.BorderThickness = (passphraseGenerator.Strategy == "Symbols" && passphraseGenerator.Length == 10) ? selectedThickness : unselectedThickness;
			Symbols16.BorderThickness = (passphraseGenerator.Strategy == "Symbols" && passphraseGenerator.Length == 16) ? selectedThickness : unselectedThickness;
			Words3.BorderThickness = (passphraseGenerator.Strategy == "Words" && passphraseGenerator.Length == 3) ? selectedThickness : unselectedThickness;
			Words4.BorderThickness = (passphraseGenerator.Strategy == "Words" && passphraseGenerator.Length == 4) ? selectedThickness : unselectedThickness;
			Words6.BorderThickness = (passphraseGenerator.Strategy == "Words" && passphraseGenerator.Length == 6) ? selectedThickness : unselectedThickness;
			Words8.BorderThickness = (passphraseGenerator.Strategy == "Words" && passphraseGenerator.Length == 8) ? selectedThickness : unselectedThickness;
		}

		void Window_Closed (object sender, EventArgs e)
		{
			// Removal works with new delegate instances because delegates compare equal when they
			// share the same target and method.
			passphraseGenerator.StrategyChanged -= new EventHandler<EventArgs>(passphraseGenerator_StrategyChanged);
			passphraseGenerator.PassphrasesChanged -= new EventHandler<EventArgs>(passphraseGenerator_PassphrasesChanged);
		}

		/// <summary>
		/// Depends on each label's name being a strategy prefix followed by digits, so renaming a
		/// label in markup changes what is selected.
		/// </summary>
		void Choice_MouseDown (object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Example: "Symbols10" passes the prefix test, Substring(7) gives "10", and
			// SetStrategy("Symbols", 10) is called. A suffix that is not a number makes int.Parse
			// throw.
			var choice = (sender as Label).Name;
			
			// The length check ensures that some text follows the prefix before the substrings are
			// taken.
			if (choice.Length > 7 && choice.Substring(0, 7) == "Letters")
			{
				passphraseGenerator.SetStrategy("Letters", int.Parse(choice.Substring(7)));
			}

			if (choice.Length > 7 && choice.Substring(0, 7) == "Symbols")
			{
				passphraseGenerator.SetStrategy("Symbols", int.Parse(choice.Substring(7)));
			}
			
			// "Words" is five characters, so "Words8" yields the length 8.
			if (choice.Length > 5 && choice.Substring(0, 5) == "Words")
			{
				passphraseGenerator.SetStrategy("Words", int.Parse(choice.Substring(5)));
			}
			
			// Runs after SetStrategy so the generator already holds the new choice. It also runs
			// if the name matched no prefix, leaving the strategy unchanged.
			passphraseGenerator.PassphraseWasSelected();
			// Closing raises Closed, which detaches this window from the generator.
			Close();

		}

	}
}
