/*
 * Stand-in for MarcTron.Plugin, the ad network: it loads and shows no ad and says so on the
 * console.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MarcTron.Plugin
{
    public class MTAdmob
    {
        public List<string> TestDevices { get; set; }

        public void LoadInterstitial(string adUnit) => Console.WriteLine("[ads] interstitial " + adUnit + ": nothing loaded");

        /// <summary>
        /// Always false, even after LoadInterstitial; the plugin gives true once an interstitial
        /// has loaded.
        /// </summary>
        public bool IsInterstitialLoaded() => false;

        public void ShowInterstitial() => Console.WriteLine("[ads] no interstitial to show");
    }

    public static class CrossMTAdmob
    {
        public static MTAdmob Current { get; } = new MTAdmob();
    }
}

namespace MarcTron.Plugin.Controls
{
    public class MTAdView : View
    {
        string adsId;

        public string AdsId
        {
            get => adsId;
            set { adsId = value; Console.WriteLine("[ads] banner " + value + ": shows nothing"); }
        }

        public bool PersonalizedAds { get; set; }
    }
}
