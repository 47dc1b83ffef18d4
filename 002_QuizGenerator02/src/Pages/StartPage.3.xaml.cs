using System.Collections.Generic;
using LannoTia.Controls;
using LannoTia.Pages;
using LannoTia.Tools;
using QuizData;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuizGenerator02.ViewModels;
using Xamarin.Essentials;
using System.Timers;

namespace QuizGenerator02.Pages
{
    public partial class StartPage : RSPage
    {
        /// <summary>
        /// Static, so it stays set for the whole app run and is shared by every StartPage instance,
        /// not reset per page.
        /// </summary>
        private static bool isInit = false;
        /// <summary>
        /// Built once per app run: 256 colours fading from light grey to the main colour, indexable
        /// 0 to 255.
        /// </summary>
        private static List<Color> backgroundColors = ColorTools.GetColorsBetween(Color.FromHex("#f0f0f0"), Config.MainColor, 256);
    }
}
