using Xamarin.Forms;

namespace App.Classes.Kit
{
    /// <summary>
    /// Font description used by the theme: family, size, colour and character spacing.
    /// </summary>
    public class BCFont
    {
        public BCFont(string fontFamily, double fontSize, Color fontColor, float characterSpacing)
        {
            FontFamily = fontFamily;
            FontSize = fontSize;
            FontColor = fontColor;
            CharacterSpacing = characterSpacing;
        }

        public string FontFamily { get; set; }
        public double FontSize { get; set; }
        public Color FontColor { get; set; }
        public float CharacterSpacing { get; set; }
    }
}
