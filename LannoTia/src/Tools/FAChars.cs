/*
 * Font Awesome glyphs by name, as the icon labels show them.
 */
namespace LannoTia.Tools
{
    /// <summary>
    /// Each constant is a one-character string. It draws as the named icon when shown in the icon
    /// font, as the FontAwesomeLabel views in the settings rows and on the start page do.
    /// </summary>
    public class FAChars
    {
        public const string arrow_right = "\uf061";
        public const string award = "\uf559";
        public const string book_reader = "\uf5da";
        public const string bug = "\uf188";
        public const string camera_retro = "\uf083";
        public const string certificate = "\uf0a3";
        public const string cog = "\uf013";
        public const string comment = "\uf075";
        public const string copyright = "\uf1f9";
        public const string diamond = "\uf3a5";
        public const string file = "\uf15b";
        public const string font = "\uf031";
        public const string gamepad = "\uf11b";
        public const string globe = "\uf0ac";
        /// <summary>
        /// image and picture_o hold the same character, so both names draw the same glyph.
        /// </summary>
        public const string image = "\uf03e";
        public const string info = "\uf129";
        public const string instagram = "\uf16d";
        public const string language = "\uf1ab";
        public const string level_up = "\uf3bf";
        public const string lightbulb_o = "\uf0eb";
        public const string moon_o = "\uf186";
        public const string newspaper_o = "\uf1ea";
        public const string palette = "\uf53f";
        /// <summary>
        /// Same character as image; the settings page uses this name for the preview switch.
        /// </summary>
        public const string picture_o = "\uf03e";
        public const string question = "\uf128";
        public const string random = "\uf074";
        public const string rocket = "\uf135";
        public const string sad_tear = "\uf5b4";
        public const string save = "\uf0c7";
        public const string shopping_cart = "\uf07a";
        public const string smile_o = "\uf118";
        public const string star = "\uf005";
        public const string television = "\uf26c";
        public const string thumbs_down = "\uf165";
        public const string thumbs_up = "\uf164";
        public const string times = "\uf00d";
        public const string tv_retro = "\uf401";
        public const string twitter = "\uf099";
        public const string users = "\uf0c0";
        public const string volume_up = "\uf028";
    }
}
