/*
 * The property-grid converter of texture asset properties: the asset name is typed in as text.
 */
using System.ComponentModel;

namespace GameEngine.Designer
{
    public class TextureChooser : StringConverter
    {
    }
}
