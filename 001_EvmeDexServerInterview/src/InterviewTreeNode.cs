namespace EvmeDex.Server.Interview
{
	using System.Windows;
	using System.Windows.Controls;
	using Liquid;
	using EvmeDex.Server.Dialog;
	using EvmeDex.Server.Engine;

	/// <summary>
	/// Represents a node on the interview outline.
	/// </summary>
	public class InterviewTreeNode : Node
	{
		/// <summary>
		/// An InterviewNodeOutlineFontFlags value that indicates how the text of the node
		/// should be formatted.
		/// </summary>
		private InterviewNodeOutlineFontFlags _outlineFontFlags;

		/// <summary>
		/// The normal text control on the tree node.
		/// </summary>
		private TextBlock _elementText;

		/// <summary>
		/// The selected text control on the tree node.
		/// </summary>
		private TextBlock _elementSelectedText;

		/// <summary>
		/// Initializes a new instance of the <see cref="InterviewTreeNode"/> class.
		/// </summary>
		public InterviewTreeNode()
		{
		}

		/// <summary>
		/// Gets or sets the InterviewNodeOutlineFontFlags value that determines how the text of the node
		/// should be formatted.
		/// </summary>
		/// <value>The outline font flags.</value>
		public InterviewNodeOutlineFontFlags OutlineFontFlags
		{
			get
			{
				return _outlineFontFlags;
			}
			set
			{
				// Skipping equal values avoids restyling both text blocks when nothing changed.
				if (value != _outlineFontFlags)
				{
					_outlineFontFlags = value;
					// Before the template is applied both text blocks are null; the flags are kept
					// and applied later in OnApplyTemplate.
					if (_elementText != null)
						UpdateElementText(_elementText);
					if (_elementSelectedText != null)
						UpdateElementText(_elementSelectedText);
				}
			}
		}

		/// <summary>
		/// Handles the OnApplyTemplate event.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			_elementText = GetTemplateChild("ElementText") as TextBlock;
			_elementSelectedText = GetTemplateChild("ElementSelectedText") as TextBlock;
			// With no flags set, the template's default styling is left in place rather than
			// forced to normal.
			if (_outlineFontFlags != InterviewNodeOutlineFontFlags.None)
			{
				// The normal and selected captions are styled alike so a node looks the same
				// whether or not it is selected.
				UpdateElementText(_elementText);
				UpdateElementText(_elementSelectedText);
			}
		}

		/// <summary>
		/// Updates the "element" text to reflect its actual state based on the OutlineFontFlags value.
		/// </summary>
		/// <param name="elementText">The element text.</param>
		private void UpdateElementText(TextBlock elementText)
		{
			// Each style is set to either its flagged or its normal value, so clearing a flag
			// undoes an earlier setting.
			if ((OutlineFontFlags & InterviewNodeOutlineFontFlags.Italic) == InterviewNodeOutlineFontFlags.Italic)
				elementText.FontStyle = FontStyles.Italic;
			else
				elementText.FontStyle = FontStyles.Normal;
			if ((OutlineFontFlags & InterviewNodeOutlineFontFlags.Bold) == InterviewNodeOutlineFontFlags.Bold)
				elementText.FontWeight = FontWeights.Bold;
			else
				elementText.FontWeight = FontWeights.Normal;
			if ((OutlineFontFlags & InterviewNodeOutlineFontFlags.Underline) == InterviewNodeOutlineFontFlags.Underline)
				elementText.TextDecorations = TextDecorations.Underline;
			else
				elementText.TextDecorations = null;
		}
	}
}
