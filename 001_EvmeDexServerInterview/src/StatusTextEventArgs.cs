namespace EvmeDex.Server.Interview
{
	using System;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Provides data for the StatusText event.
	/// </summary>
	public class StatusTextEventArgs : System.EventArgs
	{
		/// <summary>
		/// Set only by the constructor, so the text an event handler reads cannot change after the
		/// event is raised.
		/// </summary>
		private string _statusText;

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusTextEventArgs"/> class.
		/// </summary>
		/// <param name="statusText">The text that should appear in the status bar.</param>
		public StatusTextEventArgs(string statusText)
		{
			// Stored as given; a null or empty text is passed through unchanged to whoever handles
			// the event.
			_statusText = statusText;
		}

		/// <summary>
		/// Gets the text to display in the status bar.
		/// </summary>
		public string StatusText
		{
			get
			{
				return _statusText;
			}
		}
	}
}
