// Stand-in for the Silverlight SDK controls assembly: maps its XAML namespace (the "sdk" prefix of
// InterviewControl.xaml) to WPF's own GridSplitter, so the XAML stays as it is.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation/sdk", "System.Windows.Controls", AssemblyName = "PresentationFramework")]
