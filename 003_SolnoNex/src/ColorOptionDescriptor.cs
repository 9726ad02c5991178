namespace SolnoNex
{
  /// <summary>
  /// Instances of this class are placed into the 'color option' combobox
  /// to provide a user options related to how the document text should be colored.
  /// </summary>
  public class ColorOptionDescriptor
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public ColorOptionDescriptor(ColorOption colorOption, string colorOptionName)
    {
      // The name is the text shown in the color option combobox.
      this.ColorOption = colorOption;
      this.ColorOptionName = colorOptionName;
    }

    /// <summary>
    /// Gets the type of color option described by this object instance.
    /// </summary>
    public ColorOption ColorOption { get; private set; }

    /// <summary>
    /// Gets the textual name representing the color option.
    /// </summary>
    public string ColorOptionName { get; private set; }
  }
}
