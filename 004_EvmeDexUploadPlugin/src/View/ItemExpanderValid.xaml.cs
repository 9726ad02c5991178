/*
 * Declares a UserControl subclass whose constructor is empty and which adds no members.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace EvmeDex.UploadPlugin.View
{
    public class ItemExpanderValid : UserControl
    {
        public ItemExpanderValid()
        {
        }
    }
}
