/*
 * Lets a property grid offer texture asset names for a string property while still accepting any
 * name typed in. The names offered are those in TextureAssets; with none there is no list.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GameEngine.Designer
{
    public class TextureChooser : StringConverter
    {
        public static List<string> TextureAssets = new List<string>();

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return TextureAssets.Count > 0;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return false;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(TextureAssets.ToArray());
        }
    }
}
