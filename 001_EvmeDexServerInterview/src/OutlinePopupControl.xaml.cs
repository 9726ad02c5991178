namespace EvmeDex.Server.Interview
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Input;
	using System.Windows.Media.Animation;
	using System.Windows.Threading;
	using System.Windows.Controls.Primitives;
	
	/// <summary>
	/// Interaction logic for OutlinePopupControl.xaml
	/// </summary>
	public partial class OutlinePopupControl : UserControl
	{
		private DispatcherTimer _timer;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutlinePopupControl"/> class.
		/// </summary>
		public OutlinePopupControl()
		{
			InitializeComponent();

			this.OutlineBorder.MouseEnter += new System.Windows.Input.MouseEventHandler(OutlineBorder_MouseEnter);
			this.OutlineBorder.MouseLeave += new System.Windows.Input.MouseEventHandler(OutlineBorder_MouseLeave);

			// The timer delays closing so the mouse can briefly leave the border and come back
			// without the popup closing.
			_timer = new DispatcherTimer();
			_timer.Tick += new EventHandler(_timer_Tick);
			// 500 milliseconds: if the mouse leaves and does not return to the border within half
			// a second, the popup closes.
			_timer.Interval = new TimeSpan(0, 0, 0, 0, 500);
		}

		/// <summary>
		/// Handles the MouseEnter event of the OutlineBorder control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event data for the event.</param>
		private void OutlineBorder_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Stop the close timer.
			_timer.Stop();
		}

		/// <summary>
		/// Handles the MouseLeave event of the OutlineBorder control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event data for the event.</param>
		private void OutlineBorder_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// Start the timer that will close the popup.
			_timer.Start();
		}

		/// <summary>
		/// Closes the popup.
		/// </summary>
		private void ClosePopup()
		{
			// Stopped first so a Tick does not fire again after the popup has already been closed.
			_timer.Stop();
			if (this.Parent != null)
			{
				// Only a Popup parent is closed; hosted anywhere else, the tick just stops the
				// timer and leaves the control as it is.
				Popup popup = this.Parent as Popup;
				// Setting IsOpen only when it is open avoids raising a close on a popup that is
				// already closed.
				if (popup != null && popup.IsOpen)
				{
					popup.IsOpen = false;
				}
			}
		}

		/// <summary>
		/// Handles the Tick event of the _timer control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">Event data for the event.</param>
		private void _timer_Tick(object sender, EventArgs e)
		{
			ClosePopup();
		}

		/// <summary>
		/// Handles the MouseLeftButtonUp event of the LayoutRoot control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
		private void LayoutRoot_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Handle the event so it doesn't propagate to the popup - which would close it.
			e.Handled = true;
		}
	}
}
